using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start's host in a fresh data folder, as the start does.
/// </summary>
public abstract class TestGame : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "solitaire-test-" + Guid.NewGuid().ToString("N"));

	protected void Boot(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Host.Boot(platform, data);
	}

	/// <summary>
	/// Starts the program on a saved game, the way it resumes one: each line names a slot and its
	/// cards bottom first, "#" before a face-down card ("CardAnchor_7 #spades-2 hearts-13").
	/// </summary>
	protected void BootOn(params string[] slots)
	{
		Boot();
		// Leaving the first run saves its round; its table is then replaced.
		Player.Start(RuntimePlatform.Android, Host.FindAssets(), data);
		List<string> saved = new List<string>();
		for (int i = 0; i < 14; i++)
		{
			CardSlot.CardSlotData slot = new CardSlot.CardSlotData { anchorIndex = i };
			string line = Array.Find(slots, l => l.Split(' ')[0] == SlotNames[i]);
			foreach (string card in line == null ? new string[0] : line.Split(' ')[1..])
			{
				string[] parts = card.TrimStart('#').Split('-');
				slot.cards.Add(new CardBase.CardData { suit = (int)Enum.Parse<CardBase.Suit>(parts[0]), rank = int.Parse(parts[1]), flip = card[0] != '#' });
			}
			saved.Add(JsonConvert.SerializeObject(slot));
		}
		PlayerPrefs.SetString("GameSlots", JsonConvert.SerializeObject(saved));
		PlayerPrefs.SetString("MoveHistory", "[]");
		PlayerPrefs.Save();
		Boot();
	}

	static readonly string[] SlotNames = { "CardSite_0", "CardSite_1", "CardSite_2", "CardSite_3", "CardSlot", "CardDraw", "CardDeck",
		"CardAnchor_7", "CardAnchor_8", "CardAnchor_9", "CardAnchor_10", "CardAnchor_11", "CardAnchor_12", "CardAnchor_13" };

	/// <summary>The foundations full up to the given ranks (hearts, diamonds, spades, clubs).</summary>
	protected static string[] Sites(int hearts, int diamonds, int spades, int clubs)
	{
		int[] tops = { hearts, diamonds, spades, clubs };
		string[] sites = new string[4];
		for (int s = 0; s < 4; s++)
		{
			sites[s] = "CardSite_" + s;
			for (int rank = 1; rank <= tops[s]; rank++)
			{
				sites[s] += " " + (CardBase.Suit)s + "-" + rank;
			}
		}
		return sites;
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Execute(command);
		}
	}

	protected static GameControl Game { get { return GameControl.gameControl; } }

	protected static string Cards(string slot)
	{
		List<string> names = Host.Slot(slot).cardStack.ConvertAll(c => c.flip ? c.name : "##");
		return string.Join(" ", names);
	}

	public void Dispose()
	{
		List<System.Exception> thrown = new List<System.Exception>(Player.Exceptions);
		Player.Start(RuntimePlatform.LinuxPlayer, Host.FindAssets(), data);
		Directory.Delete(data, true);
		Assert.Empty(thrown);
	}
}
