using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the config's IP check server, when the config's IP filter is on, whether ads may show.
/// A filtered answer sets isDog, after which AdSdk shows no ad of any kind.
/// </summary>
public class WatchDog : Singleton<WatchDog>
{
    public bool isDog = false;

    public void CheckDog()
    {
        StartCoroutine(DoCheckDog());
    }

    IEnumerator DoCheckDog()
    {
        // The config is loaded only where AdSdk loads it (Android); until then nothing is asked.
        while (!Singleton<AdSdk>.Instance.IsAdConfInited())
        {
            yield return new WaitForSeconds(1f);
        }
        string url = AdConfig.Resolve(Singleton<AdSdk>.Instance.GetCheckUrl());
        if (!Singleton<AdSdk>.Instance.IsFilterIp() || string.IsNullOrEmpty(url))
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        // The check server answers "1" for a filtered address; no answer leaves ads on.
        if (string.IsNullOrEmpty(www.error))
        {
            isDog = www.text.Trim() == "1";
        }
        Debug.Log("WatchDog check " + url + ": error = " + www.error + ", isDog = " + isDog);
    }
}
