using System.Collections;
using UnityEngine;

/// <summary>
/// One picture of a promoted app with its weight. It can be shown once FetchPicture has
/// downloaded it.
/// </summary>
public class SelfAdUnitAsset
{
    public string assetName;
    public string assetUrl;
    public int priority;
    public bool isLoaded = false;

    public void FetchPicture()
    {
        Singleton<SelfAd>.Instance.StartCoroutine(DoFetch());
    }

    IEnumerator DoFetch()
    {
        WWW www = new WWW(assetUrl);
        yield return www;
        isLoaded = string.IsNullOrEmpty(www.error);
        if (!isLoaded)
        {
            Debug.Log("SelfAdUnitAsset " + assetUrl + " error: " + www.error);
        }
    }
}
