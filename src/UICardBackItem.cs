/*
 * One selectable card-back cell built from a prefab. It shows an atlas sprite whose name also
 * serves as the item's identity. Rate and invite locks share one lock icon object but swap its
 * sprite, and a separate object flags the item as new.
 */
using UnityEngine;

public class UICardBackItem : MonoBehaviour {
    public string textureName { get; private set; }
    public UISprite uiTexture;

    public enum LOCK_TYPE
    {
        none = 0,
        rate_lock = 1,
        invite_lock = 2
    }

    public LOCK_TYPE lockType { get; private set; }
    public GameObject uiLockIconGo;
    public GameObject uiNewIconGo;
	public UISprite uiLockIcon;

    public static UICardBackItem Create(Transform parent)
    {
        // Create leaves the sprite and lock state unset; the picker follows it with SetTexture and
        // SetLock.
        GameObject go = Instantiate(Resources.Load("Prefabs/UI_CardBackItem")) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UICardBackItem item = go.GetComponent<UICardBackItem>();
        return item;
    }

    public bool Locked()
    {
        return lockType != LOCK_TYPE.none;
    }

    public void SetLock(LOCK_TYPE lockIt)
    {
        lockType = lockIt;

		// An enum value outside the three cases is still stored in lockType but matches no case,
		// so the icon keeps its current state.
		switch (lockType) 
		{
        case LOCK_TYPE.rate_lock:
           	uiLockIconGo.SetActive(true);
			uiLockIcon.spriteName = "Card-Lock";
			break;
        case LOCK_TYPE.invite_lock:
            uiLockIconGo.SetActive(true);
			uiLockIcon.spriteName = "Card-Lock2";
			break;
		case LOCK_TYPE.none:
			uiLockIconGo.SetActive(false);
			break;
        }
    }

    public void SetTexture(string name)
    {
        textureName = name;

        uiTexture.spriteName = name;
    }

    public void SetNew(bool isNew)
    {
        uiNewIconGo.SetActive(isNew);
    }
}
