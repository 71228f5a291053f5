/*
 * Picker for two card-front styles, each tied to a fixed slot in uiCardFrontList. Showing the
 * dialog moves the marker to the slot of the saved style. A click moves the marker and saves that
 * index at once, and Done tells the game controller to apply the style before closing.
 */
using UnityEngine;

using System.Collections.Generic;

public class UICardFront : UIDialog {
    public List<GameObject> uiCardFrontList;
    public GameObject uiSelect;
    public UIButton uiDoneBtn;

    void Awake()
    { 
        // Only the first two list entries get click handlers, and they save the fixed indices 0
        // and 1.
        UIEventListener.Get(uiCardFrontList[0]).onClick = OnLeftCardFrontClick;
        UIEventListener.Get(uiCardFrontList[1]).onClick = OnRightCardFrontClick;

        EventDelegate.Add(uiDoneBtn.onClick, OnCloseBtn);
    }

    protected override void OnShow()
    {
        int selectIdx = Singleton<GameSetting>.Instance.style;
        // The saved style is used directly as a list index, so a value outside the list's range
        // throws here.
        uiSelect.transform.localPosition = uiCardFrontList[selectIdx].transform.localPosition;
    }

    void OnLeftCardFrontClick(GameObject go) {
        uiSelect.transform.localPosition = uiCardFrontList[0].transform.localPosition;
        Singleton<GameSetting>.Instance.SetCardFront(0);
    }

    void OnRightCardFrontClick(GameObject go)
    {
        uiSelect.transform.localPosition = uiCardFrontList[1].transform.localPosition;
        Singleton<GameSetting>.Instance.SetCardFront(1);
    }

    void OnCloseBtn()
    {
        GameControl.gameControl.ChangeCardFront();
        OnClose();
    }
}
