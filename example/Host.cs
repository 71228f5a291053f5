/*
 * Drives the game without a screen, through the Player API. Boot resets plugin state and these
 * counters, registers both scenes, and loads scene 0. It then runs the game until Dealt holds.
 * After that, Execute turns each typed command into a touch, key, pause, rotation or wait on an
 * object found by path, card name or slot name, and lets one second of game time pass. Table
 * renders the slots as text. Device reports only what the device records gained since its previous
 * call, using cursors that Boot resets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AndroidAudioBypass;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity's part for the game: the build's two scenes, the folders, frames, and typed commands
/// turned into touches. The tests start the game through it too.
/// </summary>
public static class Host
{
	/// <summary>
	/// Cursors into each device record list: how many entries Device has already reported. Since
	/// moves them forward, and Boot sets them back to zero.
	/// </summary>
	static int sounds, bypassSounds, calls, ads, urls;
	/// <summary>
	/// Scheduled notifications as of the previous Device call, compared against the current list to
	/// find cancelled and new ones.
	/// </summary>
	static List<NotificationUtil.Notification> notifications = new List<NotificationUtil.Notification>();

	/// <summary>
	/// Climbs from the binary's folder toward the root and returns the first ancestor's Assets
	/// folder that holds StreamingAssets; throws once no parent is left.
	/// </summary>
	public static string FindAssets()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
			{
				return Path.Combine(dir.FullName, "Assets");
			}
		}
		throw new DirectoryNotFoundException("Assets folder not found above " + AppContext.BaseDirectory);
	}

	/// <summary>
	/// Starts the player on scene 0 and runs it until the table is dealt.
	/// </summary>
	public static void Boot(RuntimePlatform platform, string dataFolder)
	{
		// The invariant culture makes printed numbers and the float parsing in Execute independent
		// of the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		PluginState.Reset();
		Player.Start(platform, FindAssets(), dataFolder);
		sounds = bypassSounds = calls = ads = urls = 0;
		notifications.Clear();
		Player.RegisterScene(0, typeof(LoginScene));
		Player.RegisterScene(1, typeof(GameControl), typeof(UIControl));
		Player.ExtraScreen = Table;
		Player.HideFromScreen = go => go.GetComponent<CardBase>() != null;
		Player.LoadScene(0);
		// Gives the login scene a limit of 60 to hand over, build the table and finish the deal.
		if (!Player.RunUntil(Dealt, 60f))
		{
			throw new InvalidOperationException("the table was not dealt");
		}
		Player.Run(1f);
	}

	public static bool Dealt()
	{
		// gameInit drops to false only after the deal animation finishes, so this waits for the
		// cards to be in place, not just for the scene.
		return GameControl.gameControl != null && GameControl.gameControl.currentRound != null && !GameControl.gameControl.gameInit;
	}

	public static CardSlot Slot(string name)
	{
		// GameControl.Start names each slot after its type; gives null when no slot has that name.
		return Singleton<MoveRule>.Instance.allCardSlot.Find(s => s.name == name);
	}

	public static CardBase Card(string name)
	{
		// Cards are named suit-rank by CardBase.Init, for example "hearts-1".
		GameObject go = Player.Find("GameControl/table/" + name);
		return go == null ? null : go.GetComponent<CardBase>();
	}

	/// <summary>
	/// Every slot with its cards bottom to top, face-down ones as "##", and the counters.
	/// </summary>
	public static string Table()
	{
		StringBuilder sb = new StringBuilder();
		// Empty while the game scene has not built the slots yet.
		if (GameControl.gameControl == null || Singleton<MoveRule>.Instance.allCardSlot == null)
		{
			return string.Empty;
		}
		Stats stats = Singleton<Stats>.Instance;
		sb.AppendLine("score " + stats.score + "  moves " + stats.moves + "  time " + stats.time);
		List<CardBase> cards = Singleton<MoveRule>.Instance.allCardSlot.SelectMany(slot => slot.cardStack).ToList();
		IEnumerable<string> backs = cards.Where(c => !c.flip).Select(c => c.uiSprite.spriteName).Distinct();
		// A front sprite name ends with the card's name; for example, "Card-Style-03-spades-12"
		// minus "-spades-12" leaves the style "Card-Style-03".
		IEnumerable<string> fronts = cards.Where(c => c.flip).Select(c => c.uiSprite.spriteName.Replace("-" + c.name, "")).Distinct();
		sb.AppendLine("cards: back " + string.Join("/", backs) + ", front " + string.Join("/", fronts));
		foreach (CardSlot slot in Singleton<MoveRule>.Instance.allCardSlot)
		{
			// The stock shows only its count.
			if (slot is CardDeck)
			{
				sb.AppendLine(slot.name + ": " + slot.Count() + " face down");
				continue;
			}
			sb.Append(slot.name + ":");
			foreach (CardBase card in slot.cardStack)
			{
				// Face-down cards print as ## so the output reveals no hidden card.
				sb.Append(" " + (card.flip ? card.name : "##"));
			}
			sb.AppendLine();
		}
		return sb.ToString();
	}

	/// <summary>
	/// What the device did since the last call, a line each, from the stand-ins' records: sounds,
	/// Android calls, Unity Ads shown, notifications scheduled or cancelled, URLs opened.
	/// </summary>
	public static string Device()
	{
		StringBuilder sb = new StringBuilder();
		foreach (string clip in Since(AudioSource.played, ref sounds).Concat(Since(BypassAudioSource.played, ref bypassSounds)))
		{
			sb.AppendLine("sound " + clip);
		}
		foreach ((string className, string method, object[] args) call in Since(AndroidJavaObject.calls, ref calls))
		{
			// String arguments are quoted to tell them apart from numbers.
			sb.AppendLine("android " + call.className + "." + call.method + "(" + string.Join(", ", call.args.Select(a => a is string ? "\"" + a + "\"" : a)) + ")");
		}
		// The latest gdpr metadata set is reported with every ad shown, or "unset" if none was
		// set.
		MetaData gdpr = Advertisement.metaData.LastOrDefault(m => m.category == "gdpr");
		foreach (string placement in Since(Advertisement.shown, ref ads))
		{
			sb.AppendLine("ad unity " + placement + " " + Advertisement.result + ", gdpr consent " + (gdpr == null ? "unset" : gdpr.values["consent"]));
		}
		List<NotificationUtil.Notification> now = NotificationUtil.Instance.scheduled;
		// An id that was scheduled before but is gone now counts as cancelled.
		foreach (NotificationUtil.Notification n in notifications.Where(n => !now.Exists(m => m.id == n.id)))
		{
			sb.AppendLine("notification " + n.id + " cancelled");
		}
		foreach (NotificationUtil.Notification n in now.Except(notifications))
		{
			// Hours until due, rounded to one decimal; 11 h 30 min prints 11.5.
			sb.AppendLine("notification " + n.id + " in " + Math.Round((n.due - DateTime.Now).TotalHours, 1) + " h: \"" + n.title + "\" \"" + n.text + "\"");
		}
		// A copy, so later changes to the scheduled list do not alter the snapshot.
		notifications = new List<NotificationUtil.Notification>(now);
		foreach (string url in Since(Application.openedURLs, ref urls))
		{
			sb.AppendLine("url " + url);
		}
		return sb.ToString();
	}

	/// <summary>
	/// With 5 records and seen 3, this returns the last 2 and sets seen to 5. If the list has
	/// shrunk below seen, it returns nothing and seen drops to the new count.
	/// </summary>
	static List<T> Since<T>(List<T> records, ref int seen)
	{
		List<T> recent = records.Skip(seen).ToList();
		seen = records.Count;
		return recent;
	}

	/// <summary>
	/// Runs one typed command and lets the game settle; returns false to stop.
	/// </summary>
	public static bool Execute(string line)
	{
		// Splits on any whitespace; a blank line does nothing and keeps the loop going.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		// A missing argument becomes empty, so lookups fail with "not found".
		string arg = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "click":
				Player.Click(Need(Player.Find(arg), arg));
				break;
			case "press":
				Player.Press(Need(Player.Find(arg), arg), true);
				// Only the press is checked; the release looks the object up again.
				Player.Press(Player.Find(arg), false);
				break;
			case "tap":
				CardSlot tapped = Slot(arg);
				// An empty slot gets pressed itself. Otherwise this clicks the named slot's top
				// card, or else a card by its name.
				if (tapped != null && tapped.GetTopCard() == null)
				{
					Player.Press(tapped.gameObject, true);
					Player.Press(tapped.gameObject, false);
				}
				else
				{
					Player.Click(Need(tapped != null ? tapped.GetTopCard() : Card(arg), arg).gameObject);
				}
				break;
			case "drag":
				CardBase card = Need(Card(arg), arg);
				CardSlot slot = Need(Slot(words.Length > 2 ? words[2] : string.Empty), "slot");
				CardBase top = slot.GetTopCard();
				// The drag distance runs from the card to the target's top card, or to the slot
				// itself when it is empty.
				Vector3 delta = (top != null ? top.GetPosition() : slot.GetPosition()) - card.GetPosition();
				Player.Drag(card.gameObject, new Vector2(delta.x, delta.y));
				break;
			case "back":
				Player.KeyDown(KeyCode.Escape);
				break;
			case "wait":
				// Seconds, with '.' as the decimal point.
				Player.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "pause":
				Player.Pause(true);
				break;
			case "resume":
				Player.Pause(false);
				break;
			case "rotate":
				Player.SetDeviceOrientation(arg == "landscape" ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait);
				break;
			case "screen":
				// Does nothing itself; the second of play below still runs, and the caller prints
				// the screen.
				break;
			case "quit":
				Player.Pause(true);
				return false;
			default:
				throw new ArgumentException("unknown command: " + words[0]);
		}
		// Every command that neither throws nor quits is followed by one second of play so moves
		// and animations settle.
		Player.Run(1f);
		return true;
	}

	/// <summary>
	/// Turns a failed lookup into an ArgumentException, which Program prints before reading the
	/// next line.
	/// </summary>
	static T Need<T>(T found, string name) where T : class
	{
		if (found == null)
		{
			throw new ArgumentException("not found: " + name);
		}
		return found;
	}
}
