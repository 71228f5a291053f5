/*
 * Subscribes to ad SDK events, then walks through startup in a coroutine. The coroutine touches
 * several singletons one frame apart, starts time sync, fetches the ad controller, waits 1.5
 * seconds and loads scene index 1. Each ad event is forwarded to AdSdk.UmengOnEvent. The event
 * name is chosen from the event kind, and the ad's string form is sent as the value.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class LoginScene : MonoBehaviour
{
    void Awake()
    {
        // Registered in Awake, which runs before Start, so ad events raised while the singletons
        // below are being set up are already caught.
        Messenger.AddListener<AdBase, AdBase.AdEvent>(AdSdk.MESSAGE_ADSDK_EVENT, OnAdSdkEventFire);
    }

    IEnumerator Start()
    {
        Singleton<WatchDog>.Instance.CheckDog();

        // Yielding a plain object makes Unity resume the coroutine on the next frame, so each of
        // these singleton accesses lands on its own frame.
        yield return Singleton<SolvableData>.Instance;
        yield return Singleton<SoundManager>.Instance;
        yield return Singleton<DataBackdrop>.Instance;
        // Time sync is only started here; the coroutine does not wait for it and moves on after
        // one more frame.
        Singleton<NtpClient>.Instance.StartSyncTime();
        yield return null;

        // Fetched only after the data, sound and backdrop singletons and time sync have had their
        // frames, and 1.5 seconds before the scene changes.
        var devAdCtrl = Singleton<DevAdController>.Instance;
        yield return new WaitForSeconds(1.5f);
        // Loads the scene at build index 1, replacing this one.
        Application.LoadLevel(1);
    }

    void OnAdSdkEventFire(AdBase ad, AdBase.AdEvent e)
    {
        // The ad's ToString result becomes the event value, so each report says which ad object
        // raised it.
        string typeName = ad.ToString();
        // Each listed AdEvent maps to one event name; any value not listed falls through and is
        // not reported.
        switch (e)
        {
            case AdBase.AdEvent.banner_loaded:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_banner_loaded", typeName);
                break;

            case AdBase.AdEvent.banner_failed:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_banner_fail", typeName);
                break;
            case AdBase.AdEvent.banner_request:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_banner_request", typeName);
                break;

            case AdBase.AdEvent.interstitial_opened:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_interstitial_open", typeName);
                break;
            case AdBase.AdEvent.interstitial_failed:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_interstitial_fail", typeName);
                break;
            case AdBase.AdEvent.interstitial_loaded:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_interstitial_loaded", typeName);
                break;

            case AdBase.AdEvent.rewardvideo_loaded:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_rewardvideo_loaded", typeName);
                break;
            case AdBase.AdEvent.rewardvideo_opened:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_rewardvideo_open", typeName);
                break;
            case AdBase.AdEvent.rewardvideo_failed:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_rewardvideo_fail", typeName);
                break;
            case AdBase.AdEvent.rewardvideo_finished:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_rewardvideo_finish", typeName);
                break;

            case AdBase.AdEvent.interstitial_request:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_interstitial_request", typeName);
                break;
            case AdBase.AdEvent.rewardvideo_request:
                Singleton<AdSdk>.Instance.UmengOnEvent("ad_rewardvideo_request", typeName);
                break;
        }
    }
}
