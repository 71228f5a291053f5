using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The publisher's promoted apps, loaded from the promoted-apps server: a JSON array of apps,
/// their pictures under picUrl and their icons under iconUrl. Apps already installed are never
/// offered. Higher priority apps come first in turn.
/// </summary>
public class SelfAd : Singleton<SelfAd>
{
    [System.Serializable]
    public class JsonSelfAdJsonApp
    {
        public string id;
        public string url;
        public int priority;
        public string title;
        public string desc;
        public int reward;
        public string icon;
        public List<string> portrait_pic = new List<string>();
    }

    public bool inited = false;

    private List<JsonSelfAdJsonApp> confs = new List<JsonSelfAdJsonApp>();
    private List<SelfAdUnitData> units = new List<SelfAdUnitData>();
    private string iconUrl = string.Empty;
    private int next = 0;

    public void Init(string confUrl, string iconUrl, string picUrl)
    {
        this.iconUrl = AdConfig.Resolve(iconUrl);
        StartCoroutine(Load(AdConfig.Resolve(confUrl), AdConfig.Resolve(picUrl)));
    }

    IEnumerator Load(string confUrl, string picUrl)
    {
        WWW www = new WWW(confUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("SelfAd load error: " + www.error);
            yield break;
        }
        List<string> packages = SolviVex.Utils.GetAllPackages();
        confs = JsonConvert.DeserializeObject<List<JsonSelfAdJsonApp>>(www.text).OrderByDescending(c => c.priority).ToList();
        units.Clear();
        foreach (JsonSelfAdJsonApp conf in confs)
        {
            SelfAdUnitData unit = new SelfAdUnitData(picUrl, conf);
            unit.packageInstalled = packages.Contains(conf.id);
            units.Add(unit);
        }
        inited = true;
    }

    /// <summary>The apps the reward board lists: those not installed.</summary>
    public List<SelfAdUnitData> GetApps()
    {
        return units.FindAll(u => !u.packageInstalled);
    }

    public string GetIconUrl(SelfAdUnitData unit)
    {
        return iconUrl + confs[units.IndexOf(unit)].icon;
    }

    /// <summary>True once an app not installed has a picture loaded.</summary>
    public bool IsShowAd()
    {
        return inited && units.Exists(u => u.IsLoaded());
    }

    /// <summary>
    /// The next app with a loaded picture, in turn after the one given last time; its store URL
    /// carries "from" in the referrer. With loop the turn comes round to the first app again,
    /// without it the turn ends at the last.
    /// </summary>
    public SelfAdUnit GetAvaiableAd(string from, bool loop)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (next >= units.Count)
            {
                if (!loop)
                {
                    return null;
                }
                next = 0;
            }
            SelfAdUnitData unit = units[next++];
            SelfAdUnit ad = unit.IsLoaded() ? unit.GetAdAsset(from) : null;
            if (ad != null)
            {
                return ad;
            }
        }
        return null;
    }

    /// <summary>
    /// The app of the icon; when it has nothing to show (or no icon is given) and loop is set, the
    /// next app in turn.
    /// </summary>
    public SelfAdUnit GetAvaiableAd(SelfAdIconData iconData, bool loop)
    {
        int i = iconData == null ? -1 : confs.FindIndex(c => c.icon == iconData.icon);
        SelfAdUnit ad = i >= 0 && i < units.Count && units[i].IsLoaded() ? units[i].GetAdAsset("icon") : null;
        return ad == null && loop ? GetAvaiableAd("icon", true) : ad;
    }

    /// <summary>
    /// The icon of a random app that has something to show, other than the icon named "except";
    /// with loop that one too when no other is left.
    /// </summary>
    public SelfAdIconData GetRandomIcon(string except, bool loop)
    {
        List<int> picks = new List<int>();
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i].IsLoaded() && !string.IsNullOrEmpty(confs[i].icon))
            {
                picks.Add(i);
            }
        }
        if (!loop || picks.Exists(i => confs[i].icon != except))
        {
            picks.RemoveAll(i => confs[i].icon == except);
        }
        if (picks.Count == 0)
        {
            return null;
        }
        int pick = picks[SolviVex.Utils.GetRandomInt(picks.Count)];
        SelfAdIconData data = new SelfAdIconData();
        data.icon = confs[pick].icon;
        data.iconUrl = iconUrl + confs[pick].icon;
        return data;
    }
}
