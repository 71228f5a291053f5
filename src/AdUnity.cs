/*
 * Adapter that drives the Unity Ads library for the AdSdk dispatcher. OnInit sends the GDPR
 * consent as metadata and then initializes the library with the app key. The show methods first
 * check that their placement is ready. A finished rewarded video is reported back as
 * rewardvideo_finished through SafeCallback, while skipped or failed results are only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdUnity : AdBase
{
    private bool mute = false;

    public override string ToString()
    {
        // AdSdk compares adapters by this name when switching banners, so it must differ from
        // every other adapter's name.
        return "u3d2";
    }

    /// <summary>
    /// base.OnInit runs in all three branches, including unsupported and already initialized
    /// platforms.
    /// </summary>
    protected override void OnInit()
    {
        if (!Advertisement.isSupported)
        {
            DebugLog("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            DebugLog("Unity Ads is already initialized.");
        }
        else
        {
            MetaData gdprMetaData = new MetaData("gdpr");
            if (gdprAgreeState)
            {
                gdprMetaData.Set("consent", "true");
            }
            else
            {
                gdprMetaData.Set("consent", "false");
            }
            Advertisement.SetMetaData(gdprMetaData);

            Advertisement.Initialize(appKey, false);
        }
        base.OnInit();
    }
    
    public override void ShowInterstitial()
    {
        if (IsInterstitalLoaded())
        {
            Advertisement.Show(idInterstitail);
        }
    }

    public override void ShowRewardedVideo()
    {
        if (IsVideoLoaded())
        {
            // The volume is saved before muting, and the result callback restores it whatever the
            // outcome. The mute flag affects only rewarded videos here.
            float volume = AudioListener.volume;
            if(mute)
            {
                AudioListener.volume = 0;
            }
            ShowOptions options = new ShowOptions();
            options.resultCallback = delegate(ShowResult result)
            {
                AudioListener.volume = volume;
                HandleShowResult(result);
            };
            Advertisement.Show(idVideo, options);
        }
    }

    public override bool IsInterstitalLoaded()
    {
        return Advertisement.IsReady(idInterstitail);
    }

    public override bool IsVideoLoaded()
    {
        return Advertisement.IsReady(idVideo);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                DebugLog("Unity Video completed. User can get rewarded.");
                SafeCallback(AdEvent.rewardvideo_finished);
                break;
            case ShowResult.Skipped:
                DebugLog("Unity Video Skipped.");
                break;
            case ShowResult.Failed:
                DebugLog("Unity Video Failed.");
                break;
        }
    }


    public override void SetMute()
    {
        mute = true;
    }
}
