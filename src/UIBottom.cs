/*
 * Runs the bottom toolbar. It wires the toolbar buttons to GameControl actions and to child
 * dialogs, mirrors the button positions for left-handed play, and slides the menu in and out with
 * tweens. Messenger events for the daily and seven-day animations are passed to those dialogs only
 * while the bar is showing. The bar also manages the self-ad icon: the first show checks SelfAd
 * once, then a coroutine polls it until ads are available. OnEscapeKeyDown lets the caller close
 * one open child dialog, chosen by a fixed priority order.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIBottom : UIBase
{
    public UIButton uiOptionBtn;
    public UIButton uiRankBtn;
    public UIButton uiGameBtn;

    public UIButton uiHintBtn;
    public UIButton uiUndoBtn;
    
    public GameObject uiUpDownBtn;

    public TweenRotation uiUpDownAni;

    public GameObject uiBackGroundGo;
    
    public TweenPosition uiTween;
    public TweenPosition uiTweenUpdownBtn;
    /// <summary>
    /// True while the menu is expanded. The forward tweens collapse the menu and the reverse tweens
    /// expand it.
    /// </summary>
    public bool menuShowing;

    public GameObject uiOptionTipGo;
    public GameObject uiDailyTipGo;

    public TweenAlpha uiTweenFlashing;

    public UIGameTipBox uiGameTipBox;

    public UIOption uiOption;

    public UIStatistics uiStatistics;

    public UIDaily uiDaily;

    public UIDailyNotice  uiDailyNotice;

    public UIDaily3 ui7Day;

    public GameObject uiDevAdGo;
    public UISprite uiDevAdSprite;

    /// <summary>
    /// Slot positions read by index 0 to 2, so each list needs at least three entries.
    /// </summary>
    public System.Collections.Generic.List<Vector3> leftContainer;
    public System.Collections.Generic.List<Vector3> rightContainer;

    //ad
    public UIAdIconNewGame uiAdIconNewGame;
    public SelfAdInterstitial uiSelfAd;
    public SelfAdQuitDialog uiAdQuitDialog;

    /// <summary>
    /// Shared by the polling coroutine and ShowDevAdButton. Once either sees ads available, polling
    /// stops.
    /// </summary>
    private bool selfAdInit = false;

#region UnityEngine Functions
    /// <summary>
    /// The menu starts expanded. Both the up/down button and the background toggle it through
    /// ShowMenu.
    /// </summary>
    void Awake()
    {
        menuShowing = true;

        Messenger.AddListener(MessageDefine.ShowFinishRateMessage, OnShowFinishRateMessage);
        Messenger.AddListener(MessageDefine.ShowFinishInviteMessage, OnShowFinishInviteMessage);

        Messenger.AddListener<DateTime, bool>(MessageDefine.ShowDailyWinCrownAniMessage, ShowUIDailyWinCrownAni);
        Messenger.AddListener<int>(MessageDefine.Show7DayWinCrownAniMessage, Show7DayWinCrownAni);

        Messenger.AddListener<int>(MessageDefine.ShowDailyWinMedalAniMessage, ShowUIDailyWinMedalAni);

        EventDelegate.Add(uiOptionBtn.onClick, OnOptionBtnClick);
        EventDelegate.Add(uiRankBtn.onClick, OnRankBtnClick);
        EventDelegate.Add(uiGameBtn.onClick, OnGameBtnClick);
        EventDelegate.Add(uiHintBtn.onClick, OnHintBtnClick);
        EventDelegate.Add(uiUndoBtn.onClick, OnUndoBtnClick);
        
        UIEventListener.Get(uiUpDownBtn).onClick += ShowMenu;

        UIEventListener.Get(uiBackGroundGo).onClick += ShowMenu;

        UIEventListener.Get(uiDevAdSprite.gameObject).onClick += OnDevAdBtn;

        EventDelegate.Add(uiGameTipBox.uiStatsBtn.onClick, OnStatisticsClick);
        EventDelegate.Add(uiGameTipBox.uiDaily7Btn.onClick, On7DayClick);

        Messenger.AddListener(MessageDefine.SelfAdIconRefresh, OnRefreshSelfAdIcon);
    }

    void Start ()
    {
        OnShow();

        StartCoroutine(OnCheckSelfAd());
    }
#endregion

    /// <summary>
    /// Checks every five seconds. The counter breaks the loop once it exceeds 30, so at most 31
    /// checks run, about 155 seconds in total. The icon is shown only if ads became available.
    /// </summary>
    IEnumerator OnCheckSelfAd()
    {
        int times = 0;
        while (!selfAdInit)
        {
            yield return new WaitForSeconds(5.0f);
            selfAdInit = Singleton<SelfAd>.Instance.IsShowAd();
            times += 1;

            if (times > 30)
                break;
        }

        if (selfAdInit)
            ShowDevAdButton();
    }

    protected override void OnShow()
    {       
        SetLayout();
        ShowDevAdButton();
    }

    public void SetLayout()
    {
        // For left-handed play, option and rank take right slots 0 and 1, and game, hint and undo
        // take left slots 2, 1 and 0. Right-handed play mirrors this. The ad icon moves only in
        // portrait, into slot 2 on the option side.
        if (Singleton<GameSetting>.Instance.leftHanded == (int)eLEFTED.Left)
        {
            uiOptionBtn.transform.localPosition = rightContainer[0];
            uiRankBtn.transform.localPosition = rightContainer[1];
            uiGameBtn.transform.localPosition = leftContainer[2];
            uiHintBtn.transform.localPosition = leftContainer[1];
            uiUndoBtn.transform.localPosition = leftContainer[0];

            if (Orientation.CurrentOrientation() == Orientation.portrait)
                uiDevAdGo.transform.localPosition = rightContainer[2];
        }
        else
        {
            uiOptionBtn.transform.localPosition = leftContainer[0];
            uiRankBtn.transform.localPosition = leftContainer[1];
            uiGameBtn.transform.localPosition = rightContainer[2];
            uiHintBtn.transform.localPosition = rightContainer[1];
            uiUndoBtn.transform.localPosition = rightContainer[0];

            if (Orientation.CurrentOrientation() == Orientation.portrait)
                uiDevAdGo.transform.localPosition = leftContainer[2];
        }
    }

    public bool IsCollapse()
    {
        return !menuShowing;
    }

    /// <summary>
    /// Sets the state directly, unlike ShowMenu, which toggles it.
    /// </summary>
    public void CollapseMenu(bool collapse)
    {
        if (collapse)
        {
            uiUpDownAni.PlayForward();
            
            uiTween.PlayForward();
            uiTweenUpdownBtn.PlayForward();
            menuShowing = false;  
        }
        else
        {
            uiUpDownAni.PlayReverse();
            
            uiTween.PlayReverse();
            uiTweenUpdownBtn.PlayReverse();
            menuShowing = true;
        }
    }

    /// <summary>
    /// Returns true when an open dialog handled the key. Only the first open dialog in this order
    /// is closed, and false tells the caller that nothing consumed the key.
    /// </summary>
    public bool OnEscapeKeyDown()
    {
        bool ret = false;
        if (uiGameTipBox.IsShowing())
        {
            uiGameTipBox.Show(false);
            ret = true;
        }
        else if (uiOption.IsShowing())
        {
            uiOption.OnEscapeKeyDown();
            ret = true;
        }
        else if (uiDaily.IsShowing())
        {
            uiDaily.OnEscapeKeyDown();
            ret = true;
        }
        else if (ui7Day.IsShowing())
        {
            ui7Day.OnEscapeKeyDown();
            ret = true;
        }
        else if (uiStatistics.IsShowing())
        {
            uiStatistics.OnEscapeKeyDown();
            ret = true;
        }
        else if (uiSelfAd.IsShowing())
        {
            uiSelfAd.OnClose();
            ret = true;
        }
        else if (uiAdQuitDialog.IsShowing())
        {
            uiAdQuitDialog.OnClose();
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Toggles the menu. It does the same as calling CollapseMenu(menuShowing).
    /// </summary>
    public void ShowMenu(GameObject go)
    {
        if (menuShowing)
        {   
            uiUpDownAni.PlayForward();
            
            uiTween.PlayForward();
            uiTweenUpdownBtn.PlayForward();
            menuShowing = false;
        }
        else
        {
            uiUpDownAni.PlayReverse();
 
            uiTween.PlayReverse();
            uiTweenUpdownBtn.PlayReverse();
            menuShowing = true;
        }
    }
    
    /// <summary>
    /// These animation handlers ignore their messages while the bar itself is hidden.
    /// </summary>
    public void Show7DayWinCrownAni (int dailyStatus)
    {
        if (IsShowing() == false)
            return;
        
        ui7Day.ShowUIDailyWinCrownAni(dailyStatus);
    }

    public void ShowUIDailyWinMedalAni (int days)
    {
        if (IsShowing() == false)
            return;
        
        uiDaily.ShowUIDailyWinMedalAni(days, delegate {});
    }

    public void ShowUIDailyWinCrownAni (DateTime dt, bool topScore)
    {
        if (IsShowing() == false)
            return;
       
        uiDaily.ShowUIDailyWinCrownAni(dt, topScore, delegate {});
    }
    
    public void ShowOptionTips (bool show)
    {
        uiOptionTipGo.SetActive(show);
    }
    
    public void ShowDailyTips (bool show)
    {
        uiDailyTipGo.SetActive(show);
    }

    public void ShowFlashing (bool show)
    {
        if (show)
        {
            uiTweenFlashing.gameObject.SetActive(true);
            uiTweenFlashing.PlayForward();
        }
        else
            uiTweenFlashing.gameObject.SetActive(false);
    }
    
#region ButtonHandle
    /// <summary>
    /// Dialogs opened through here are suppressed during auto play.
    /// </summary>
    void ShowDialog (UIDialog dialog)
    {
        if (GameControl.gameControl.autoPlaying)
            return;
        
        dialog.Show(true, delegate{});
    }

    /// <summary>
    /// The callback is set after Show. A positive answer opens the daily dialog through the rank
    /// handler and marks that it came from the notice.
    /// </summary>
    public void ShowDailyNoticeDailog ()
    {
        uiDailyNotice.Show(true, null);
        uiDailyNotice.nyCallback = delegate(bool state) {
            if (state) {
                GameControl.gameControl.fromDailyNotice = true;
                OnRankBtnClick();
            }
        };
    }

    void OnStatisticsClick ()
    {
        Singleton<AdSdk>.Instance.UmengOnEvent("stats_open");
        ShowDialog(uiStatistics);
    }

    void OnOptionBtnClick ()
    {
        ShowOptionTips(false);
        ShowDialog(uiOption);
    }

    void On7DayClick ()
    {
        ui7Day.Show(true, null);
    }

    /// <summary>
    /// The daily dialog opens only when NtpClient.running is 0. Any other value shows the
    /// no-network message and starts a new time sync.
    /// </summary>
    void OnRankBtnClick ()
    {
        if (Singleton<NtpClient>.Instance.running == 0)
        {
            Debug.Log(Singleton<NtpClient>.Instance.now.ToString());
            ShowDialog(uiDaily);
        }
        else
        {
            GameControl.gameControl.ShowMessageBox(SolviVex.Utils.GetLocalizationValue(UIConstantString.DAILY_CHALLENGE_NO_NET));
            Singleton<NtpClient>.Instance.StartSyncTime();
        }
    }

    /// <summary>
    /// Toggles the game tip box, playing the slide sound only when it opens. Any flashing highlight
    /// is switched off first.
    /// </summary>
    void OnGameBtnClick ()
    {
        if (GameControl.gameControl.autoPlaying)
            return;

        ShowFlashing(false);
        bool show = uiGameTipBox.IsShowing();

        if (!show)
            Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_in-wav");  

        uiGameTipBox.Show(!show);
    }

    void OnHintBtnClick()
    {
        // The analytics event needs a current round for its id; the hint is requested whether or
        // not one exists.
        if (GameControl.gameControl.currentRound != null)
        {
            Singleton<AdSdk>.Instance.UmengOnEvent("hint_used", GameControl.gameControl.currentRound.roundId);
        }
        GameControl.gameControl.ShowHint();
    }
    
    void OnUndoBtnClick()
    {
        if (GameControl.gameControl.currentRound != null)
        {
            Singleton<AdSdk>.Instance.UmengOnEvent("undo_used", GameControl.gameControl.currentRound.roundId);
        }
        GameControl.gameControl.UndoMove();
    }

#endregion

    /// <summary>
    /// The option tip appears only if the options dialog is not already open.
    /// </summary>
    void OnShowFinishRateMessage ()
    {
        if (IsShowing() == false)
			return;


        if (uiOption.IsShowing() == false)
            ShowOptionTips(true);
    }

    void OnShowFinishInviteMessage ()
    {
        if (IsShowing() == false)
			return;

        if (uiOption.IsShowing() == false)
            ShowOptionTips(true);
    }

    #region selfAd
    /// <summary>
    /// Hides the icon first, so it disappears when ads are no longer available. The icon content is
    /// set only when SelfAd returns icon data.
    /// </summary>
    void ShowDevAdButton ()
    {
        uiDevAdGo.SetActive(false);
        selfAdInit = Singleton<SelfAd>.Instance.IsShowAd();

        if (selfAdInit)
        {
            uiDevAdGo.SetActive(true);
            SelfAdIconData data = Singleton<SelfAd>.Instance.GetRandomIcon(string.Empty, true);
            if (data != null)
            {
                uiAdIconNewGame.Show();
                uiAdIconNewGame.SetData(data);
            }
        }
    }

    void OnDevAdBtn (GameObject go)
    {
        Singleton<DevAdController>.Instance.DevAdClick();
    }

    /// <summary>
    /// Requests a landscape ad when not in portrait. The banner is hidden while the interstitial
    /// shows and is restored by its close callback.
    /// </summary>
    public void ShowSelfAdDialog (SelfAdIconData iconData)
    {
        SelfAdUnit unit = null;
        if (Orientation.CurrentOrientation() == Orientation.portrait)
            unit = Singleton<SelfAd>.Instance.GetAvaiableAd(iconData, false);
        else
            unit = Singleton<SelfAd>.Instance.GetAvaiableAd(iconData, true);

        if (unit != null)
        {
            Singleton<AdSdk>.Instance.HideBanner();
            uiSelfAd.SetAd(unit);
            uiSelfAd.ShowAdInterstitial(delegate{Singleton<AdSdk>.Instance.ShowBanner();});
        }
    }

    void OnRefreshSelfAdIcon ()
    {
        if (IsShowing() == false)
            return;

        ShowDevAdButton();
    }
    #endregion
}
