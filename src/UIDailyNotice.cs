/*
 * Asks whether to play now or later and reports the choice through nyCallback: true for play,
 * false for later or close.
 */
using UnityEngine;

public class UIDailyNotice : UIDialog
{
    public UIButton uiLaterBtn;
    public UIButton uiPlayBtn;

    public UIButton uiCloseBtn;

    public Callback<bool> nyCallback;
    void Start()
    {
        closeAniName = "AM_TipBox_CL";
        EventDelegate.Add(uiLaterBtn.onClick, OnLaterBtn);
        EventDelegate.Add(uiCloseBtn.onClick, OnLaterBtn);
        EventDelegate.Add(uiPlayBtn.onClick, OnPlayBtn);
    }

    private void OnLaterBtn()
    {
        // The close starts before the callback runs, so the dialog may still be animating out when
        // the caller is told.
        OnClose();
        if(nyCallback!=null)
        {
            nyCallback(false);
        }
    }

    private void OnPlayBtn()
    {
        OnClose();
        if (nyCallback != null)
        {
            nyCallback(true);
        }
    }
}
