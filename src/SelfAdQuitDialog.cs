using UnityEngine;

/// <summary>
/// The quit question with a promotion. Tapping the picture opens the app's store page; quitting
/// sends the app to the background; cancelling or the back key just closes it.
/// </summary>
public class SelfAdQuitDialog : UIDialog
{
    public UITexture uiPicture;
    public UIButton uiQuitBtn;
    public UIButton uiCancelBtn;

    private SelfAdUnit unit;

    void Awake()
    {
        UIEventListener.Get(uiPicture.gameObject).onClick += OnPictureClick;
        EventDelegate.Add(uiQuitBtn.onClick, OnQuit);
        EventDelegate.Add(uiCancelBtn.onClick, OnClose);
    }

    public void SetAd(SelfAdUnit unit)
    {
        this.unit = unit;
    }

    public void ShowQuitDialog(Callback onClose)
    {
        Show(true, onClose);
    }

    protected override void OnShow()
    {
        uiPicture.mainTexture = null;
        StartCoroutine(SolviVex.Utils.SetTexture(uiPicture, unit.textureUrl));
    }

    void OnPictureClick(GameObject go)
    {
        Singleton<AdSdk>.Instance.UmengOnEvent("selfad_quit_click", unit.assetName);
        Application.OpenURL(unit.url);
    }

    void OnQuit()
    {
        OnClose();
        Singleton<AdSdk>.Instance.SentToBack();
    }
}
