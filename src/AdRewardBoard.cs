using UnityEngine;

/// <summary>
/// The board of promoted apps behind the gift icon: one row per app not installed (icon, title,
/// description and reward); tapping a row opens the app's store page. Built once SelfAd has
/// loaded the apps; the board hangs under this singleton's own object.
/// </summary>
public class AdRewardBoard : Singleton<AdRewardBoard>
{
    public bool inited = false;

    private GameObject board;
    private Callback closeCallback;

    void Update()
    {
        if (!inited && Singleton<SelfAd>.Instance.inited)
        {
            Build();
        }
    }

    void Build()
    {
        board = new GameObject("Board");
        board.transform.parent = transform;
        foreach (SelfAdUnitData app in Singleton<SelfAd>.Instance.GetApps())
        {
            GameObject row = new GameObject(app.id);
            row.transform.parent = board.transform;
            row.AddComponent<UILabel>().text = app.title + ": " + app.desc + " +" + app.reward;
            string url = app.url;
            UIEventListener.Get(row).onClick += delegate { Application.OpenURL(url); };
            GameObject icon = new GameObject("Icon");
            icon.transform.parent = row.transform;
            StartCoroutine(SolviVex.Utils.SetTexture(icon.AddComponent<UITexture>(), Singleton<SelfAd>.Instance.GetIconUrl(app)));
        }
        GameObject close = new GameObject("Close");
        close.transform.parent = board.transform;
        UIEventListener.Get(close).onClick += delegate { Hide(); };
        board.SetActive(false);
        inited = true;
    }

    public void Show(Callback onClose)
    {
        closeCallback = onClose;
        board.SetActive(true);
    }

    public bool IsShowing()
    {
        return inited && board.activeSelf;
    }

    public void Hide()
    {
        board.SetActive(false);
        if (closeCallback != null)
        {
            closeCallback();
        }
    }
}
