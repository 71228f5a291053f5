/*
 * Picks a random tip icon name and passes clicks to AdSdk's self-ad, while UpdateData only logs.
 */
using UnityEngine;

public class DevAdController : Singleton<DevAdController> {
	public bool showIcon { get; private set; }
	private int iconCount = 21;

	void Awake() {
		showIcon = false;
		UpdateData();
	}

	public void UpdateData() {
		Debug.Log("DevAdController UpdateData");
	}

	public string GetIconName() {
		int randId = SolviVex.Utils.GetRandomInt(iconCount)+1;
		// D2 pads to two digits, so 7 gives Tip-Button-07.
		return string.Format("Tip-Button-{0:D2}", randId);
	}

	public void DevAdClick() {
		Singleton<AdSdk>.Instance.ShowSelfAd(null);
	}
}
