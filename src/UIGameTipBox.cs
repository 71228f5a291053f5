/*
 * A popup menu of game actions that plays an opening clip when shown and a closing clip before it
 * deactivates. Awake binds each button and the background. Every button handler ends in the Close
 * coroutine, and the background reaches the same coroutine through Show(false). New game and
 * restart call into GameControl and show an interstitial. Restart is disabled while the game is
 * won or in its init state.
 */
using System.Collections;
using UnityEngine;

public class UIGameTipBox : UIBase
{
    public UIButton uiNewGameBtn;
    public UIButton uiRestartBtn;
    public UIButton uiStatsBtn;
    public UIButton uiScoreBtn;
    public UIButton uiCancelBtn;
    public UIButton uiDaily7Btn;
    public GameObject uiBackground;
    public Animation animation;

    void Awake()
    {
        EventDelegate.Add(uiNewGameBtn.onClick, OnNewGameBtnClick);
        EventDelegate.Add(uiStatsBtn.onClick, OnStatsBtnClick);
        EventDelegate.Add(uiScoreBtn.onClick, OnScoreBtnClick);
        EventDelegate.Add(uiRestartBtn.onClick, OnRestartBtnClick);
        EventDelegate.Add(uiCancelBtn.onClick, OnCancelBtnClick);
        EventDelegate.Add(uiDaily7Btn.onClick, OnDaily7BtnClick);

        UIEventListener.Get(uiBackground).onClick = OnBackgroundClick;
    }

    void OnDaily7BtnClick()
    {
        StartCoroutine(Close());
    }

    void OnCancelBtnClick()
    {
        StartCoroutine(Close());
    }

    void OnNewGameBtnClick()
    {
        Singleton<AdSdk>.Instance.UmengOnEvent("game_start_normal", "play");
        GameControl.gameControl.StartNewGame();
        Singleton<InterstitalController>.Instance.ShowInterstitial();

        StartCoroutine(Close());
    }

    void OnScoreBtnClick()
    {
        GameControl.gameControl.ShowLeaderBoard();

        StartCoroutine(Close());
    }

    void OnStatsBtnClick()
    {
        StartCoroutine(Close());
    }

    void OnRestartBtnClick()
    {
        // Show already disables restart for a won game, and this check also stops a press that
        // arrives while isWin is true.
        if (GameControl.gameControl.isWin)
        {
            return;
        }

        Singleton<InterstitalController>.Instance.ShowInterstitial();
        GameControl.gameControl.RestartGame();

        StartCoroutine(Close());
    }

    void OnBackgroundClick(GameObject go)
    {
        Show(false);
    }

    public void Show(bool show)
    {
        if (show)
        {
            gameObject.SetActive(show);

            if (GameControl.gameControl.isWin || GameControl.gameControl.gameInit)
            {
                // Turning the component off and forcing the Disabled state makes the button both
                // unresponsive and visibly disabled. The else branch undoes both, because the same
                // box is shown again and again.
                uiRestartBtn.enabled = false;
                uiRestartBtn.SetState(UIButtonColor.State.Disabled, true);
            }
            else
            {
                uiRestartBtn.enabled = true;
                uiRestartBtn.SetState(UIButtonColor.State.Normal, true);
            }

            animation.Play("AM_UI_TipBox_OP");
        }
        else
        {
            StartCoroutine(Close());
        }
    }

    IEnumerator Close()
    {
        animation.Play("AM_UI_TipBox_Close");
        Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_out-wav");

        // The object stays active for half a second so the closing clip and sound can play before
        // it disappears.
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);
    }
}
