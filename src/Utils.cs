/*
 * Helpers for parsing, random numbers, time, localization, analytics events, texture download and
 * the list of installed packages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolviVex
{
	/// <summary>
	/// Small helpers shared by the game and the ad code.
	/// </summary>
	public static class Utils
	{
		public static int ParserInt(string value, int defaultValue)
		{
			int result;
			// Null, empty, non-numeric or out-of-range text such as "3000000000" gives
			// defaultValue.
			return int.TryParse(value, out result) ? result : defaultValue;
		}

		/// <summary>0 .. max-1.</summary>
		public static int GetRandomInt(int max)
		{
			// The int overload of Random.Range excludes max, so a max of 1 always gives 0.
			return UnityEngine.Random.Range(0, max);
		}

		public static int GetUnixTime()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>"mm:ss", or "hh:mm:ss" past an hour, as Stats shows the clock.</summary>
		public static string FormatTime(int seconds)
		{
			int hours = seconds / 3600;
			// For example, 3725 gives hours 1, minutes 2 and secs 5, so "01:02:05"; 125 gives
			// "02:05".
			int minutes = seconds % 3600 / 60;
			int secs = seconds % 60;
			if (hours == 0)
			{
				return string.Format("{0:D2}:{1:D2}", minutes, secs);
			}
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, secs);
		}

		public static string GetLocalizationValue(string key)
		{
			return Localization.Get(key);
		}

		public static void UmengOnEvnet(string key, string value)
		{
			Singleton<AdSdk>.Instance.UmengOnEvent(key, value);
		}

		public static IEnumerator SetTexture(UITexture texture, string url)
		{
			WWW www = new WWW(url);
			yield return www;
			// The texture may have been destroyed while the download was running; Unity's null
			// check covers that case, and a failed download leaves the old texture in place.
			if (string.IsNullOrEmpty(www.error) && texture != null)
			{
				texture.mainTexture = www.texture;
			}
		}

		/// <summary>Package names of the apps installed on the device; empty off Android.</summary>
		public static List<string> GetAllPackages()
		{
			List<string> packages = new List<string>();
			if (Application.platform != RuntimePlatform.Android)
			{
				return packages;
			}
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			// Asks the current activity's PackageManager for installed packages with flags 0, then
			// reads packageName from each entry.
			AndroidJavaObject list = activity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getInstalledPackages", 0);
			int count = list.Call<int>("size");
			for (int i = 0; i < count; i++)
			{
				packages.Add(list.Call<AndroidJavaObject>("get", i).Get<string>("packageName"));
			}
			return packages;
		}
	}
}
