/*
 * Card-back picker that builds one item per atlas sprite numbered from 01 upward, stopping at the
 * first missing number. Each time the dialog is shown, it recomputes lock and new badges from game
 * settings and invite data. One frame later it moves the selection marker onto the item that
 * matches the saved card back. Clicking a locked item opens the matching unlock prompt, while
 * clicking a different unlocked item selects it, clears that list's pending new notice and saves
 * it. Done applies the change through the game controller before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UICardBack : UIDialog {
	public UIScrollView uiScrollView;
	public UITable uiGrid;

	private List<UICardBackItem> itemList = new List<UICardBackItem>();
	public List<string> lockCardBack = new List<string>();
	public List<string> sortedCardBack = new List<string>();
	public List<string> inviteCardBack = new List<string>();

	protected UICardBackItem currentSelected;

	public UIButton uiDoneBtn;
	public GameObject uiSelect;
	public GameObject uiSelectParent;

	public UIAtlas uiCardBackAtlas;

	void Awake()
	{
		// These assignments replace any inspector values with empty lists, so all three lists are
		// empty during the naming loop below.
		sortedCardBack = new List<string> ();
		lockCardBack = new List<string> ();
		inviteCardBack = new List<string> ();

		int i = 1;
		uiSelect.SetActive (false);
		Transform parent = uiGrid.transform;

		while (true) {
			// For example, i = 1 gives Card-Back-BG-01 and i = 12 gives Card-Back-BG-12; a gap
			// such as a missing 03 ends the scan even if 04 exists.
			string spriteName = string.Format("Card-Back-BG-{0:D2}", i);
			if (uiCardBackAtlas.GetSprite(spriteName) == null) {
				break;
			}

			UICardBackItem item = UICardBackItem.Create (parent);
			item.SetTexture (spriteName);
			item.SetLock (UICardBackItem.LOCK_TYPE.none);
			UIEventListener.Get (item.gameObject).onClick = OnItemClick;
			Debug.Log ("spriteName = " + item.textureName);
			itemList.Add (item);

			i++;
		}

		// Items are named by their position in sortedCardBack, and unlisted items are numbered
		// after it in discovery order; with the list just emptied, nextIndex starts at 0 and the
		// names become 00, 01, 02 and so on.
		int nextIndex = sortedCardBack.Count;
		for (int j = 0; j < itemList.Count; ++j) {
			UICardBackItem item = itemList [j];
			int index = sortedCardBack.FindIndex(sortedName => sortedName == item.textureName);
			if (index == -1) {
				index = nextIndex;
				nextIndex++;
			}
			item.gameObject.name = string.Format ("{0:D2}", index);
		}

		EventDelegate.Add (uiDoneBtn.onClick, OnCloseBtn);
	}

	void Start()
	{
		uiGrid.repositionNow = true;
		uiScrollView.ResetPosition ();
	}

	bool IsInInviteLockList(string textureName)
	{
		foreach (string unlockName in inviteCardBack) {
			if (unlockName == textureName) {
                return true;
            }
        }
        return false;
    }

	bool IsInLockList(string textureName)
	{
		foreach (string unlockName in lockCardBack) {
			if (unlockName == textureName) {
				return true;
			}
		}
		return false;
	}

	bool IsShowNew(string textureName)
	{
		if (IsInLockList (textureName)) {
			// A badge shows only while the matching notice flag equals 1; the lock list is checked
			// first, so a name found in both lists uses the rate notice.
			return Singleton<GameSetting>.Instance.newCardbackNotice == 1;
		} else if (IsInInviteLockList (textureName)) {
			return Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1;
		} else {
			return false;
		}
	}

	public void RefreshCardBack()
	{
		OnShow ();
	}

	protected override void OnShow()
	{
		bool rate = Singleton<GameSetting>.Instance.rateNotice != 0;
		bool invite = Singleton<DataInvite>.Instance.NeedShowInviteLock ();

		// As the backdrop picker: a listed design stays locked while its unlock is owed, and locked
		// ones show no "new" badge.
		foreach (UICardBackItem item in itemList) {
			if (rate && IsInLockList (item.textureName)) {
				item.SetLock (UICardBackItem.LOCK_TYPE.rate_lock);
			} else if (invite && IsInInviteLockList (item.textureName)) {
				item.SetLock (UICardBackItem.LOCK_TYPE.invite_lock);
			} else {
				item.SetLock (UICardBackItem.LOCK_TYPE.none);
			}
			item.SetNew (!item.Locked () && IsShowNew (item.textureName));
		}

		// The selection is placed by a coroutine that waits one frame before reading item
		// positions.
		StartCoroutine (DoSetSelectedItem ());
	}

	IEnumerator DoSetSelectedItem()
	{
		yield return null;

		// Aligning the marker's parent with the grid lets SetSelect copy an item's local position
		// straight onto the marker.
		uiSelectParent.transform.localPosition = uiGrid.transform.localPosition;

		string cardback = Singleton<GameSetting>.Instance.cardback;

		foreach (UICardBackItem o in itemList)
		{
			// If no item matches the saved card back, the marker and currentSelected keep their
			// previous state.
			if (cardback == o.textureName) {
				SetSelect (o);
			}
		}

	}

	void OnCloseBtn()
	{
		GameControl.gameControl.ChangeCardBack ();
		OnClose();
	}

	void SetSelect(UICardBackItem item)
	{
		uiSelect.SetActive (true);

		currentSelected = item;
		uiSelect.transform.localPosition = item.transform.localPosition;
	}

	void OnItemClick(GameObject go)
	{
		UICardBackItem item = go.GetComponent<UICardBackItem> ();

		if (item.Locked ()) {
			if (item.lockType == UICardBackItem.LOCK_TYPE.rate_lock) {
				GameControl.gameControl.ShowRate2Unlock ();
			} else if (item.lockType == UICardBackItem.LOCK_TYPE.invite_lock) {
				GameControl.gameControl.ShowInvite2Unlock (true);
			}

			return;
		}

		// Clicking the design that is already selected does nothing, so the notice flags and the
		// saved setting change only on a real change of selection.
		if (currentSelected == null || currentSelected.textureName != item.textureName) {
			SetSelect(item);

            // Choosing a listed design clears that list's new notice, so the badge is gone at the
            // next OnShow.
            if(Singleton<GameSetting>.Instance.newCardbackNotice==1 && IsInLockList(item.textureName))
            {
                Singleton<GameSetting>.Instance.newCardbackNotice = 0;
            }

			if (Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1 && IsInInviteLockList(item.textureName))
			{
				Singleton<GameSetting>.Instance.newInviteCardbackNotice = 0;
			}


            Singleton<GameSetting>.Instance.SetCardback (item.textureName);
		}
	}
}
