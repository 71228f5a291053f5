/*
 * Each test boots a fresh data folder, on a new deal or through BootOn on a laid-out saved table,
 * then drives taps, drags and clicks through the host and checks slot contents, stats and UI
 * state. Cards reads a slot back with face-down cards written as ##, and Sum adds up the cards of
 * every slot whose name starts with a prefix. Where the game measures real time, such as the
 * clock, the hint delay and the saved elapsed time, the tests sleep on the thread rather than only
 * stepping frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AndroidAudioBypass;
using UnityEngine;
using Xunit;

/// <summary>
/// A game of Klondike through the start: deal, moves, stock, undo, hint, auto-complete, win, save
/// and resume, the game menu, the back key and the sounds.
/// </summary>
public class PlayTests : TestGame
{
	const string Bottom = "UIControl/bottom/";

	static int Sum(string slotPrefix)
	{
		// Cards over all slots whose names start with the prefix; "CardAnchor" covers the seven
		// piles CardAnchor_7 to CardAnchor_13.
		return Singleton<MoveRule>.Instance.allCardSlot.Where(s => s.name.StartsWith(slotPrefix)).Sum(s => s.Count());
	}

	[Fact]
	public void NewGameDealsAFreshRoundAndForgetsTheOldOne()
	{
		Boot();
		// Two stock taps, then New Game; a fresh deal has 24 cards in stock and 28 on the piles,
		// 24 + 28 = 52.
		Do("tap CardDeck", "tap CardDeck", "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiNewGameBtn");
		Assert.Equal(0, Singleton<Stats>.Instance.moves);
		Assert.Equal(0, Singleton<MoveHistory>.Instance.Count());
		Assert.Equal(24, Host.Slot("CardDeck").Count());
		Assert.Equal(28, Sum("CardAnchor"));
		Assert.False(Player.Find(Bottom + "uiGameTipBox").activeSelf);

		// A new deal while one is running stops it.
		for (int i = 0; i < 40; i++)
		{
			// Clicks the game button on every twentieth frame and New Game on the others, so a
			// deal starts while an earlier one is still running.
			Player.Click(Player.Find(Bottom + (i % 20 == 0 ? "uiGameBtn" : "uiGameTipBox/uiNewGameBtn")));
			Player.Frame();
		}
		Do("wait 2");
		// After the wait, only one deal stands: a full stock of 24.
		Assert.Equal(24, Host.Slot("CardDeck").Count());
	}

	[Fact]
	public void RestartDealsTheSameRoundFromItsStart()
	{
		Boot();
		string round = Game.currentRound.roundId;
		// Records every pile, face-down cards as ##, to compare after Restart.
		string piles = string.Join("|", Enumerable.Range(7, 7).Select(i => Cards("CardAnchor_" + i)));
		Do("tap CardDeck", "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiRestartBtn");
		Assert.Equal(round, Game.currentRound.roundId);
		Assert.Equal(piles, string.Join("|", Enumerable.Range(7, 7).Select(i => Cards("CardAnchor_" + i))));
		Assert.Equal(24, Host.Slot("CardDeck").Count());
		Assert.Equal(0, Singleton<Stats>.Instance.moves);
	}

	[Fact]
	public void TapMovesACardWhereTheRulesSayAndTurnsTheUncoveredCard()
	{
		BootOn("CardAnchor_7 #clubs-5 hearts-1", "CardAnchor_8 spades-9", "CardAnchor_9 #clubs-2 hearts-8 clubs-7", "CardAnchor_10 spades-4");
		// The ace goes to the first foundation, and clubs-5, now uncovered, turns face up.
		Do("tap hearts-1");
		Assert.Equal("hearts-1", Cards("CardSite_0"));
		Assert.Equal("clubs-5", Cards("CardAnchor_7"));
		// 15 is the 5 an uncovered card earns, as the drag test shows, plus 10 for the move to the
		// foundation.
		Assert.Equal(15, Singleton<Stats>.Instance.score);
		Assert.Equal(1, Singleton<Stats>.Instance.moves);

		// A run goes to the first pile that takes it.
		Do("tap hearts-8");
		// hearts-8 moves with the clubs-7 on it onto spades-9, leaving clubs-2 uncovered.
		Assert.Equal("spades-9 hearts-8 clubs-7", Cards("CardAnchor_8"));
		Assert.Equal("clubs-2", Cards("CardAnchor_9"));

		// Nowhere to go: the card stays and the error sound plays.
		BypassAudioSource.played.Clear();
		Do("tap spades-4");
		Assert.Equal("spades-4", Cards("CardAnchor_10"));
		Assert.Contains("Sound/card_error-wav.wav", BypassAudioSource.played);
	}

	[Fact]
	public void DragDropsARunOnAPileAndABadDropGoesBack()
	{
		BootOn("CardAnchor_7 #clubs-5 hearts-8 clubs-7", "CardAnchor_8 spades-9", "CardAnchor_9 diamonds-4");
		// The dragged run carries clubs-7 along, as a tapped run does.
		Do("drag hearts-8 CardAnchor_8");
		Assert.Equal("spades-9 hearts-8 clubs-7", Cards("CardAnchor_8"));
		Assert.Equal("clubs-5", Cards("CardAnchor_7"));
		// The uncovered card earns its points as it does by tap.
		Assert.Equal(5, Singleton<Stats>.Instance.score);

		Vector3 before = Host.Card("diamonds-4").GetPosition();
		Do("drag diamonds-4 CardAnchor_8");
		Assert.Equal("diamonds-4", Cards("CardAnchor_9"));
		// A refused drop puts the card back at its exact former position.
		Assert.Equal(before, Host.Card("diamonds-4").GetPosition());
	}

	[Fact]
	public void StockDrawsTheCardModeAndTurnsTheWasteBack()
	{
		BootOn("CardDeck #hearts-1 #hearts-2 #hearts-3 #hearts-4", "CardAnchor_7 spades-13");
		Do("tap CardDeck");
		Assert.Equal("hearts-1", Cards("CardDraw"));
		// Switching to draw 3 mid-game takes effect on the next tap: the draw pile goes from 1
		// card to all 4.
		Singleton<GameSetting>.Instance.cardMode = 3;
		Do("tap CardDeck");
		Assert.Equal("hearts-1 hearts-2 hearts-3 hearts-4", Cards("CardDraw"));
		// With the stock empty, a tap turns the waste back face down, with hearts-1 on top.
		Do("tap CardDeck");
		Assert.Equal(0, Host.Slot("CardDraw").Count());
		Assert.Equal("## ## ## ##", Cards("CardDeck"));
		Assert.Equal("hearts-1", Host.Slot("CardDeck").GetTopCard().name);
	}

	[Fact]
	public void UndoTakesBackEachKindOfMoveInOrder()
	{
		BootOn("CardDeck #hearts-2 #hearts-3", "CardDraw hearts-1", "CardAnchor_7 #clubs-5 diamonds-8", "CardAnchor_8 spades-9");
		// In order: ace to foundation, a draw, the drag, another draw, then turning the emptied
		// stock back; the undos below take them back last first.
		Do("tap hearts-1", "tap CardDeck", "drag diamonds-8 CardAnchor_8", "tap CardDeck", "tap CardDeck");
		Assert.Equal("## ##", Cards("CardDeck"));
		string undo = "click " + Bottom + "uiUndoBtn";
		Do(undo);
		Assert.Equal("hearts-2 hearts-3", Cards("CardDraw"));
		Do(undo);
		Assert.Equal("hearts-2", Cards("CardDraw"));
		Do(undo);
		// Undoing the drag also turns clubs-5 face down again.
		Assert.Equal("## diamonds-8", Cards("CardAnchor_7"));
		Assert.Equal("spades-9", Cards("CardAnchor_8"));
		Do(undo, undo);
		Assert.Equal("hearts-1", Cards("CardDraw"));
		Assert.Equal("hearts-2", Host.Slot("CardDeck").GetTopCard().name);
		Assert.Equal(0, Host.Slot("CardSite_0").Count());
		// Undoing every move leaves the score at 0 and the history empty.
		Assert.Equal(0, Singleton<Stats>.Instance.score);
		Assert.Equal(0, Singleton<MoveHistory>.Instance.Count());
	}

	[Fact]
	public void WinningOpensTheWinScreenSavesTheStatsAndForgetsTheGame()
	{
		BootOn(Sites(12, 13, 13, 13).Concat(new[] { "CardAnchor_7 hearts-13" }).ToArray());
		// More than a second of real time passes so the win time cannot read 00:00.
		Thread.Sleep(1100);
		Do("tap hearts-13", "wait 1");
		UIGameWin win = Game.uiGameWin;
		Assert.Equal(SolviVex.Utils.FormatTime(Singleton<Stats>.Instance.timeElapse), win.uiTime.text);
		Assert.NotEqual("00:00", win.uiTime.text);
		// finishLevel is sent to Android with the round id as its first argument.
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "finishLevel" && (string)c.args[0] == Game.currentRound.roundId);
		Assert.True(Game.isWin);
		Assert.True(win.IsShowing());
		Assert.Equal(Singleton<Stats>.Instance.score.ToString(), win.uiScore.text);
		Assert.Equal("1", win.uiMoves.text);
		Assert.Equal(1, Singleton<TotalStats>.Instance.GetTotalStats().gameWon);
		Assert.NotEmpty(Singleton<ScoreStats>.Instance.GetTodayTopScore());

		// Confirming plays the new 7-day crown; Restart is refused after a win.
		Do("click GameControl/uiGameWin/uiCloseBtn");
		Assert.True(Player.Find(Bottom + "ui7Day").activeSelf);
		Do("click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiRestartBtn");
		// Restart stays disabled after a win, so the game remains won.
		Assert.False(Player.Find(Bottom + "uiGameTipBox/uiRestartBtn").GetComponent<UIButton>().enabled);
		Assert.True(Game.isWin);

		// A won game is not resumed.
		Boot();
		// The next boot deals a fresh round: 28 cards on the piles.
		Assert.Equal(28, Sum("CardAnchor"));
	}

	[Fact]
	public void AutoCompleteIsOfferedOnceAllIsFaceUpAndPlaysToTheWin()
	{
		// The foundations lack hearts 11 to 13 and diamonds 12 and 13; all five lie face up on the
		// piles, so auto-complete is offered at once.
		BootOn(Sites(10, 11, 13, 13).Concat(new[] { "CardAnchor_7 hearts-13 diamonds-12", "CardAnchor_8 diamonds-13 hearts-12", "CardAnchor_9 hearts-11" }).ToArray());
		Assert.True(Game.uiAutoComplete.IsShowing());
		Do("click GameControl/uiAutoComplete/uiConfirm");
		Assert.True(Game.autoPlaying);
		// Steps frames for up to 20 seconds until the win screen shows.
		Player.RunUntil(() => Game.uiGameWin.IsShowing(), 20f);
		Assert.Equal(52, Sum("CardSite"));
		Assert.True(Game.uiGameWin.IsShowing());
		Assert.False(Game.autoPlaying);
	}

	[Fact]
	public void HintShowsAMoveOrPointsAtTheStockAndNothingWhenOff()
	{
		BootOn("CardDeck #hearts-5", "CardAnchor_7 #clubs-5 hearts-8", "CardAnchor_8 spades-9");
		Vector3 start = Host.Card("hearts-8").GetPosition();
		Do("click " + Bottom + "uiHintBtn");
		Assert.True(Game.uiHint.IsShowing());
		// The hint waits half a second of real time, slides the card over and brings it back.
		Vector3 farthest = start;
		// Up to 200 steps of 10 ms, about two seconds, keeping the position farthest from the
		// start.
		for (int i = 0; i < 200 && Game.uiHint.IsShowing(); i++)
		{
			Thread.Sleep(10);
			Player.Frame();
			Vector3 now = Host.Card("hearts-8").GetPosition();
			farthest = Vector3.Distance(now, start) > Vector3.Distance(farthest, start) ? now : farthest;
		}
		// The farthest point is the free spot on top of spades-9, where the hinted move would go.
		Assert.Equal(Host.Slot("CardAnchor_8").GetEmptyPosition(1)[0], farthest);
		Player.Run(0.5f);
		Assert.Equal(start, Host.Card("hearts-8").GetPosition());

		Do("drag hearts-8 CardAnchor_8", "click " + Bottom + "uiHintBtn");
		Assert.True(Game.uiHint.IsShowing());
		// With no move left on the table, the hint sits at the stock's position.
		Assert.Equal(Host.Slot("CardDeck").GetPosition(), Game.uiHint.transform.localPosition);

		// The old hint is hidden first, so the check below cannot be passed by the earlier hint.
		Game.uiHint.Show(false);
		Singleton<GameSetting>.Instance.hint = 0;
		Do("click " + Bottom + "uiHintBtn");
		Assert.False(Game.uiHint.IsShowing());
	}

	[Fact]
	public void GameMenuOpensItsDialogsAndTheBarCollapses()
	{
		Boot();
		Do("click " + Bottom + "uiGameBtn");
		Assert.True(Player.Find(Bottom + "uiGameTipBox").activeSelf);
		Do("click " + Bottom + "uiGameTipBox/uiStatsBtn");
		Assert.False(Player.Find(Bottom + "uiGameTipBox").activeSelf);
		Assert.True(Player.Find(Bottom + "uiStatistics").activeSelf);

		Do("click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiBackground");
		Assert.False(Player.Find(Bottom + "uiGameTipBox").activeSelf);

		Do("click " + Bottom + "uiUpDownBtn");
		// The up-down button collapses the bar; a click on its background opens it again.
		Assert.True(Game != null && UIControl.uiControl.bottom.IsCollapse());
		Do("click " + Bottom + "uiBackGroundGo");
		Assert.False(UIControl.uiControl.bottom.IsCollapse());
	}

	[Fact]
	public void LeavingMidGameSavesItAndTheNextStartGoesOn()
	{
		BootOn("CardDeck #hearts-5", "CardAnchor_7 #clubs-5 hearts-8", "CardAnchor_8 spades-9");
		Do("tap hearts-8");
		// The clock is saved with the time it has run.
		Thread.Sleep(1100);
		Do("pause");
		// Pausing saves the stats as JSON in PlayerPrefs, and the saved elapsed time must not be
		// 0.
		Assert.DoesNotContain("\"timeElapse\":0", PlayerPrefs.GetString("Stats"));
		Boot();
		Assert.Equal("spades-9 hearts-8", Cards("CardAnchor_8"));
		Assert.Equal("clubs-5", Cards("CardAnchor_7"));
		Assert.Equal(1, Singleton<Stats>.Instance.moves);
		// The resumed game is not left paused.
		Assert.False(Singleton<Stats>.Instance.pause);
		// The move history is restored too, so undo takes back the saved move.
		Do("click " + Bottom + "uiUndoBtn");
		Assert.Equal("## hearts-8", Cards("CardAnchor_7"));
	}

	[Fact]
	public void BackKeyClosesTheTopDialogThenTheWinScreenThenAPanelElseAsksToQuit()
	{
		Boot(RuntimePlatform.LinuxPlayer);
		// The prompts stay open after Boot and are answered first.
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click " + Bottom + "uiDailyNotice/uiLaterBtn");
		Do("click " + Bottom + "uiOptionBtn", "click " + Bottom + "uiOption/uiInviteBtn", "back");
		// Back closes only the invite tip; the options panel under it stays open.
		Assert.False(UIControl.uiControl.bottom.uiOption.uiTipInvite.IsShowing());
		Assert.True(Player.Find(Bottom + "uiOption").activeSelf);
		Do("back");
		Assert.False(Player.Find(Bottom + "uiOption").activeSelf);
		Do("click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiStatsBtn", "click " + Bottom + "uiStatistics/uiResetBtn", "back");
		// Back closes the reset confirmation opened from the statistics and leaves the statistics
		// open.
		Assert.False(UIControl.uiControl.uiQuitWindow.IsShowing());
		Assert.True(Player.Find(Bottom + "uiStatistics").activeSelf);
		Do("back");
		Do("back");
		// With the panels closed, back opens the quit window, and another back closes it.
		Assert.True(UIControl.uiControl.uiQuitWindow.IsShowing());
		Do("back");
		Assert.False(UIControl.uiControl.uiQuitWindow.IsShowing());

		Game.uiGameWin.Show(true);
		UIControl.uiControl.uiRateBox.Show(true, null);
		Do("back");
		// With the rate box over the win screen, back closes the rate box first and then the win
		// screen.
		Assert.True(Game.uiGameWin.IsShowing());
		Do("back");
		Assert.False(Game.uiGameWin.IsShowing());
	}

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.LinuxPlayer)]
	public void SoundsPlayUnlessSoundIsOff(RuntimePlatform platform)
	{
		Boot(platform);
		// Android plays through the audio bypass, the other platform through AudioSource; each
		// records the clips it played.
		List<string> played = platform == RuntimePlatform.Android ? BypassAudioSource.played : AudioSource.played;
		played.Clear();
		Do("tap CardDeck");
		Assert.Contains(played, p => p.Contains("draw_card1-wav"));
		played.Clear();
		Singleton<GameSetting>.Instance.sound = 0;
		// With sound off, neither the draw nor the undo plays anything.
		Do("tap CardDeck", "click " + Bottom + "uiUndoBtn");
		Assert.Empty(played);
	}

	[Fact]
	public void EveryShippedDealLaysSevenPilesOfDistinctCards()
	{
		foreach (string file in new[] { "ey", "sd" })
		{
			// Reads the two shipped deal files line by line, skipping blank lines.
			string[] lines = File.ReadAllLines(Path.Combine(Host.FindAssets(), "StreamingAssets", file)).Where(l => l != "").ToArray();
			Assert.NotEmpty(lines);
			foreach (string line in lines)
			{
				CardSolvableRound round = new CardSolvableRound(line, 0, CardSolvableRound.RoundType.normal);
				// Each line must give piles of 1 to 7 cards, 28 cards in all, each suit-rank pair
				// once, ranks 1 to 13.
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, round.cardList.Select(p => p.Count));
				Assert.Equal(28, round.cardList.SelectMany(p => p).Select(c => c.suit + "-" + c.rank).Distinct().Count());
				Assert.All(round.cardList.SelectMany(p => p), c => Assert.InRange(c.rank, 1, 13));
			}
		}
	}
}
