/*
 * Consent dialog that stores agreement or refusal in DataGDPRConfirm and then closes. Each time it
 * opens, it marks the first showing as done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGDPRConfirmDialog : UIDialog
{
    public UIScrollView mScrollRect;
    
    public UIButton mDisagreeBtn;
    public UIButton mAgreeBtn;

    private void Awake()
    {
        // Set is used rather than Add, so each button ends up with just this handler.
        EventDelegate.Set(mDisagreeBtn.onClick, ClickDisagree);
        EventDelegate.Set(mAgreeBtn.onClick, ClickAgree);
        
        // Scrolls the consent text back to its start.
        mScrollRect.ResetPosition();
    }

    protected override void OnShow()
    {
        Singleton<DataGDPRConfirm>.Instance.SetGDPRFirstShow(false);
    }

    private void ClickDisagree()
    {
        Singleton<DataGDPRConfirm>.Instance.SetGDPRAgreeState(false);

        OnClose();
    }

    public void ClickAgree()
    {
        Singleton<DataGDPRConfirm>.Instance.SetGDPRAgreeState(true);
        OnClose();
    }

    private void Update()
    {
        
    }
}
