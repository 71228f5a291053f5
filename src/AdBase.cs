/*
 * Base for the ad networks. Init stores the consent answer and the callback, reads this network's
 * options from the config under its ToString name, then calls OnInit. Every default member reports
 * nothing loaded and only logs, so a network serves ads only where a subclass overrides these
 * members and reports through SafeCallback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ad network. Init reads the network's options from the config under its ToString name
/// ("app_key", "interstitial", "video", "p_interstitial", "p_video", "p_banner"); the network
/// reports what happens through eventCallback.
/// </summary>
public abstract class AdBase
{
    public enum AdEvent
    {
        banner_request, banner_loaded, banner_failed,
        interstitial_request, interstitial_loaded, interstitial_failed, interstitial_opened, interstitial_closed,
        rewardvideo_request, rewardvideo_loaded, rewardvideo_failed, rewardvideo_opened, rewardvideo_finished, rewardvideo_closed
    }

    /// <summary>
    /// These stay 0 unless the config sets them. ParserInt gets the current value as its fallback.
    /// </summary>
    public int priorityInterstitial;
    public int priorityVideo;
    public int priorityBanner;

    protected string appKey = string.Empty;
    protected string idInterstitail = string.Empty;
    protected string idVideo = string.Empty;
    protected bool gdprAgreeState;
    /// <summary>
    /// Null until Init; SafeCallback skips the call while it is null.
    /// </summary>
    protected Callback<AdBase, AdEvent> eventCallback;

    public virtual void Init(GameObject go, AdConfig conf, bool gdprState, Callback<AdBase, AdEvent> callback)
    {
        gdprAgreeState = gdprState;
        eventCallback = callback;
        // For "app_key=k;p_video=2", appKey becomes "k" and priorityVideo becomes 2. Unknown keys
        // are ignored, and for a repeated key the last one wins.
        foreach (KeyValuePair<string, string> opt in conf.ParserParams(conf.GetValue(ToString())))
        {
            switch (opt.Key)
            {
                case "app_key": appKey = opt.Value; break;
                case "interstitial": idInterstitail = opt.Value; break;
                case "video": idVideo = opt.Value; break;
                case "p_interstitial": priorityInterstitial = SolviVex.Utils.ParserInt(opt.Value, priorityInterstitial); break;
                case "p_video": priorityVideo = SolviVex.Utils.ParserInt(opt.Value, priorityVideo); break;
                case "p_banner": priorityBanner = SolviVex.Utils.ParserInt(opt.Value, priorityBanner); break;
            }
        }
        // Runs after every option is read, so overrides see the parsed ids and keys.
        OnInit();
    }

    protected virtual void OnInit()
    {
        DebugLog("init appKey = " + appKey + ", interstitial = " + idInterstitail + ", video = " + idVideo);
    }

    protected virtual void RequestInterstitial()
    {
        DebugLog("request interstitial " + idInterstitail);
    }

    protected virtual void RequestVideo()
    {
        DebugLog("request video " + idVideo);
    }

    /// <summary>
    /// Can be called before Init without failing.
    /// </summary>
    protected void SafeCallback(AdEvent adEvent)
    {
        if (eventCallback != null)
        {
            eventCallback(this, adEvent);
        }
    }

    protected void DebugLog(string message)
    {
        // Prefixes the network name, such as "AdSdk admob: init ...".
        Debug.Log("AdSdk " + ToString() + ": " + message);
    }

    public virtual void ChangeParent(GameObject go)
    {
    }

    /// <summary>
    /// By default nothing is ever loaded, and each show only writes a log line.
    /// </summary>
    public virtual bool IsInterstitalLoaded() { return false; }
    public virtual bool IsVideoLoaded() { return false; }
    public virtual bool IsBannerLoaded() { return false; }
    public virtual void ShowInterstitial() { DebugLog("no interstitial"); }
    public virtual void ShowRewardedVideo() { DebugLog("no video"); }
    public virtual void ShowBanner() { DebugLog("no banner"); }
    public virtual void HideBanner() { }
    public virtual void LoadBannerAgain() { }
    public virtual void SetMute() { }
}
