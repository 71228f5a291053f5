/*
 * Rules dialog that pages through a list of page objects with previous and next buttons, showing
 * one page at a time and wrapping at both ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
/// 任务规则对话框ui
/// 
/// </summary>
public class UIDailyInfo : UIDialog
{
    public List<GameObject> uiPageList;
    public UIButton uiPagePrevBtn;
    public UIButton uiPageNextBtn;
    public UIButton uiConfirmBtn;
    protected int pageIndex;
    void Awake()
    {
        closeAniName = "AM_UI_TipBox_Close2";

        EventDelegate.Add(uiPagePrevBtn.onClick, OnPagePrevBtn);
        EventDelegate.Add(uiPageNextBtn.onClick, OnPageNextBtn);
        EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);
        pageIndex = 0;
    }

    private void OnPagePrevBtn()
    {
        // Wraps to the last page: with three pages, going back from 0 gives 2.
        pageIndex--;
        if (pageIndex < 0)
        {
            pageIndex = uiPageList.Count - 1;
        }
        ShowPage();
    }

    private void OnPageNextBtn()
    {
        // Going forward from the last page (index 2 of three) reaches Count and wraps to 0.
        pageIndex++;
        if (pageIndex == uiPageList.Count)
        {
            pageIndex = 0;
        }
        ShowPage();
    }

    private void OnConfirmBtn()
    {
        OnClose();
    }

    private void ShowPage()
    {
        // Only the page at pageIndex is left active, and all other pages are hidden.
        for (int i = 0; i < uiPageList.Count; i++)
        {
            if(i==pageIndex)
            {
                uiPageList[i].SetActive(true);
            }else
            {
                uiPageList[i].SetActive(false);
            }
        }
    }
}
