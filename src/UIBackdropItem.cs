/*
 * Thumbnail for one backdrop texture, created from a prefab under a parent and tagged with the
 * texture's name. Rate and invite locks both turn on the same lock icon, and a separate badge
 * marks the item as new.
 */
using UnityEngine;

public class UIBackdropItem : MonoBehaviour {
	public UITexture uiTexture;
	public string textureName;

	public enum LOCK_TYPE
	{
		none = 0,
		rate_lock = 1,
		invite_lock = 2
	}

	public LOCK_TYPE lockType { get; private set; }

	public GameObject uiInviteLockIconGo;
	public GameObject uiNewIconGo;

	public static UIBackdropItem Create(Transform parent, Texture texture)
	{
		// After parenting, local position and scale are reset, so the item sits at the parent's
		// origin at unit size.
		GameObject go = Instantiate(Resources.Load("Prefabs/UI_BackdropItem")) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		UIBackdropItem item = go.GetComponent<UIBackdropItem>();
		item.SetTexture(texture);
		return item;
	}

	public void SetTexture(Texture texture)
	{
		uiTexture.mainTexture = texture;
		// Reading the name means texture must not be null here.
		this.textureName = texture.name;
	}

	public bool Locked()
	{
		return lockType != UIBackdropItem.LOCK_TYPE.none;
	}

	public void SetLock(LOCK_TYPE lockIt)
	{
		this.lockType = lockIt;

		// An enum value outside the three cases is still stored in lockType but leaves the icon as
		// it was.
		switch (lockType) {
		case LOCK_TYPE.rate_lock:
			uiInviteLockIconGo.SetActive(true);
			break;
		case LOCK_TYPE.invite_lock:
			uiInviteLockIconGo.SetActive(true);
			break;
		case LOCK_TYPE.none:
			uiInviteLockIconGo.SetActive(false);
			break;
		}
	}

	public void SetNew(bool isNew)
	{
		uiNewIconGo.SetActive (isNew);
	}
}
