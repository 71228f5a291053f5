/// <summary>
/// Counts interstitial requests once ads are configured, passing each new count to the SDK.
/// </summary>
public class InterstitalController : Singleton<InterstitalController> {

    public int times;

    public void ShowInterstitial() {
        if (Singleton<AdSdk>.Instance.IsAdConfInited()) {
            times = times + 1;
            Singleton<AdSdk>.Instance.ShowSmartInterstitial(times);
        }
    }
}
