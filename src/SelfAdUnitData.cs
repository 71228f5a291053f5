/*
 * Holds one promoted app's config and its portrait images. It picks one loaded image by weighted
 * random choice and turns it into a SelfAdUnit whose url carries a referrer. The constructor
 * copies the config fields, creates an asset for each portrait_pic entry and starts its fetch.
 * GetAdAsset and IsLoaded then consider only assets whose isLoaded is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelfAdUnitData
{
    public string url;
    public int priority;
    public string id;
    public string title;
    public string desc;
    public int reward;
    public bool packageInstalled;
    public List<SelfAdUnitAsset> assetsPortrait = new List<SelfAdUnitAsset>();
    public List<SelfAdUnitAsset> assetsLandscape = new List<SelfAdUnitAsset>();

    public SelfAdUnitData(string picUrl, SelfAd.JsonSelfAdJsonApp appConf)
    {
        this.url = appConf.url;
        this.priority = appConf.priority;
        this.id = appConf.id;
        this.title = appConf.title;
        this.desc = appConf.desc;
        this.reward = appConf.reward;

        foreach(var idurl in appConf.portrait_pic)
        {
            // Each entry is "name" or "name,weight", and a missing weight counts as 1. The image
            // url is picUrl with the name appended.
            var pair = idurl.Split(',');
            var picAssetName = pair[0];
            var pic_priority = pair.Length > 1 ? int.Parse(pair[1]) : 1;

            var asset = new SelfAdUnitAsset();
            asset.assetName = picAssetName;
            asset.assetUrl = picUrl + picAssetName;
            asset.priority = pic_priority;
            asset.FetchPicture();
            this.assetsPortrait.Add(asset);
        }
    }


    public SelfAdUnit GetAdAsset(string fromAd)
    {
        SelfAdUnit ad = null;

        SelfAdUnitAsset asset = null;

        List<KeyValuePair<int, SelfAdUnitAsset>> sumList = new List<KeyValuePair<int, SelfAdUnitAsset>>();

        // Builds running totals: loaded weights 3, 1 and 2 give keys 3, 4 and 6, with sumWeight 6.
        int sumWeight = 0;
        foreach(var a in assetsPortrait)
        {
            if(a.isLoaded)
            {
                sumWeight += a.priority;
                sumList.Add(new KeyValuePair<int, SelfAdUnitAsset>(sumWeight, a));
            }
        }

        // After reversing, the walk starts at the largest key and keeps taking entries while the
        // key exceeds random, so the last one taken has the smallest key above random. With keys
        // 6, 4, 3 and random 3, the walk takes 6 and 4 and stops at 3, so the weight-1 asset is
        // chosen.
        sumList.Reverse();
        if(sumList.Count > 0)
        {
            // The integer Range excludes sumWeight, so random lies between 0 and sumWeight-1.
            int random = UnityEngine.Random.Range(0, sumWeight);
            foreach(var a in sumList)
            {
                if(a.Key > random)
                {
                    asset = a.Value;
                }
                else
                {
                    break;
                }
            }
        }

        if(asset != null)
        {
            ad = new SelfAdUnit();
            ad.assetName = asset.assetName;
            // The referrer names the bundle id as source and "asset,fromAd" as campaign. It is
            // escaped as a single value so its own '=' and '&' stay inside it. It is joined with
            // '&', so url must already hold a query string.
            string utmString = string.Format("utm_source={0}&utm_campaign={1}", Application.bundleIdentifier, asset.assetName + "," + fromAd);
            string referrer = Uri.EscapeDataString(utmString);
            ad.url = url + "&referrer=" + referrer;
            ad.textureUrl = asset.assetUrl;
        }

        return ad;
    }

    public bool IsLoaded()
    {
        bool isLoaded = false;
        // An installed package makes the ad count as not loaded, whatever its images.
        if(!packageInstalled)
        {
            foreach(var a in assetsPortrait)
            {
                if(a.isLoaded)
                {
                    isLoaded = true;
                    break;
                }
            }
        }

        return isLoaded;
    }


}
