using UnityEngine;

/// <summary>
/// Whether the player has rated the game, kept across sessions. AdSdk holds ads back until then
/// when the config's "ad_after_rate" is 1.
/// </summary>
public class RateController : Singleton<RateController>
{
    public bool rated
    {
        get { return Singleton<GameSetting>.Instance.rateNotice == 0; }
    }
}
