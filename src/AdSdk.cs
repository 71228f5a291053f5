/*
 * Central ad and analytics front end for the game. InitWidgets binds to the Android activity and
 * starts analytics. InitAds creates an AdConfig and, once it has loaded, builds one AdBase adapter
 * per configured provider, each reporting back through OnAdEvent. The show methods (banner,
 * interstitial, rewarded video) all pass the same gates (WatchDog state, config loaded, config
 * switch, rate requirement) and then choose among the adapters that have content loaded. The
 * remaining getters read app, notification, share and IP-filter options from the same config and
 * fall back to fixed defaults while it is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdSdk : Singleton<AdSdk>
{
	public const string MESSAGE_REWARDED_VIDEO_COMPLETE = "MESSAGE_REWARDED_VIDEO_COMPLETE";
	public const string MESSAGE_REWARDED_DOWNLOAD_COMPLETE = "MESSAGE_REWARDED_DOWNLOAD_COMPLETE";
	public const string MESSAGE_ADSDK_EVENT = "MESSAGE_ADSDK_EVENT";

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject activity;
	private AndroidJavaObject context;
	private AndroidJavaObject resources;

    private AndroidJavaObject umengClass;
    private AndroidJavaObject umConfigClass;

    private List<AdBase> adList = new List<AdBase>();
    private AdBase currentBanner = null;

	/// <summary>
	/// Counts rewarded videos started by ShowRewardedVideo; it is compared with
	/// adConfg.showVideoTimes before every further video.
	/// </summary>
	private int PopVideoTimes = 0;

    private GameObject canvasGo = null;
    private AdConfig adConfg = null;
    private bool showSelfAd = false;

    private bool isAdInited = false;
    private bool showBanner = true;

    /// <summary>
    /// Set from the "ad_after_rate" option; when it is 1, banners, interstitials and the menu video
    /// wait until RateController reports the game as rated.
    /// </summary>
    private int adAfterRate = 0;
    private int switchMenu = 1;
    /// <summary>
    /// Time of the last pause, or of InitAds before any pause; OnResume measures the time away from
    /// it.
    /// </summary>
    private DateTime pauseDT;
    /// <summary>
    /// Time of the last menu or resume video; it is also saved under "lastDT" so the interval
    /// survives restarts.
    /// </summary>
    private DateTime lastDT;
    private string email = string.Empty;
    private SelfAdQuitDialog uiQuitDialog = null;
    private bool uiMoreDialogShow = false;

    private bool mute = false;

    /// <summary>
    /// One-shot handler for the next finished rewarded video; while it is null, a broadcast is sent
    /// instead.
    /// </summary>
    private Callback rewardedVideoFinishCallback = null;


    public AdSdk()
    {
    }

    public void DebugFunction()
    {
        foreach (AdBase ad in adList)
        {
            Debug.Log("AdSdk ad = " + ad.ToString() + ", IsInterstitalLoaded = " + ad.IsInterstitalLoaded() + ", IsVideoLoaded = " + ad.IsVideoLoaded() + ", IsBannerLoaded = " + ad.IsBannerLoaded());
        }
    }

    /// <summary>
    /// On Android, gets the current activity, its application context and resources through
    /// UnityPlayer. It then configures the analytics agent for the game scenario and calls onResume
    /// once, because the app is already running when this is called. The contact email from
    /// AdLocalConfig set here can later be replaced by the "contact_email" remote option.
    /// </summary>
    public void InitWidgets(GameObject go)
    {
        canvasGo = go;

        SolviVex.Utils.GetAllPackages();

        if (Application.platform == RuntimePlatform.Android)
        {
			unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			context = activity.Call<AndroidJavaObject>("getApplicationContext");
			resources = context.Call<AndroidJavaObject>("getResources");

			AndroidJavaClass sceneType = new AndroidJavaClass("com.umeng.analytics.MobclickAgent$EScenarioType");
			AndroidJavaObject E_UM_GAME = sceneType.GetStatic<AndroidJavaObject>("E_UM_GAME");

			umengClass = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");
			umengClass.CallStatic("setScenarioType", activity, E_UM_GAME);
			umengClass.CallStatic("init", activity); 

			umConfigClass = new AndroidJavaClass("com.umeng.commonsdk.UMConfigure");
			umConfigClass.CallStatic("init", activity, 1, string.Empty); 

			umengClass.CallStatic("onResume", activity);

            //init email
            AdLocalConfig alc = new AdLocalConfig();
            email = alc.email;

            Singleton<AlarmReceiver>.Instance.Init();
            Singleton<AlarmReceiver>.Instance.SetNotifications();
        }
    }

    /// <summary>
    /// A repeat call only moves every existing adapter under the new canvas. isAdInited is set
    /// before the platform check, so off Android later calls also just return, with no config ever
    /// created.
    /// </summary>
    public void InitAds(GameObject go)
    {
        canvasGo = go;
        if (isAdInited)
        {
            Debug.Log("AdSdk Already init ads!");

            foreach (AdBase ad in adList)
            {
                ad.ChangeParent(go);
            }
            return;
        }
        isAdInited = true;

        pauseDT = System.DateTime.Now;
        lastDT = System.DateTime.Now;

        if (Application.platform == RuntimePlatform.Android)
        {
            adConfg = new AdConfig();
			StartCoroutine(DelayInitAdConf());
        }
    }

	/// <summary>
	/// Calls adConfg.Init every 0.1 seconds until it reports isInit, so nothing below reads an
	/// unloaded config. The adapters are created by DoInitAds in parallel with the option parsing
	/// that follows; a malformed number keeps the field's current value.
	/// </summary>
	IEnumerator DelayInitAdConf()
	{
        while (!adConfg.isInit)
		{
			yield return new WaitForSeconds(0.1f);
			adConfg.Init();
		}

		StartCoroutine(DoInitAds());
		List<KeyValuePair<string, string>> opts = adConfg.GetAppOpts();
		foreach (KeyValuePair<string, string> kv in opts)
		{
			if (kv.Key == "switch_menu")
			{
				switchMenu = SolviVex.Utils.ParserInt(kv.Value, switchMenu);
			}
			else if (kv.Key == "ad_after_rate")
			{
				adAfterRate = SolviVex.Utils.ParserInt(kv.Value, adAfterRate);
			}
			else if (kv.Key == "contact_email")
			{
				email = kv.Value;
			}
		}
		// InitWidgets scheduled the reminders before the config had loaded: now with its timespans.
		Singleton<AlarmReceiver>.Instance.SetNotifications();
	}

    /// <summary>
    /// Creates one adapter per provider tag, in config order, one tag per frame. The GDPR consent
    /// is read once for all of them. "vg" and unknown tags add nothing.
    /// </summary>
    IEnumerator DoInitAds()
    {
        bool gdprConsent = Singleton<DataGDPRConfirm>.Instance.GetGDPRAgreeState();
        foreach (string provider in adConfg.providers)
        {
            Debug.Log("AdSdk InitAds ad = " + provider);
            switch (provider)
            {
                // Marks the in-house provider as present, which ShowQuit needs before it offers a
                // quit dialog with an ad.
                case "own":
                    showSelfAd = true;
                    SelfAdWrapper adSelf = new SelfAdWrapper();
                    adSelf.Init(canvasGo, adConfg, gdprConsent, OnAdEvent);
                    adList.Add(adSelf);
                    break;
                case "admob":
                    AdAdmob adAdmob = new AdAdmob();
                    adAdmob.Init(canvasGo, adConfg, gdprConsent, OnAdEvent);
                    adList.Add(adAdmob);
                    break;
                case "fb":
                    AdFacebook adFacebook = new AdFacebook();
                    adFacebook.Init(canvasGo, adConfg, gdprConsent, OnAdEvent);
                    adList.Add(adFacebook);
                    break;
                case "vg":
                    break;
                case "u3d":
					AdUnity adUnity = new AdUnity();
                    adUnity.Init(canvasGo, adConfg, gdprConsent, OnAdEvent);
					adList.Add(adUnity);
                    break;
                case "ironsrc":
                    AdIronSrc adIronSrc = new AdIronSrc();
                    adIronSrc.Init(canvasGo, adConfg, gdprConsent, OnAdEvent);
                    adList.Add(adIronSrc);
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Adapters call this; the work is moved into a coroutine so it runs a frame later, outside the
    /// adapter's own call.
    /// </summary>
    private void OnAdEvent(AdBase ad, AdBase.AdEvent adEvent)
    {
        StartCoroutine(FireEvent(ad, adEvent));
    }

    IEnumerator FireEvent(AdBase ad, AdBase.AdEvent adEvent)
    {
        yield return null;
        switch (adEvent)
        {
            case AdBase.AdEvent.banner_loaded:
                DoShowBanner();
                break;
            case AdBase.AdEvent.banner_failed:
                break;
            case AdBase.AdEvent.interstitial_opened:
                break;
            case AdBase.AdEvent.interstitial_closed:
                DoShowBanner();
                break;
            case AdBase.AdEvent.rewardvideo_opened:
                break;
            // A callback passed to ShowRewardedVideo is used once and cleared, so the next video
            // without a callback falls back to the broadcast.
            case AdBase.AdEvent.rewardvideo_finished:
                if (rewardedVideoFinishCallback != null)
                {
                    rewardedVideoFinishCallback();
                    rewardedVideoFinishCallback = null;
                }
                else
                {
                    Messenger.Broadcast(MESSAGE_REWARDED_VIDEO_COMPLETE);
                }
                
                DoShowBanner();
                break;
            case AdBase.AdEvent.rewardvideo_closed:
                break;
        }
    }

    public bool IsAdConfInited()
    {
        return adConfg != null && adConfg.isInit;
    }

    public bool IsShowProvider(string provider)
    {
        bool show = false;
        if (IsAdConfInited())
        {
            show = adConfg.providers.Contains(provider);
        }
        return show;
    }

    public string GetOnlineParam(string key)
    {
        string value = string.Empty;
        if (IsAdConfInited())
        {
            value = adConfg.GetValue(key);
        }
        return value;
    }

    /// <summary>
    /// If the app was away for at least menuVideoInterval minutes, a rewarded video is preferred
    /// when one is loaded. That video also restarts the saved menu-video timer. Otherwise an
    /// interstitial is tried, and it still has to pass its own gates.
    /// </summary>
    public void OnResume()
	{
		if (umengClass != null)
        {
			umengClass.CallStatic("onResume", activity);
        }
        if (adConfg != null)
        {
            TimeSpan ts = System.DateTime.Now - pauseDT;
            if (ts.TotalMinutes >= adConfg.menuVideoInterval)
            {
                Debug.Log("AdSdk OnResume ts.TotalMinutes: " + ts.TotalMinutes + ", ready to play video!");
                if (IsVideoReady())
                {
                    lastDT = System.DateTime.Now;
                    Singleton<GameSaveData>.Instance.Save("lastDT", lastDT.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    ShowRewardedVideo();
                }
                else
                {
                    ShowInterstitial();
                }
            }
        }
	}

	public void OnPause()
	{
        if (umengClass != null)
        {
			umengClass.CallStatic("onPause", activity);
        }
        pauseDT = System.DateTime.Now;
	}

    /// <summary>
    /// times is a caller's counter. With showInterval 3, calls with times 3, 6 or 9 (and 0) go on,
    /// while 4 or 5 return. A showInterval of 0 or less never shows, and neither do the Windows and
    /// macOS editors.
    /// </summary>
    public void ShowSmartInterstitial(int times)
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return;
        }
        if (!IsAdConfInited())
        {
            return;
        }
        if (!adConfg.showInterstitial)
        {
            return;
        }

        bool show = adConfg.showInterval > 0 ? (times % adConfg.showInterval == 0) : false;
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || !show)
        {
            return;
        }
        if (GetAdAfterRated() && !Singleton<RateController>.Instance.rated)
        {
            return;
        }
        ShowInterstitial();
    }

    public void ShowInterstitial()
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return;
        }

        if (!IsAdConfInited())
        {
            return;
        }
        if (!adConfg.showInterstitial)
        {
            return;
        }

        if (GetAdAfterRated() && !Singleton<RateController>.Instance.rated)
        {
            return;
        }

        // Weighted pick among the loaded networks. The keys are running totals of
        // priorityInterstitial. Priorities 3, 5 and 2 give keys 3, 8 and 10, reversed to 10, 8, 3.
        // With a random value of 4, the walk passes 10 and 8 and stops at 3, so the ad keyed 8 is
        // chosen. When nothing is loaded, total is 0, the list is empty and nothing is shown.
        int total = 0;
        List<KeyValuePair<int, AdBase>> tmpList = new List<KeyValuePair<int, AdBase>>();
        foreach (AdBase ad in adList)
        {
            if (ad.IsInterstitalLoaded())
            {
                total += ad.priorityInterstitial;
                tmpList.Add(new KeyValuePair<int, AdBase>(total, ad));
            }
            Debug.Log("AdSdk ad = " + ad.ToString() + ", IsInterstitalLoaded = " + ad.IsInterstitalLoaded() + ", InterstitalPriority = " + ad.priorityInterstitial + ", total = " + total);
        }
        tmpList.Reverse();
        AdBase adToPlay = null;
        int temp = SolviVex.Utils.GetRandomInt(total);
        foreach (KeyValuePair<int, AdBase> kv in tmpList)
        {
            if (kv.Key > temp)
            {
                adToPlay = kv.Value;
            }
            else
            {
                break;
            }
        }

        if (adToPlay != null)
        {
			Singleton<AdSdk>.Instance.UmengOnEvent("ShowInterstitial", adToPlay.ToString());
            StartCoroutine(DelayShowInterstitial(adToPlay));
        }
    }

    /// <summary>
    /// Waits a random number of seconds derived from adConfg.delay, or one frame, then applies the
    /// mute flag. It announces interstitial_opened through Messenger before the adapter shows the
    /// ad.
    /// </summary>
    IEnumerator DelayShowInterstitial(AdBase ad)
    {
        if (adConfg.delay > 0)
        {
            float delay = SolviVex.Utils.GetRandomInt(adConfg.delay);
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return null;
        }
        if (mute)
        {
            ad.SetMute();
        }
        Messenger.Broadcast<AdBase, AdBase.AdEvent>(MESSAGE_ADSDK_EVENT, ad, AdBase.AdEvent.interstitial_opened);
        ad.ShowInterstitial();
    }

    public void ShowSelfAd(SelfAdIconData iconData)
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            return;
        }

        // Asks SelfAd for a unit matching the icon; nothing is shown when none is available or no
        // adapter is named "own2".
        SelfAdUnit adToPlay = Singleton<SelfAd>.Instance.GetAvaiableAd(iconData, true);

        if (adToPlay != null)
        {
            foreach (AdBase ad in adList)
            {
                // The in-house network is found by its ToString name "own2" and cast to
                // SelfAdWrapper.
                if (ad.ToString() == "own2")
                {
                    SelfAdWrapper selfAdWrapper = (SelfAdWrapper)ad;
                    selfAdWrapper.ShowInterstitial(adToPlay);
                    break;
                }
            }
        }
    }

    protected bool IsShowingQuitDialog()
    {
        return uiQuitDialog != null && uiQuitDialog.IsShowing();
    }

    protected bool IsShowingMoreDialog()
    {
        return uiMoreDialogShow;
    }

    public void SetUIMoreState(bool isshow)
    {
        uiMoreDialogShow = isshow;
    }

    /// <summary>
    /// With the in-house provider and an available "quit" unit, the ad dialog is shown with the
    /// banner hidden until the dialog closes. The dialog reference is taken from UIControl the
    /// first time and reused. Otherwise a plain confirmation is shown, and answering yes moves the
    /// app to the background instead of closing it.
    /// </summary>
    public void ShowQuit()
    {
        if (!Singleton<WatchDog>.Instance.isDog && showSelfAd)
        {
            SelfAdUnit ad = Singleton<SelfAd>.Instance.GetAvaiableAd("quit", true);
            if (ad != null)
            {
                if (uiQuitDialog == null)
                {
                    uiQuitDialog = UIControl.uiControl.bottom.uiAdQuitDialog;
                }
                uiQuitDialog.SetAd(ad);
                DoHideBanner();
                uiQuitDialog.ShowQuitDialog(delegate()
                {
                    DoShowBanner();
                });
                return;
            }
        }
        UIControl.uiControl.uiQuitWindow.Show(true, "Do you want to quit game?", delegate(bool state)
        {
            if (state)
            {
                SentToBack();
            }
        });
    }

    /// <summary>
    /// The "more" flag stays true until AdRewardBoard calls back on close.
    /// </summary>
    public void ShowMore()
    {
        SetUIMoreState(true);
        Singleton<AdRewardBoard>.Instance.Show(delegate { SetUIMoreState(false); });
    }

    /// <summary>
    /// showBanner records the wish to see banners; HideBanner clears it, and later banner_loaded or
    /// ad-closed events then no longer bring a banner back.
    /// </summary>
    public void ShowBanner()
    {
        showBanner = true;
        DoShowBanner();
    }

    void DoShowBanner()
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return;
        }
        if (!IsAdConfInited())
        {
            return;
        }
        if (!adConfg.showBanner)
        {
            return;
        }
        if (GetAdAfterRated() && !Singleton<RateController>.Instance.rated)
        {
            return;
        }
        if (showBanner)
        {
            // Chooses the loaded banner with the highest priorityBanner; on a tie the first in
            // adList wins because the comparison is strict. Every adapter without a banner is
            // asked to load one again.
            AdBase banner = null;
            foreach (AdBase ad in adList)
            {
                if (ad.IsBannerLoaded())
                {
                    if (banner == null)
                    {
                        banner = ad;
                    }
                    else if (ad.priorityBanner > banner.priorityBanner)
                    {
                        banner = ad;
                    }
                    Debug.Log("AdSdk ad = " + ad.ToString() + ", IsBannerLoaded = " + ad.IsBannerLoaded() + ", priority = " + ad.priorityBanner);
                }
                else
                {
                    ad.LoadBannerAgain();
                    Debug.Log("AdSdk ad = " + ad.ToString() + ", IsBannerLoaded = " + ad.IsBannerLoaded() + ", LoadBannerAgain!");
                }
            }
            if (banner != null)
            {
                Debug.Log("AdSdk Refresh banner!");
                string oldName = currentBanner != null ? currentBanner.ToString() : string.Empty;
                // Adapters are compared by ToString name. A different network hides the current
                // banner first, while the same network just gets ShowBanner again.
                if (banner.ToString() != oldName)
                {
                    Debug.Log("AdSdk Hide Current banner!");
                    DoHideBanner();
                }
                currentBanner = banner;
                currentBanner.ShowBanner();
            }
        }
    }

    public void HideBanner()
    {
        showBanner = false;
        DoHideBanner();
    }

    /// <summary>
    /// Forgetting currentBanner here lets the next DoShowBanner treat any network as a change.
    /// </summary>
    void DoHideBanner()
    {
        if (currentBanner != null)
        {
            currentBanner.HideBanner();
            currentBanner = null;
        }
    }

    public void ShowRate()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    public void ShowSwitchMenuVideo()
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return;
        }
        if (!IsAdConfInited())
        {
            return;
        }
        if (!adConfg.showRewardedVideo)
        {
            return;
        }
        if(GetAdAfterRated() && !Singleton<RateController>.Instance.rated)
            {
            return;
        }

        bool show = false;
        // lastDT is stored as a plain string with DateTime.ToString and read back with
        // Convert.ToDateTime, both in the invariant culture's format, so a change of language or
        // region between the two does not matter.
        string s_lastDT = Singleton<GameSaveData>.Instance.Load("lastDT");     
        if (!string.IsNullOrEmpty(s_lastDT))
        {
            lastDT = Convert.ToDateTime(s_lastDT, System.Globalization.CultureInfo.InvariantCulture);
        }

        // The comparison is strictly greater than the interval, while OnResume accepts equal, so
        // exactly menuVideoInterval minutes plays on resume but not here.
        if((System.DateTime.Now - lastDT).TotalMinutes > adConfg.menuVideoInterval)
        {
            show = true;
        }
        if (show && IsVideoReady())
        {
            lastDT = System.DateTime.Now;
            Singleton<GameSaveData>.Instance.Save("lastDT", lastDT.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ShowRewardedVideo();
        }
    }

    public void ShowRewardedVideo(Callback videoFinishCallback = null)
	{
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return;
        }
        if (!IsAdConfInited())
        {
            return;
        }
        if (!adConfg.showRewardedVideo)
        {
            return;
        }

        // Uses the same weighted cumulative pick as ShowInterstitial, with priorityVideo as the
        // weight. Any earlier pending callback is replaced by videoFinishCallback, which may be
        // null.
        if (PopVideoTimes <= adConfg.showVideoTimes)
        {
            int total = 0;
            List<KeyValuePair<int, AdBase>> tmpList = new List<KeyValuePair<int, AdBase>>();
            foreach (AdBase ad in adList)
            {
                if (ad.IsVideoLoaded())
                {
                    total += ad.priorityVideo;
                    tmpList.Add(new KeyValuePair<int, AdBase>(total, ad));
                }
                Debug.Log("AdSdk ad = " + ad.ToString() + ", IsVideoLoaded = " + ad.IsVideoLoaded() + ", priority = " + ad.priorityVideo + ", total = " + total);
            }
            tmpList.Reverse();
            AdBase adToPlay = null;
            int temp = SolviVex.Utils.GetRandomInt(total);
            foreach (KeyValuePair<int, AdBase> kv in tmpList)
            {
                if (kv.Key > temp)
                {
                    adToPlay = kv.Value;
                }
                else
                {
                    break;
                }
            }
            
            if (adToPlay != null)
            {
                Singleton<AdSdk>.Instance.UmengOnEvent("ShowRewardedVideo", adToPlay.ToString());
                if (mute)
                {
                    adToPlay.SetMute();
                }
                rewardedVideoFinishCallback = videoFinishCallback;
                adToPlay.ShowRewardedVideo();
                PopVideoTimes++;
                Messenger.Broadcast<AdBase, AdBase.AdEvent>(MESSAGE_ADSDK_EVENT, adToPlay, AdBase.AdEvent.rewardvideo_opened);
            }
        }
    }

    /// <summary>
    /// moveTaskToBack(true) puts the activity behind others without finishing it. activity is set
    /// only by InitWidgets on Android, so elsewhere this does nothing.
    /// </summary>
    public void SentToBack()
    {
        if (activity != null)
        {
            activity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// True as soon as any adapter reports a loaded video; priorities play no part here.
    /// </summary>
    public bool IsVideoReady()
    {
        bool isReady = false;
        foreach (AdBase ad in adList)
        {
            if (ad.IsVideoLoaded())
            {
                isReady = true;
                break;
            }
        }
        return isReady;
    }

    /// <summary>
    /// Repeats the gates and the count limit of ShowRewardedVideo without showing anything. UI can
    /// use it to decide whether a video offer can be honoured.
    /// </summary>
    public bool canWatchVideo()
    {
        if (Singleton<WatchDog>.Instance.isDog)
        {
            Debug.Log("WatchDog is bad state: " + Singleton<WatchDog>.Instance.isDog);
            return false;
        }
        if (!IsAdConfInited())
        {
            return false;
        }
        if (!adConfg.showRewardedVideo)
        {
            return false;
        }
        if (PopVideoTimes <= adConfg.showVideoTimes)
        {
            if (IsVideoReady())
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Like the other analytics calls below, this is forwarded only on Android after InitWidgets
	/// has created the agent class, and is silently dropped elsewhere.
	/// </summary>
	public void UmengStartLevel(string umengid)
	{
		if (Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform == RuntimePlatform.Android
			&& umengClass != null)
		{
            Debug.Log("UmengStartLevel umengid: " + umengid);
			umengClass.CallStatic("startLevel", umengid);
        }
	}

	public void UmengFinishLevel(string umengid)
	{
		if (Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform == RuntimePlatform.Android
			&& umengClass != null)
		{
			umengClass.CallStatic("finishLevel", umengid);
		}
	}

	public void UmengFailLevel(string umengid)
	{
		if (Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform == RuntimePlatform.Android
			&& umengClass != null)
		{
			umengClass.CallStatic("failLevel", umengid);
		}
	}

	public void UmengOnEvent(string key, string value)
	{
       
		Debug.Log(string.Format("============umeng onevent: {0}:{1}=============", key, value));
        if (Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform == RuntimePlatform.Android
			&& umengClass != null)
		{
			umengClass.CallStatic("onEvent", activity, key, value);
		}
	}
    public void UmengOnEvent(string key)
	{
        Debug.Log(string.Format("============umeng onevent: {0}=============", key));
        if (Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform == RuntimePlatform.Android
			&& umengClass != null)
		{
			umengClass.CallStatic("onEvent", activity, key);
		}
	}

    /// <summary>
    /// Parses the named online parameter with AdConfig.ParserParams. Before the config is loaded,
    /// GetOnlineParam gives an empty string, and without a config the result is an empty list.
    /// </summary>
    public List<KeyValuePair<string, string>> GetRemoteConfig(string key)
    {
        List<KeyValuePair<string, string>> opts = new List<KeyValuePair<string, string>>();
        if (adConfg != null)
        {
            string value = GetOnlineParam(key);
            opts = adConfg.ParserParams(value);           
        }
        return opts;
    }

    public string GetFbShareUrl()
    {
        string url = "http://www.share-page.example/videos/1/";
        if (adConfg != null)
        {
            // The loop does not stop at a match, so if several "url" entries exist the last one
            // wins.
            List<KeyValuePair<string, string>> opts = adConfg.GetFBShareOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "url")
                {
                    url = opt.Value;
                }
            }
        }
        return url;
    }

    //return the value hours
    public List<int> GetNotificationContent()
    {
        // Default reminder delays in hours are 24, 72 and 120.
        List<int> ints = new List<int>();
        ints.Add(24);
        ints.Add(72);
        ints.Add(120);
        bool f = false;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetNotification();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                // Options are read in order, so "exe" must come before "timespan" to enable it.
                // With "exe"=1 then "timespan"="12,48", the list becomes 12 and 48. A later "exe"
                // other than 1 stops further timespans but does not restore the defaults.
                if (opt.Key == "exe")
                {
                    f = (opt.Value == "1");
                }
                if(f)
                {
                    if(opt.Key == "timespan")
                    {
                        ints.Clear();
                        string[] ss = opt.Value.Split(',');
                        for (int i = 0; i < ss.Length; i++)
                        {
                            ints.Add(int.Parse(ss[i]));
                        }
                    }
                }
            }
        }
        return ints;
    }

    /// <summary>
    /// Returns the first "rate_pop" option as a number, or 0 when it is absent, unparsable or the
    /// config is missing.
    /// </summary>
    public int GetRatePopTimes()
    {
        int times = 0;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetAppOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "rate_pop")
                {
                    times = SolviVex.Utils.ParserInt(opt.Value, 0);
                    break;
                }
            }
        }
        return times;
    }

    public bool IsForceRedirect()
    {
        bool force = false;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetAppOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "force_redirect")
                {
                    force = (SolviVex.Utils.ParserInt(opt.Value, 0) == 1);
                    break;
                }
            }
        }
        return force;
    }

    public string GetRedirectUrl()
    {
        string url = string.Empty;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetAppOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "redirect_url")
                {
                    url = opt.Value;
                    break;
                }
            }
        }
        return url;
    }

    public bool GetVideoSwitch()
    {
        return switchMenu == 1;
    }

    public bool GetAdAfterRated()
    {
        return adAfterRate == 1;
    }

    public string GetContactEmail()
    {
        return email;
    }

    /// <summary>
    /// Defaults to true with no config or no "exe" entry; otherwise true exactly when the first
    /// "exe" value is "1".
    /// </summary>
    public bool IsFilterIp()
    {
        bool r = true;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetIpFilterOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "exe")
                {
                    r = (opt.Value == "1");
                    break;
                }
            }
        }
        return r;
    }

    public string GetCheckUrl()
    {
        string url = string.Empty;
        if (adConfg != null)
        {
            List<KeyValuePair<string, string>> opts = adConfg.GetIpFilterOpts();
            foreach (KeyValuePair<string, string> opt in opts)
            {
                if (opt.Key == "check")
                {
                    url = opt.Value;
                    break;
                }
            }
        }
        return url;
    }

    public bool IsShowSelfAd()
    {
        bool ret = false;
        if (!Singleton<WatchDog>.Instance.isDog && IsAdConfInited())
        {
            ret = Singleton<SelfAd>.Instance.IsShowAd() && Singleton<AdSdk>.Instance.IsShowProvider("own");
        }
        return ret;
    }

    public bool IsShowRewardBoard()
    {
        if (Singleton<WatchDog>.Instance.isDog
            || !Singleton<SelfAd>.Instance.inited
            || !Singleton<AdSdk>.Instance.IsShowProvider("own"))
        {
            return false;
        }
        return Singleton<AdRewardBoard>.Instance.inited;


    }

    public void SetMute()
    {
        mute = true;
    }

}
