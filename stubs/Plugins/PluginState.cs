// For the start and the tests only (no plug-in has it): forgets what the plug-in stand-ins hold, as a new run of the app would.
public static class PluginState {
	/// <summary>Call beside UnityEngine.Player.Start when one process runs the game more than once.</summary>
	public static void Reset() {
		Vungle.Reset();
		Localization.Reset();
		NotificationUtil.instance = null;
		AndroidAudioBypass.BypassAudioSource.played.Clear();
	}
}
