/*
 * Adapts the shared SelfAd singleton to the AdBase interface. Init reads the conf, icon and
 * picture urls from the config's own options and hands them to SelfAd. Interstitials are taken
 * from SelfAd and shown in a SelfAdInterstitial found under the canvas object, or created there.
 * Banners are never reported as loaded. Opening and closing are reported through eventCallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelfAdWrapper : AdBase
{
    SelfAd selfAd;

    GameObject canvasGo;
    SelfAdInterstitial uiInterstitial;

    public override string ToString()
    {
        return "own2";
    }
 
    public SelfAdWrapper()
    {
    }

    public override void Init(GameObject go, AdConfig conf, bool gdprState, Callback<AdBase, AdEvent> callback)
    {
        string confUrl = string.Empty;
        string iconUrl = string.Empty;
        string picUrl = string.Empty;
        if(conf != null)
        {
            // base.Init runs only when a config exists; with a null config the urls stay empty,
            // but SelfAd is still initialised.
            base.Init(go, conf, gdprState, callback);
            List<KeyValuePair<string, string>> ownOpts = conf.GetOwnOpts();

            foreach(var opt in ownOpts)
            {
                // A repeated key overwrites the earlier value, and unknown keys are ignored.
                if(opt.Key == "conf")
                {
                    confUrl = opt.Value;
                }
                else if(opt.Key == "icon_url")
                {
                    iconUrl = opt.Value;
                }
                else if(opt.Key == "pic_url")
                {
                    picUrl = opt.Value;
                }
            }
        }

        canvasGo = go;
        // Passing true also finds the window while it is inactive.
        uiInterstitial = canvasGo.GetComponentInChildren<SelfAdInterstitial>(true);

        Debug.Log("AdSdk selfad wrapper Init confUrl: " + confUrl);
        Debug.Log("AdSdk selfad wrapper Init iconUrl: " + iconUrl);
        Debug.Log("AdSdk selfad wrapper Init picUrl: " + picUrl);

        // Every wrapper passes its urls to the same SelfAd instance.
        selfAd = Singleton<SelfAd>.Instance;
        selfAd.Init(confUrl, iconUrl, picUrl);
    }

    public override void ChangeParent(GameObject go)
    {
        base.ChangeParent(go);

        // Looks the window up again under the new parent. If none exists there, it becomes null
        // and ShowInterstitial creates one.
        canvasGo = go;
        uiInterstitial = canvasGo.GetComponentInChildren<SelfAdInterstitial>(true);
    }

    public override void ShowBanner()
    {
        Debug.Log("SelfAdWrapper ShowBanner");
    }

    public override void HideBanner()
    {
        Debug.Log("SelfAdWrapper ShowBanner");

    }

    public override void ShowInterstitial()
    {
        Debug.Log("SelfAdWrapper ShowInterstitial");

        // A null result is logged and ignored by the overload below.
        var ad = selfAd.GetAvaiableAd("interstitial", loop:true);

        ShowInterstitial(ad);
    }

    public void ShowInterstitial(SelfAdUnit adUnit)
    {
        if(uiInterstitial == null)
        {
            Debug.Log("uiInterstitial == null create one!");
            uiInterstitial = SelfAdInterstitial.Create<SelfAdInterstitial>(canvasGo.transform, "UIAdsWindow");
        }
            

        if(adUnit != null)
        {
            uiInterstitial.SetAd(adUnit);
            // The closed event is sent from the window's close callback. The opened event is sent
            // right after the show call.
            uiInterstitial.ShowAdInterstitial(delegate { if(eventCallback != null) eventCallback(this, AdEvent.interstitial_closed); });
            if(eventCallback != null)
                eventCallback(this, AdEvent.interstitial_opened);
        }
        else
        {
            Debug.Log("adUnit == null!!!!");
        }
    }


    public override bool IsBannerLoaded()
    {
        return false;
    }

    public override bool IsInterstitalLoaded()
    {
        // Interstitial readiness is whatever SelfAd.IsShowAd reports.
        return selfAd.IsShowAd();
    }
}
