/*
 * Shows a scrollable picker of backdrop textures. The first show builds the item list from
 * textures bundled under Textures/UI/BG, then from image files at the paths DataBackdrop lists.
 * That build runs in a coroutine so the file loads can span frames. Every show then refreshes each
 * item's lock and new badge and moves the selection marker onto the item whose texture name
 * matches the saved backdrop setting. Clicking an unlocked item saves its name as the backdrop,
 * and the done button asks GameControl to apply it before closing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIBackdrop : UIDialog
{
    public UIScrollView uiScrollView;
    public UITable uiGrid;
    public List<UIBackdropItem> itemList = new List<UIBackdropItem>();
    protected UIBackdropItem currentSelected;
    public UIButton uiDoneBtn;
    public GameObject uiSelect;
    public GameObject uiSelectParent;

    void Awake ()
    {
        EventDelegate.Add (uiDoneBtn.onClick, OnCloseBtn);
    }

    void OnCloseBtn()
    {
        GameControl.gameControl.ChangeBackdrop();
        OnClose();
    }

    /// <summary>
    /// A new badge is shown only for invite-list backdrops, and only while the invite cardback
    /// notice flag is 1.
    /// </summary>
    bool IsShowNew(string textureName)
    {
        if (Singleton<DataBackdrop>.Instance.IsInInviteLockList(textureName))
        {
            return Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1;
        }
        return false;
    }

    public void RefreshBackdrop()
    {
        OnShow();
    }

    protected override void OnShow()
    {
        StartCoroutine(DoOnShow());
    }

    IEnumerator DoOnShow()
    {
        // Items are created only when the list is empty, so later shows reuse them and only
        // refresh lock state and selection.
        if (itemList.Count == 0)
        {
            // The marker stays hidden until SetSelect finds the saved backdrop.
            uiSelect.SetActive(false);
            UnityEngine.Object[] allBackdrops = Resources.LoadAll("Textures/UI/BG");

            Debug.Log("allBackdrops count = " + allBackdrops.Length);
            Transform trans = uiGrid.transform;

            foreach (UnityEngine.Object r in allBackdrops)
            {
                Texture tex = (Texture)r;
                UIBackdropItem item = UIBackdropItem.Create(trans, tex);
                itemList.Add(item);
                UIEventListener.Get(item.gameObject).onClick = OnItemClick;
            }

            // Backdrops absent from DataBackdrop's sorted list are numbered after its entries, in
            // load order. For example, with a sorted count of 3, the first unlisted texture gets
            // index 3 and the next gets 4.
            int startIndex = Singleton<DataBackdrop>.Instance.GetSortedCount();
            for (int i = 0; i < itemList.Count; i++)
            {
                UIBackdropItem item = itemList[i];
                int sortIndex = Singleton<DataBackdrop>.Instance.IndexOfSortedList(item.textureName);
                if (sortIndex == -1)
                {
                    sortIndex = startIndex;
                    startIndex++;
                }
                // Names are zero-padded to two digits so string order matches numeric order. Index
                // 0 becomes "01" and index 3 becomes "04".
                item.gameObject.name = string.Format("{0:D2}", sortIndex + 1);
            }

            // A frame passes after the bundled items are added and before the file loads begin.
            yield return null;

            foreach (string fullPathName in Singleton<DataBackdrop>.Instance.dataPathBackdrop)
            {
                string url = "file:///" + fullPathName;
                Debug.Log("WWW www = new WWW (fullPathName); = " + url);
                WWW www = new WWW(url);
                while (!www.isDone)
                {
                    yield return www;
                }
                Debug.Log("www.error = " + www.error);
                // Only successful loads become items, and a path that fails is skipped. These
                // items are all named "00", which sorts as a string ahead of the bundled "01" and
                // up.
                if (string.IsNullOrEmpty(www.error))
                {
                    UIBackdropItem item = UIBackdropItem.Create(trans, www.texture);
                    itemList.Add(item);
                    item.textureName = fullPathName;
                    UIEventListener.Get(item.gameObject).onClick = OnItemClick;
                    item.gameObject.name = "00";
                }
            }

            // Asks the table to relayout once, after every child has been added, and resets the
            // scroll to its start.
            uiGrid.repositionNow = true;
            uiScrollView.ResetPosition();
        }

        // Waits a frame so the requested relayout can run before item positions are copied onto
        // the selection marker.
        yield return null;

        bool showInviteLock = Singleton<DataInvite>.Instance.NeedShowInviteLock();
        foreach (UIBackdropItem item in itemList)
        {
            // While invite locking is in effect, invite-list items are locked and lose the new
            // badge. All other items are unlocked and get the badge as IsShowNew decides.
            if (showInviteLock && Singleton<DataBackdrop>.Instance.IsInInviteLockList(item.textureName))
            {
                item.SetLock(UIBackdropItem.LOCK_TYPE.invite_lock);
                item.SetNew(false);
            }
            else
            {
                item.SetLock(UIBackdropItem.LOCK_TYPE.none);
                item.SetNew(IsShowNew(item.textureName));
            }
        }
        
        // Aligns the marker's parent with the grid, so an item's local position places the marker
        // on that item.
        uiSelectParent.transform.localPosition = uiGrid.transform.localPosition;
        string backdrop = Singleton<GameSetting>.Instance.backdrop;
        // If several items match, the last one wins; if none match, the marker keeps its previous
        // state.
        foreach (UIBackdropItem item in itemList)
        {
            if (backdrop == item.textureName)
            {
                SetSelect(item);
            }
        }
    }

    IEnumerator DoSetItemSelected ()
    {
        yield return null;
        {
            uiSelectParent.transform.localPosition = uiGrid.transform.localPosition;
            string backdrop = Singleton<GameSetting>.Instance.backdrop;
            foreach (UIBackdropItem item in itemList)
            {
                if (backdrop == item.textureName)
                {
                    SetSelect(item);
                }
            }
        }
    }

    void SetSelect (UIBackdropItem item)
    {
        uiSelect.SetActive(true);
        currentSelected = item;
        uiSelect.transform.localPosition = item.transform.localPosition;
    }

    /// <summary>
    /// A locked item only opens the unlock prompt for its lock type. Clicking the item that is
    /// already selected does nothing.
    /// </summary>
    void OnItemClick (GameObject go)
    {
        UIBackdropItem item = go.GetComponent<UIBackdropItem>();
        if (item.Locked())
        {
            if (item.lockType == UIBackdropItem.LOCK_TYPE.rate_lock)
            {
                GameControl.gameControl.ShowRate2Unlock();
            }
            else if (item.lockType == UIBackdropItem.LOCK_TYPE.invite_lock)
            {
                GameControl.gameControl.ShowInvite2Unlock(false);
            }
           
            return;
        }

        if (currentSelected == null || currentSelected.textureName != item.textureName)
        {
            SetSelect(item);

            // Choosing an invite-list backdrop clears the pending invite cardback notice, so
            // IsShowNew stops badging those items.
            if (Singleton<GameSetting>.Instance.newInviteCardbackNotice == 1 && Singleton<DataBackdrop>.Instance.IsInInviteLockList(item.textureName))
            {
                Singleton<GameSetting>.Instance.newInviteCardbackNotice = 0;
            }

            Singleton<GameSetting>.Instance.SetBackdrop(item.textureName);
        }
    }
}
