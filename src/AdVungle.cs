/*
 * Wraps the Vungle SDK as an AdBase provider with one interstitial and one rewarded-video
 * placement. OnInit registers both placement IDs, hooks SDK events, and loads both ads once Vungle
 * reports initialization. The show methods play an ad only when Vungle says it is available, and a
 * fully watched video is forwarded as a reward event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using SimpleJSON;

public class AdVungle : AdBase {

  public AdVungle() {}

  public override string ToString() {
    return "vg5";
  }

  protected override void OnInit() {
    var placementIDs = new List<string>();
    placementIDs.Add(idInterstitail);
    placementIDs.Add(idVideo);
    // The playable-event handler captures this start time and logs seconds since init for either
    // placement, so later reloads are also measured from init.
    var dt = DateTime.Now;
    Vungle.setLogEnable(true);
    Vungle.init (appKey, placementIDs.ToArray());
    Vungle.onAdFinishedEvent += (placementID, args) => {
      // Only completed views of the video placement grant a reward, and interstitial completions
      // are ignored.
      if (args.IsCompletedView == true && this.idVideo == placementID) {
        this.DebugLog("vungle video finish = true, placementID: " + placementID);
        this.SafeCallback(AdEvent.rewardvideo_finished);
      }
    };
    Vungle.adPlayableEvent += (string placementID, bool adPlayable) => {
      var now = DateTime.Now;
      var dd = now - dt;
      if(placementID == this.idInterstitail) {
        this.DebugLog("request interstitial sec: " + dd.TotalSeconds);
      } else {
        this.DebugLog("request video sec: " + dd.TotalSeconds);
      }
      this.DebugLog ("vungle ad state changed! placementID " + placementID + ". Now: " + adPlayable);
    };
    Vungle.onInitializeEvent += () => {
      this.DebugLog ("vungle onInitializeEvent");
      this.RequestInterstitial ();
      this.RequestVideo ();
    };
    base.OnInit ();
  }

  protected override void RequestInterstitial ()
  {
    Vungle.loadAd (this.idInterstitail);
  }

  protected override void RequestVideo ()
  {
    Vungle.loadAd (this.idVideo);
  }

  public override void ShowRewardedVideo() {
    // Returns silently when nothing is ready and does not start a load.
    if (!IsVideoLoaded()) {
      return;
    }
    Vungle.playAd (this.idVideo);
  }

  public override void ShowInterstitial() {
    if (!IsInterstitalLoaded()) {
      return;
    }
    Vungle.playAd (this.idInterstitail);
  }

  public override void SetMute() {
    Vungle.setSoundEnabled(false);
  }

  public override bool IsInterstitalLoaded ()
  {
    return Vungle.isAdvertAvailable (this.idInterstitail);
  }

  public override bool IsVideoLoaded ()
  {
    return Vungle.isAdvertAvailable (this.idVideo);
  }
}
