using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Remote ad config: a flat JSON object of string options read from AdLocalConfig.configUrl.
/// Grouped options are "key=value" pairs separated by ';' (see ParserParams).
/// </summary>
public class AdConfig
{
    public bool isInit = false;
    public List<string> providers = new List<string>();
    public bool showInterstitial = true;
    public int showInterval = 3;
    public int delay = 0;
    public bool showBanner = true;
    public bool showRewardedVideo = true;
    public int showVideoTimes = 2;
    public int menuVideoInterval = 10;

    private Dictionary<string, string> values = new Dictionary<string, string>();
    private WWW www;

    /// <summary>
    /// Polled until isInit: the first call starts the request, later calls read the answer once it
    /// is done. A failed request is asked again on the next call.
    /// </summary>
    public void Init()
    {
        if (isInit)
        {
            return;
        }
        if (www == null)
        {
            www = new WWW(AdLocalConfig.configUrl);
            return;
        }
        if (!www.isDone)
        {
            return;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("AdConfig load error: " + www.error);
            www = null;
            return;
        }
        values = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.text);
        providers.Clear();
        foreach (string p in GetValue("providers").Split(','))
        {
            if (p.Trim().Length > 0)
            {
                providers.Add(p.Trim());
            }
        }
        showInterstitial = SolviVex.Utils.ParserInt(GetValue("show_interstitial"), 1) == 1;
        showInterval = SolviVex.Utils.ParserInt(GetValue("show_interval"), showInterval);
        delay = SolviVex.Utils.ParserInt(GetValue("delay"), delay);
        showBanner = SolviVex.Utils.ParserInt(GetValue("show_banner"), 1) == 1;
        showRewardedVideo = SolviVex.Utils.ParserInt(GetValue("show_rewarded_video"), 1) == 1;
        showVideoTimes = SolviVex.Utils.ParserInt(GetValue("show_video_times"), showVideoTimes);
        menuVideoInterval = SolviVex.Utils.ParserInt(GetValue("menu_video_interval"), menuVideoInterval);
        isInit = true;
        Debug.Log("AdConfig loaded, providers: " + string.Join(",", providers.ToArray()));
    }

    /// <summary>Empty when the key is missing.</summary>
    public string GetValue(string key)
    {
        string value;
        return values.TryGetValue(key, out value) && value != null ? value : string.Empty;
    }

    /// <summary>
    /// "a=1;b=x=y; c = 2" gives (a,1), (b,x=y), (c,2) in order; a key may repeat. Pieces without
    /// '=' or with an empty key are skipped.
    /// </summary>
    public List<KeyValuePair<string, string>> ParserParams(string value)
    {
        List<KeyValuePair<string, string>> opts = new List<KeyValuePair<string, string>>();
        if (string.IsNullOrEmpty(value))
        {
            return opts;
        }
        foreach (string pair in value.Split(';'))
        {
            int i = pair.IndexOf('=');
            if (i > 0 && pair.Substring(0, i).Trim().Length > 0)
            {
                opts.Add(new KeyValuePair<string, string>(pair.Substring(0, i).Trim(), pair.Substring(i + 1).Trim()));
            }
        }
        return opts;
    }

    public List<KeyValuePair<string, string>> GetAppOpts() { return ParserParams(GetValue("app")); }
    public List<KeyValuePair<string, string>> GetFBShareOpts() { return ParserParams(GetValue("fbshare")); }
    public List<KeyValuePair<string, string>> GetNotification() { return ParserParams(GetValue("notification")); }
    public List<KeyValuePair<string, string>> GetIpFilterOpts() { return ParserParams(GetValue("ipfilter")); }
    public List<KeyValuePair<string, string>> GetOwnOpts() { return ParserParams(GetValue("own")); }

    /// <summary>A URL from the config, relative ones read against the config's own URL.</summary>
    public static string Resolve(string url)
    {
        return string.IsNullOrEmpty(url) ? url : new Uri(new Uri(AdLocalConfig.configUrl), url).AbsoluteUri;
    }
}
