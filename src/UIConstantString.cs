/*
 * Holds fixed English UI texts, notification lines and invite messages as static strings, plus a
 * lookup from a known-language key to its display name. The lookup table is filled on the first
 * call from Localization's known languages and its "language" entry, then reused by later calls.
 */
using System.Collections.Generic;

public class UIConstantString
{
	public static string version = "1.10.014";

	/// <summary>
	/// Pairs the i-th entry of Localization.knownLanguages with the i-th string of the "language"
	/// entry, so both arrays must list languages in the same order; a country missing from the
	/// table makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public static string GetCountyLanguage(string country)
	{
		if (COUNTRY_LANGUAGE.Count == 0)
		{
			string[] knownLanguages = Localization.knownLanguages;
			string[] languageNames;
			Localization.dictionary.TryGetValue("language", out languageNames);
			for (int i = 0; i < knownLanguages.Length; i++)
			{
				COUNTRY_LANGUAGE.Add(knownLanguages[i], languageNames[i]);
			}
		}
		return COUNTRY_LANGUAGE[country];
	}

	public static string RATE_3_STAR_TIP = "Thanks for your rating.";

	public static string RATE_5_STAR_TIP = "Congratulation! Check new card back in option";

	public static string DAILY_SOLVED = "solved";

	public static string DAILY_UNSOLVED = "unsolved";

	public static string NOTIFICATION_UNFINISH = "You are running an unfinished game.";

	public static string NOTIFICATION_DAILY_GAME = "New Daily Challenge is ready.";

	public static string STATS_RESET_TIP = "Are you sure you want to reset statistics?";

	public static string GAME_NAME = "solitaire";

	public static string[] INVITE_MESSAGE = new string[]
	{
		"You friend sent a Windows 10 theme to you.",
		"You friend just broke your record.come to challenge!"
	};

	public static string INVITE_TITLE = "Invite Title";

	public static string INVITE_FRIENDS_MESSAGE = "Invite Friends to unlock new card back style?";

	public static string DAILY_CHALLENGE_NO_NET = "nonet";

	public static string[] NOTIFICATION_BACK2GAME = new string[]
	{
		"New Windows 10 theme.Check it out!!",
		"Free and no ads. Enjoy it please!!",
		"Landscape setting has come.have a try!!",
		"Warning! someone challenge you!!"
	};

	public static string QUIT_GAME = "quit game";

	public static string APPLY_BACKDROP = "apply backdrop";

	private static Dictionary<string, string> COUNTRY_LANGUAGE = new Dictionary<string, string>();
}
