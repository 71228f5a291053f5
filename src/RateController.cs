using UnityEngine;

/// <summary>
/// Whether the player has rated the game, kept across sessions. AdSdk holds ads back until then
/// when the config's "ad_after_rate" is 1.
/// </summary>
public class RateController : Singleton<RateController>
{
    public bool rated
    {
        get { return PlayerPrefs.GetInt("rated", 0) == 1; }
        set { PlayerPrefs.SetInt("rated", value ? 1 : 0); PlayerPrefs.Save(); }
    }
}
