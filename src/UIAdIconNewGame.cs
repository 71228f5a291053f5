/*
 * Shows one self-promotion ad icon. SetData stores the ad entry and starts loading its texture
 * from the icon URL. A click logs an event with the icon, opens the ad dialog and later asks for
 * the icons to refresh. SetData must run before any click, because the click handler reads data.
 */
using System.Collections;
using UnityEngine;
using SolviVex;

/// <summary>
/// 广告图标新游戏.
/// </summary>
public class UIAdIconNewGame: MonoBehaviour
{
    public UITexture uiIconNewGame;                                 ///< 图片
    private SelfAdIconData data;

    private void Awake()
    {
        UIEventListener.Get(uiIconNewGame.gameObject).onClick += OnIconClick;
    }

    private void OnIconClick(GameObject go)
    {
        Utils.UmengOnEvnet("stats_enter", data.icon);
        GameControl.gameControl.ShowSelfAdDialog(data);

        // The refresh broadcast waits one second, and hiding the object before then stops this
        // coroutine, so no refresh is sent.
        StartCoroutine(DelayRefresh());
    }

    IEnumerator DelayRefresh()
    {
        yield return new WaitForSeconds(1f);
        Messenger.Broadcast(MessageDefine.SelfAdIconRefresh);
    }

    public void SetData(SelfAdIconData data)
    {
        this.data = data;
        StartCoroutine(Utils.SetTexture(uiIconNewGame, this.data.iconUrl));
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
