// Stands in for the Unity engine's extra namespaces: UnityEngine.Advertisements (Unity Ads, an ad service that
// initialises, has an ad ready once initialised, and ends a shown ad at once), UnityEngine.SceneManagement
// and UnityEngine.UI (imported by the game, nothing of it called).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public class MetaData
	{
		public readonly string category;
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public MetaData(string category) { this.category = category; }

		public void Set(string key, object value) { values[key] = value; }
	}

	public static class Advertisement
	{
		/// <summary>What a shown ad reports; a test may set Skipped or Failed.</summary>
		public static ShowResult result = ShowResult.Finished;
		/// <summary>The placements shown, in order, and the metadata set.</summary>
		public static readonly List<string> shown = new List<string>();
		public static readonly List<MetaData> metaData = new List<MetaData>();

		public static bool isSupported { get { return Application.isMobilePlatform; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static void SetMetaData(MetaData metaData) { Advertisement.metaData.Add(metaData); }

		public static bool IsReady(string placementId = null) { return isInitialized; }

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (IsReady(placementId)) shown.Add(placementId);
			if (options != null && options.resultCallback != null) options.resultCallback(IsReady(placementId) ? result : ShowResult.Failed);
		}

		internal static void Reset()
		{
			result = ShowResult.Finished;
			shown.Clear();
			metaData.Clear();
			isInitialized = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { Player.pendingScene = sceneBuildIndex; }
	}
}

namespace UnityEngine.UI
{
	internal static class Imported { }
}
