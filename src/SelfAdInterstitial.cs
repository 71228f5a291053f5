using UnityEngine;

/// <summary>
/// Full-screen window showing one promotion. Tapping the picture opens the app's store page;
/// the close button or back key closes it and runs the close callback.
/// </summary>
public class SelfAdInterstitial : UIDialog
{
    public UITexture uiPicture;
    public UIButton uiCloseBtn;

    private SelfAdUnit unit;

    /// <summary>
    /// Builds the window from the prefab Prefabs/(type name) under parent, named name, hidden.
    /// </summary>
    public static T Create<T>(Transform parent, string name) where T : SelfAdInterstitial
    {
        GameObject go = Object.Instantiate(Resources.Load("Prefabs/" + typeof(T).Name)) as GameObject;
        go.name = name;
        go.transform.parent = parent;
        go.SetActive(false);
        return go.GetComponent<T>();
    }

    void Awake()
    {
        UIEventListener.Get(uiPicture.gameObject).onClick += OnPictureClick;
        EventDelegate.Add(uiCloseBtn.onClick, OnClose);
    }

    public void SetAd(SelfAdUnit unit)
    {
        this.unit = unit;
    }

    public void ShowAdInterstitial(Callback onClose)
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
        Singleton<AdSdk>.Instance.UmengOnEvent("selfad_click", unit.assetName);
        Application.OpenURL(unit.url);
        OnClose();
    }
}
