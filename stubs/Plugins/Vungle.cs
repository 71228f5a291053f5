// Stand-in for the Vungle ad SDK: initialises on the next frame, a loaded placement is available, playing it ends it at once.
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

public static class Vungle {
	/// <summary>What a played ad reports as IsCompletedView; a test sets false for a skipped ad.</summary>
	public static bool completeView = true;
	public static bool logEnable, soundEnabled = true, initialized;
	static readonly HashSet<string> available = new HashSet<string>();

	public static event Action onInitializeEvent;
	public static event Action<string, bool> adPlayableEvent;
	public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

	public static void setLogEnable(bool enable) {
		logEnable = enable;
	}

	public static void setSoundEnabled(bool enable) {
		soundEnabled = enable;
	}

	/// <summary>Reports onInitializeEvent on the next frame, as the SDK answers after init returns.</summary>
	public static void init(string appId, string[] placements) {
		GameObject go = new GameObject("VungleManager");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<VungleManager>();
	}

	internal static void Reset() {
		completeView = soundEnabled = true;
		logEnable = initialized = false;
		available.Clear();
		onInitializeEvent = null;
		adPlayableEvent = null;
		onAdFinishedEvent = null;
	}

	internal static void Initialized() {
		initialized = true;
		if (onInitializeEvent != null) onInitializeEvent();
	}

	public static void loadAd(string placementID) {
		available.Add(placementID);
		if (adPlayableEvent != null) adPlayableEvent(placementID, true);
	}

	public static bool isAdvertAvailable(string placementID) {
		return available.Contains(placementID);
	}

	public static void playAd(string placementID) {
		if (!available.Remove(placementID)) return;
		if (adPlayableEvent != null) adPlayableEvent(placementID, false);
		if (onAdFinishedEvent != null) onAdFinishedEvent(placementID, new AdFinishedEventArgs { IsCompletedView = completeView });
	}
}

public class VungleManager : MonoBehaviour {
	void Update() {
		Destroy(gameObject);
		Vungle.Initialized();
	}
}

namespace AssemblyCSharp {
	public class AdFinishedEventArgs : EventArgs {
		public bool IsCompletedView;
	}
}
