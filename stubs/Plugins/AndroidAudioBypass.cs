// Stand-in for the AndroidAudioBypass plug-in (plays sounds from StreamingAssets past Unity's audio on Android): it records what it plays.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AndroidAudioBypass {
	public class BypassAudioManager : MonoBehaviour {
	}

	public class BypassAudioSource : MonoBehaviour {
		/// <summary>Every sound played, by its path under StreamingAssets, in order.</summary>
		public static readonly List<string> played = new List<string>();

		public string path;
		public BypassAudioManager manager;
		bool loaded;

		public static BypassAudioSource Create(string path, BypassAudioManager manager) {
			BypassAudioSource source = new GameObject("BypassAudioSource " + path).AddComponent<BypassAudioSource>();
			source.path = path;
			source.manager = manager;
			source.loaded = File.Exists(Path.Combine(Application.dataPath, "StreamingAssets", path));
			if (!source.loaded) Debug.LogError("BypassAudioSource: no sound file " + path);
			return source;
		}

		public void Play() {
			if (loaded) played.Add(path);
		}
	}
}
