/*
 * Boots the game, seeds daily scores, the week and today's score list straight through the
 * singletons or PlayerPrefs, then clicks UI paths and checks labels, icons and scheduled
 * notifications. Calendar cells are addressed by CellOf, the month's first weekday plus the day
 * minus one, which matches both dateList indexes and the cloned cell paths from Cell. NearlyWon
 * deals a table that one tap wins; the daily, 7-day and statistics tests use it to record a real
 * win with a score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The daily challenge (calendar, play, unlock, notice, reminders), the 7-day challenge, the score
/// board and the statistics, through the start; then the rules of DataDaily, ScoreStats,
/// TotalStats and the calendar's day cells.
/// </summary>
public class DailyTests : TestGame
{
	const string Bottom = "UIControl/bottom/";
	const string Daily = Bottom + "uiDaily/";
	/// <summary>
	/// Read once for the class, so every test compares against the same day.
	/// </summary>
	static readonly DateTime Today = DateTime.Today;

	static UIDaily Calendar { get { return UIControl.uiControl.bottom.uiDaily; } }

	static DataDaily Days { get { return Singleton<DataDaily>.Instance; } }

	// The day cells are clones of one prefab: the start tells them apart as "Date(Clone)#k".
	static string Cell(int i)
	{
		// Cell 0 has no suffix; cell k is "Date(Clone)#k", e.g. Cell(12) ends in "Date(Clone)#12".
		return Daily + "dateObjParent/Date(Clone)" + (i > 0 ? "#" + i : "");
	}

	static int CellOf(DateTime day)
	{
		// Sunday is 0: a month starting on a Wednesday (3) puts its 10th in cell 3 + 10 - 1 = 12.
		return (int)new DateTime(day.Year, day.Month, 1).DayOfWeek + day.Day - 1;
	}

	static bool Shown(string path)
	{
		// activeInHierarchy is false when a parent is hidden, so a hidden panel hides its buttons
		// too.
		return Player.Find(path).activeInHierarchy;
	}

	// All but the king of clubs on the foundations: one tap wins.
	static readonly string[] NearlyWon = Sites(13, 13, 13, 12).Concat(new[] { "CardAnchor_7 clubs-13" }).ToArray();

	/// <summary>
	/// The win dialog showing after the tap is what proves the win was recorded.
	/// </summary>
	void WinNearlyWonGame()
	{
		BootOn(NearlyWon);
		Do("tap clubs-13", "wait 1");
		Assert.True(Game.uiGameWin.IsShowing());
	}

	[Fact]
	public void CalendarShowsCrownsMedalsPagesAndTheSelectedDay()
	{
		Boot();
		// Back to the first of this month, then one more day back: the last day of the previous
		// month.
		DateTime last = Today.AddDays(1 - Today.Day).AddDays(-1);
		// Scores 101 to 110 rise with the day, so day 10 holds the month's best and shows the
		// platinum crown while days 1 to 9 show the plain one.
		for (int day = 1; day <= 10; day++)
		{
			Days.SetTodayScore(last.Year, last.Month, day, 100 + day);
		}
		Do("click " + Bottom + "uiRankBtn");
		Assert.True(Calendar.IsShowing());
		Assert.Equal(Today.ToString("MMMM"), Calendar.uiTitle.text);
		UIDate today = Calendar.dateList[CellOf(Today)];
		Assert.True(today.uiNewTipGo.activeSelf && today.uiTodayIcon.activeSelf);
		Assert.True(Shown(Daily + "uiPlayButton"));

		Do("click " + Daily + "uiPageButtonPrv");
		Assert.Equal(last.ToString("MMMM"), Calendar.uiTitle.text);
		// On the previous month, Next shows and Prev hides.
		Assert.True(Shown(Daily + "uiPageButtonNext") && !Shown(Daily + "uiPageButtonPrv"));
		int first = CellOf(last.AddDays(1 - last.Day));
		Assert.All(Enumerable.Range(first, 9), i => Assert.True(Calendar.dateList[i].uiIconCrown.activeSelf));
		Assert.True(Calendar.dateList[first + 9].uiIconPlatinumCrown.activeSelf);
		Assert.False(Calendar.dateList[first + 10].IsShowCrown() || Calendar.dateList[first + 10].IsShowPlatinumCrown());
		Assert.Equal("10", Calendar.uiMonthWinTimes.text);
		// Progress is solved days over days in the month, e.g. 10 / 28 for a 28-day February.
		Assert.Equal(10f / last.Day, Calendar.uiProgress.value);
		// Ten solves fill the first medal bar only and show its top icon.
		Assert.True(Calendar.uiMedalBarIcon[0].activeSelf && !Calendar.uiMedalBarIcon[1].activeSelf && Calendar.uiMedalTopIcon[0].activeSelf);

		Do("click " + Cell(first + 4));
		Assert.Equal(last.ToString("MMMM") + " 5", Calendar.uiDayTitle.text);
		// A solved day's state text starts with one colour tag and an unsolved day's with another;
		// a solved day offers Replay, an unsolved past day Unlock.
		Assert.StartsWith("[17b146]", Calendar.uiDayState.text);
		Assert.True(Shown(Daily + "uiReplayButton") && !Shown(Daily + "uiUnlockPlayButton"));
		Do("click " + Cell(first + 10), "click " + Daily + "uiMedalTipBoxParent1");
		Assert.StartsWith("[ff001e]", Calendar.uiDayState.text);
		Assert.True(Shown(Daily + "uiUnlockPlayButton") && !Shown(Daily + "uiReplayButton"));
		// The second medal counts towards 20 solves, ten done.
		Assert.Equal("10 / 20", Calendar.uiMedalTipBoxProgress[1].text);

		// Next returns to this month; Info's next-page button moves from the first of seven pages
		// to the one at index 1.
		Do("click " + Daily + "uiPageButtonNext", "click " + Daily + "uiInfoButton", "click " + Daily + "uiDailyInfo/uiPageNextBtn");
		Assert.Equal(Today.ToString("MMMM"), Calendar.uiTitle.text);
		Assert.True(Calendar.uiDailyInfo.IsShowing());
		Assert.Equal(new[] { 1 }, Enumerable.Range(0, 7).Where(i => Calendar.uiDailyInfo.uiPageList[i].activeSelf));
	}

	[Fact]
	public void CalendarOnAMonthSolvedUpToTodaySelectsTodayEvenAfterAPageTurn()
	{
		Boot();
		// Today.AddDays(-Today.Day) is the last day of the previous month; one solve there makes
		// Prev reachable.
		DateTime last = Today.AddDays(-Today.Day);
		Days.SetTodayScore(last.Year, last.Month, 1, 100);
		for (int day = 1; day <= Today.Day; day++)
		{
			Days.SetTodayScore(Today.Year, Today.Month, day, 100);
		}
		Do("click " + Bottom + "uiRankBtn", "click " + Daily + "uiMedalTipBoxParent0");
		// The first medal counts up to 10, so the label caps at "10 / 10".
		Assert.Equal(Math.Min(Today.Day, 10) + " / 10", Calendar.uiMedalTipBoxProgress[0].text);
		// Turning back and forward must select today again, so Replay deals today's date.
		Do("click " + Daily + "uiPageButtonPrv", "click " + Daily + "uiPageButtonNext");
		Assert.Equal(Today.ToString("MMMM") + " " + Today.Day, Calendar.uiDayTitle.text);
		Do("click " + Daily + "uiReplayButton");
		Assert.True(Player.RunUntil(Host.Dealt, 60f));
		Assert.Equal(Today, Game.gameDateTime.Date);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(9)]
	public void TodaysChallengeDealsTheDayAndAWinCrownsItOrGivesTheMedal(int solvedBefore)
	{
		Boot();
		// Days 1 to 28 exist in every month; nine of them other than today plus today's win make
		// ten solves, enough for the first medal.
		foreach (int day in Enumerable.Range(1, 28).Where(d => d != Today.Day).Take(solvedBefore))
		{
			Days.SetTodayScore(Today.Year, Today.Month, day, 100);
		}
		Do("click " + Bottom + "uiRankBtn", "click " + Daily + "uiPlayButton");
		Assert.True(Player.RunUntil(Host.Dealt, 60f));
		Assert.Equal(GameControl.GameType.daily, Game.gameType);
		Assert.Equal(Today, Game.gameDateTime.Date);
		// Daily rounds are indexed from zero, so 1 January is round 0.
		CardSolvableRound round = Singleton<SolvableData>.Instance.GetDailyRound(Today.DayOfYear - 1);
		for (int i = 0; i < 7; i++)
		{
			// The seven piles, anchors 7 to 13, must hold that round's cards in order, each named
			// suit-rank.
			Assert.Equal(round.cardList[i].Select(c => c.suit + "-" + c.rank), Host.Slot("CardAnchor_" + (7 + i)).cardStack.Select(c => c.name));
		}

		// The win that follows is stored as today's daily score.
		WinNearlyWonGame();
		Assert.Equal(Singleton<Stats>.Instance.score, Days.GetScore(Today.Year, Today.Month, Today.Day));
		Do("click GameControl/uiGameWin/uiConformBtn");
		Assert.True(Calendar.IsShowing());
		// With nine earlier solves the win is the tenth and earns the medal; otherwise today's
		// cell plays the crown animation and, as the month's only score, gets the platinum crown.
		if (solvedBefore == 9)
		{
			Assert.True(Calendar.uiGetMedal.uiMedals[0].activeInHierarchy);
			Player.Run(4f);
			Assert.True(Calendar.uiMedalTopIcon[0].activeSelf);
		}
		else
		{
			Assert.True(Calendar.uiGetCrown.gameObject.activeSelf);
			Player.Run(4f);
			Assert.Contains(Animation.played, p => p.EndsWith("/Date(Clone)/ani:AM_DataGetCrown2"));
			Assert.True(Calendar.dateList[CellOf(Today)].uiIconPlatinumCrown.activeSelf);
		}
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, ShowResult.Finished, true)]
	[InlineData(RuntimePlatform.Android, ShowResult.Skipped, false)]
	[InlineData(RuntimePlatform.LinuxPlayer, ShowResult.Finished, true)]
	public void UnlockingAPastDayDealsItOnceTheVideoEndsOrAtOnceWithoutOne(RuntimePlatform platform, ShowResult result, bool dealt)
	{
		Boot(platform);
		// The recorded result decides how the unlock video ends.
		Advertisement.result = result;
		// The ads start once the consent prompt is answered.
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click " + Bottom + "uiDailyNotice/uiLaterBtn");
		// On the previous month's page its last day is selected, so Unlock targets
		// Today.AddDays(-Today.Day); on the Linux player no video shows and the day is dealt at
		// once, while a skipped video on Android leaves the calendar open.
		Do("click " + Bottom + "uiRankBtn", "click " + Daily + "uiPageButtonPrv", "click " + Daily + "uiUnlockPlayButton", "wait 1");
		Assert.Equal(platform == RuntimePlatform.Android, Advertisement.shown.Contains("rewardedVideo"));
		Assert.Equal(dealt, Game.gameType == GameControl.GameType.daily);
		Assert.Equal(dealt, Game.gameDateTime.Date == Today.AddDays(-Today.Day));
		Assert.Equal(!dealt, Calendar.IsShowing());
	}

	[Theory]
	[InlineData("uiPlayBtn", true)]
	[InlineData("uiLaterBtn", false)]
	public void DailyNoticePlayOpensTheCalendarAndLaterDoesNot(string button, bool opens)
	{
		Boot();
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn");
		// The notice appears once consent is given.
		Assert.True(Shown(Bottom + "uiDailyNotice"));
		Do("click " + Bottom + "uiDailyNotice/" + button);
		Assert.False(Shown(Bottom + "uiDailyNotice"));
		Assert.Equal(opens, Calendar.IsShowing());
		// Only Play marks the game as opened from the notice.
		Assert.Equal(opens, Game.fromDailyNotice);
	}

	[Fact]
	public void DailyNoticeShowsOnceADayAndOnlyWhileTodayIsUnsolved()
	{
		Boot();
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click " + Bottom + "uiDailyNotice/uiLaterBtn");
		// A second boot on the same day keeps the notice hidden.
		Boot();
		Assert.False(Shown(Bottom + "uiDailyNotice"));

		// Moving the last notice date to yesterday would allow it again, but today is solved, so
		// it still stays hidden.
		Singleton<GameSetting>.Instance.lastDailyNotice = Today.AddDays(-1).ToString("yyyy-MM-dd");
		Singleton<GameSetting>.Instance.Save();
		Days.SetTodayScore(Today.Year, Today.Month, Today.Day, 100);
		Boot();
		Assert.False(Shown(Bottom + "uiDailyNotice"));
	}

	[Fact]
	public void LeavingSchedulesTheUnfinishedGameAndTheDailyReminderWhileItIsOn()
	{
		Boot();
		List<NotificationUtil.Notification> scheduled = NotificationUtil.Instance.scheduled;
		// The deck tap starts the game, so pausing schedules the unfinished-game reminder, id 999,
		// beside the daily one.
		Do("tap CardDeck", "pause");
		Assert.Equal(UIConstantString.NOTIFICATION_UNFINISH, scheduled.Single(n => n.id == 999).text);
		Assert.Equal(UIConstantString.NOTIFICATION_DAILY_GAME, scheduled.Single(n => n.id == GameControl.DailyNotificationId).text);
		// Resuming removes the unfinished-game reminder.
		Do("resume");
		Assert.DoesNotContain(scheduled, n => n.id == 999);

		// The calendar's check toggle sets notify to 0, so the next pause schedules the unfinished
		// game but no daily reminder.
		Do("click " + Bottom + "uiRankBtn", "click " + Daily + "uiCheckToggle", "pause");
		Assert.Equal(0, Singleton<GameSetting>.Instance.notify);
		Assert.DoesNotContain(scheduled, n => n.id == GameControl.DailyNotificationId);
		Assert.Contains(scheduled, n => n.id == 999);
	}

	[Fact]
	public void SevenDayChallengeMarksEachScoredDayAndCrownsANewOneAfterAWin()
	{
		// Paths to the first entry in the 7-day item list and in its history list.
		string item = Bottom + "ui7Day/uiDailyItemGoList0/UI_Daily3Item(Clone)/";
		string history = Bottom + "ui7Day/uiDailyHistoryItemGoList0/UI_Daily3HistoryItem(Clone)/";
		BootOn(NearlyWon);
		Do("click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiDaily7Btn");
		Assert.True(Shown(item + "uiUndoneGo") && !Shown(item + "uiDoneGo"));
		// Confirm deals the 7-day game, the tap wins it, and closing the win dialog plays the
		// item's animation and marks it done.
		Do("click " + Bottom + "ui7Day/uiConfirmBtn", "tap clubs-13", "wait 1", "click GameControl/uiGameWin/uiCloseBtn", "wait 1");
		Assert.Contains(Animation.played, p => p.EndsWith(item + "ani:"));
		Assert.True(Shown(item + "uiDoneGo") && !Shown(item + "uiUndoneGo"));
		// History dates use yyyy-M-d, without leading zeros.
		Assert.Equal(DateTime.Now.ToString("yyyy-M-d"), Player.Find(history + "uiDate").GetComponent<UILabel>().text);
		Assert.Equal(Singleton<Stats>.Instance.score.ToString(), Player.Find(history + "uiScore").GetComponent<UILabel>().text);
		Assert.True(Shown(history + "uiIconGo"));
	}

	[Fact]
	public void ScoreBoardListsTodaysScoresAndTheWeekAndStartsANewGame()
	{
		Boot();
		Singleton<ScoreStats>.Instance.SetTodayScore(300, 90, 200);
		// Two scores today; the tip shows the best, 500, with 02:30, which is 150 seconds as
		// minutes and seconds.
		Singleton<ScoreStats>.Instance.SetTodayScore(500, 120, 150);
		Do("tap CardDeck", "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiScoreBtn");
		UIDaily2 board = UIControl.uiControl.uiDaily2;
		Assert.True(board.IsShowing());
		// Rows run from the highest score down, and unused rows show "--".
		Assert.Equal(new[] { "500", "300", "--" }, board.todayItemList.Take(3).Select(i => i.uiScore.text));
		Assert.True(board.todayItemList[0].uiBestGo.activeSelf && !board.todayItemList[1].uiBestGo.activeSelf);
		Assert.Equal(new[] { "500", "--" }, board.day7ItemList.Take(2).Select(i => i.uiScore.text));
		Assert.True(board.uiCrown01.value && !board.uiCrown03.value && board.uiDay7Record[0].activeSelf);
		// One scored day of seven fills a seventh of the bar.
		Assert.Equal(1f / 7f, board.uiDay7Bar.value);
		Assert.Equal(new[] { "500", "02:30", "90" }, new[] { board.uiTodayTipScore.text, board.uiTodayTipTime.text, board.uiTodayTipMoves.text });

		Do("click UIControl/uiDaily2/uiNewGameBtn");
		Assert.False(board.IsShowing());
		Assert.True(Player.RunUntil(Host.Dealt, 60f));
		// The new game starts clean: no recorded moves and 24 cards in the deck, 52 minus the 28
		// dealt to the seven piles.
		Assert.Equal(0, Singleton<MoveHistory>.Instance.Count());
		Assert.Equal(24, Host.Slot("CardDeck").Count());

		Do("click " + Bottom + "uiRankBtn", "click " + Daily + "uiLeaderButton");
		Assert.True(board.IsShowing());
	}

	[Fact]
	public void ScoreBoardShownAgainMovesTheWeeksRecordAndEmptiesRowsOfAnotherDay()
	{
		string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-M-d"), today = DateTime.Now.ToString("yyyy-M-d");
		// The week starts yesterday: index 0 is yesterday with 500, index 1 today with 300.
		List<ScoreData> week = Enumerable.Range(-1, 7).Select(i => new ScoreData { date = DateTime.Now.AddDays(i).ToString("yyyy-M-d") }).ToList();
		week[0].score = 500;
		week[1].score = 300;
		// The player is started before the prefs are set, and Boot then loads the saved week and
		// today's list.
		Player.Start(RuntimePlatform.Android, Host.FindAssets(), data);
		PlayerPrefs.SetString("day7Status", JsonConvert.SerializeObject(week));
		PlayerPrefs.SetString("scoreDataList", JsonConvert.SerializeObject(new[] { new ScoreData { score = 300, date = today }, new ScoreData { score = 250, date = today } }));
		Boot();
		string[] open = { "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiScoreBtn" };
		Do(open);
		UIDaily2 board = UIControl.uiControl.uiDaily2;
		// Yesterday's 500 shows as the week's record, not as a toggle.
		Assert.True(board.uiDay7Record[0].activeSelf && !board.uiDay7Toggle[0].gameObject.activeSelf);
		Do("click UIControl/uiDaily2/uiConfirmBtn");
		// A new 700 beats 500, so on the next show yesterday turns into a checked toggle and today
		// holds the record.
		Singleton<ScoreStats>.Instance.SetTodayScore(700, 80, 100);
		Do(open);
		Assert.True(board.uiDay7Toggle[0].gameObject.activeSelf && board.uiDay7Toggle[0].value && !board.uiDay7Record[0].activeSelf);
		Assert.True(board.uiDay7Record[1].activeSelf && !board.uiDay7Toggle[1].gameObject.activeSelf);
		Assert.Equal(new[] { "700", "300", "250" }, board.todayItemList.Take(3).Select(i => i.uiScore.text));

		// The next day, today's list is empty again.
		Do("click UIControl/uiDaily2/uiConfirmBtn");
		// Once every saved score is dated yesterday, today's list is empty and every row shows
		// "--".
		Singleton<ScoreStats>.Instance.scoreDataList.ForEach(d => d.date = yesterday);
		Do(open);
		Assert.All(board.todayItemList, i => Assert.Equal("--", i.uiScore.text));
	}

	[Fact]
	public void StatisticsShowWinsAndGivenUpGamesAndResetOnYesOnly()
	{
		WinNearlyWonGame();
		// Best moves are read now, before the next games.
		int moves = Singleton<Stats>.Instance.moves;
		// A game counts only once a card has moved: the untouched deal after the win is replaced
		// without counting, while the one with a deck tap counts as given up, giving two played,
		// one won, 50% and a streak of 0.
		Do("click GameControl/uiGameWin/uiCloseBtn", "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiNewGameBtn");
		Do("tap CardDeck", "click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiNewGameBtn");
		Do("click " + Bottom + "uiGameBtn", "click " + Bottom + "uiGameTipBox/uiStatsBtn");
		UIStatistics stats = UIControl.uiControl.bottom.uiStatistics;
		Assert.True(stats.IsShowing());
		// Index 0 holds the draw-1 figures and index 2 the totals; nothing was played in the mode
		// at index 1.
		string[] shown = { stats.uiPlayed[0].text, stats.uiWon[0].text, stats.uiWinPercentage[0].text, stats.uiStreak[0].text, stats.uiBestMoves[0].text };
		Assert.Equal(new[] { "2", "1", "50%", "0", moves.ToString() }, shown);
		Assert.Equal(new[] { "2", "1", "50%", moves.ToString() }, new[] { stats.uiPlayed[2].text, stats.uiWon[2].text, stats.uiWinPercentage[2].text, stats.uiBestMoves[2].text });
		Assert.Equal("0", stats.uiPlayed[1].text);

		Do("click " + Bottom + "uiStatistics/uiResetBtn");
		Assert.Equal(UIConstantString.STATS_RESET_TIP, UIControl.uiControl.uiQuitWindow.uiText.text);
		// No keeps both the labels and the stored stats.
		Do("click UIControl/uiQuitWindow/uiNoBtn");
		Assert.Equal("2", stats.uiPlayed[0].text);
		Assert.Equal(2, Singleton<TotalStats>.Instance.GetDraw1Stats().gamePlayed);
		Do("click " + Bottom + "uiStatistics/uiResetBtn", "click UIControl/uiQuitWindow/uiYesBtn");
		Assert.Equal("0", stats.uiPlayed[0].text);
		Assert.Equal(0, Singleton<TotalStats>.Instance.GetTotalStats().gamePlayed);
	}

	[Fact]
	public void DataDailyKeepsMonthsApartCrownsTheFirstSolveOnlyAndTopsStrictly()
	{
		Boot();
		// Two scores for the same day: only the first solve adds a crown, so the count stays 2,
		// while the stored score is the later 100.
		Days.SetTodayScore(2025, 3, 5, 200);
		Days.SetTodayScore(2025, 3, 5, 100);
		Days.SetTodayScore(2025, 3, 31, 300);
		Assert.Equal(2, Days.allTimeCrown);
		Assert.Equal(100, Days.GetScore(2025, 3, 5));
		Assert.Equal(2, Days.GetCompleteCount(2025, 3));
		Assert.False(Days.Solved(2025, 4, 5) || Days.Solved(2024, 3, 5) || Days.Solved(2025, 3, 6));
		// TopScoreInMonth is strict: 300, equal to the best, is not a top, and 301 is.
		Assert.False(Days.TopScoreInMonth(2025, 3, 300));
		Assert.True(Days.TopScoreInMonth(2025, 3, 301));

		// After a reboot the crowns and scores read back the same, and another month has no
		// solves.
		Boot();
		Assert.Equal(2, Days.allTimeCrown);
		Assert.Equal(300, Days.GetScore(2025, 3, 31));
		Assert.Equal(0, Days.GetCompleteCount(2025, 4));
	}

	[Theory]
	[InlineData("100 200 0 0 0 0 0", 2, true)]
	[InlineData("100 0 0 0 0 0 0", 2, false)]
	[InlineData("1 1 1 1 1 1 1", 7, false)]
	public void ScoreStatsKeepTheWeekUntilADayIsMissedOrItEndsAndListTodayNewestFirst(string scores, int todaySlot, bool kept)
	{
		// Slot i is dated i - todaySlot days from today. The first case starts two days ago with
		// each past day scored, so it is kept. The second missed yesterday (0 in slot 1). The
		// third started seven days ago and has ended. Both of those reset the week to start today
		// with zeros and clear today's list.
		List<ScoreData> week = scores.Split(' ').Select((s, i) => new ScoreData { score = int.Parse(s), date = DateTime.Now.AddDays(i - todaySlot).ToString("yyyy-M-d") }).ToList();
		// An entry dated yesterday in today's list; it stays only when the week is kept.
		List<ScoreData> earlier = new List<ScoreData> { new ScoreData { score = 900, date = DateTime.Now.AddDays(-1).ToString("yyyy-M-d") } };
		Player.Start(RuntimePlatform.Android, Host.FindAssets(), data);
		PlayerPrefs.SetString("day7Status", JsonConvert.SerializeObject(week));
		PlayerPrefs.SetString("scoreDataList", JsonConvert.SerializeObject(earlier));
		Boot();
		ScoreStats stats = Singleton<ScoreStats>.Instance;
		string today = DateTime.Now.ToString("yyyy-M-d");
		if (kept)
		{
			Assert.Equal(week.Select(d => d.date + " " + d.score), stats.day7Status.Select(d => d.date + " " + d.score));
			Assert.Single(stats.scoreDataList);
		}
		else
		{
			Assert.Equal(today, stats.day7Status[0].date);
			Assert.All(stats.day7Status, d => Assert.Equal(0, d.score));
			Assert.Empty(stats.scoreDataList);
		}

		stats.SetTodayScore(300, 1, 1);
		stats.SetTodayScore(500, 1, 1);
		stats.SetTodayScore(400, 1, 1);
		// Today's list comes back highest score first, whatever the order the scores were set in.
		Assert.Equal(new[] { 500, 400, 300 }, stats.GetTodayTopScore().Select(d => d.score));
		Assert.Equal(500, stats.GetTodayHighScore().score);
	}

	[Fact]
	public void TotalStatsCountStreaksSeedBestsFromZeroAndCombineBothModes()
	{
		Boot();
		TotalStats stats = Singleton<TotalStats>.Instance;
		// The totals are cleared first, so the counts below start at zero.
		stats.ResetData();
		stats.SetGameStats(1, true, 500, 120, 300);
		Assert.Equal(1, stats.GetDraw1Stats().winningStreak);
		stats.SetGameStats(1, true, 400, 100, 350);
		Assert.Equal(2, stats.GetDraw1Stats().winningStreak);
		// A quick loss in few moves sets no best.
		stats.SetGameStats(1, false, 50, 10, 20);
		TotalStats.Stats draw1 = stats.GetDraw1Stats();
		// Bests come from wins only: fewest moves 100, top score 500, shortest time 300; the
		// cumulative score adds all three games, 500 + 400 + 50 = 950, and the loss resets the
		// streak to 0.
		Assert.Equal(new[] { 0, 100, 500, 300, 950 }, new[] { draw1.winningStreak, draw1.bestMoves, draw1.bestScore, draw1.bestTime, draw1.cumulativeScore });
		// Two won of three gives 66.67%, rounded to two decimals.
		Assert.Equal("66.67%", draw1.WinPercentage());

		TotalStats.Stats total = stats.GetTotalStats();
		// Draw-3 has no time yet and prints "--:--"; its zero bests do not pull the total's best
		// moves or time down to 0.
		Assert.Equal(new object[] { 3, 100, 300, "--:--" }, new object[] { total.gamePlayed, total.bestMoves, total.bestTime, stats.GetDraw3Stats().BestTime() });
		stats.SetGameStats(3, true, 700, 90, 400);
		total = stats.GetTotalStats();
		// After a draw-3 win: 4 played, 3 won, streak 1, best moves 90, best score 700, best time
		// still 300, cumulative 950 + 700 = 1650.
		Assert.Equal(new[] { 4, 3, 1, 90, 700, 300, 1650 }, new[] { total.gamePlayed, total.gameWon, total.winningStreak, total.bestMoves, total.bestScore, total.bestTime, total.cumulativeScore });
		Assert.Equal("75%", total.WinPercentage());
		// One won of six is 16.67%; with nothing played the rate is "0%".
		Assert.Equal("16.67%", new TotalStats.Stats { gamePlayed = 6, gameWon = 1 }.WinPercentage());
		Assert.Equal("0%", new TotalStats.Stats().WinPercentage());
	}

	[Theory]
	[InlineData(DayOfWeek.Saturday, 31)]
	public void CalendarPlacesAMonthsDaysFromItsFirstWeekday(DayOfWeek firstDay, int length)
	{
		// Steps back a month at a time from this one until a month starts on the given weekday and
		// has the given length, skipping this month of earlier years.
		DateTime month = Today.AddDays(1 - Today.Day);
		do
		{
			month = month.AddMonths(-1);
		}
		while (month.DayOfWeek != firstDay || DateTime.DaysInMonth(month.Year, month.Month) != length || month.Month == Today.Month);
		Boot();
		Days.SetTodayScore(month.Year, month.Month, 1, 100);
		Days.SetTodayScore(month.Year, month.Month, length, 200);
		// Setting the showing month beforehand makes the calendar open on it.
		Days.showingYear = month.Year;
		Days.showingMonth = month.Month;
		Do("click " + Bottom + "uiRankBtn");
		int first = (int)firstDay;
		// 42 cells, six weeks of seven: cells before the first weekday and after the last day are
		// hidden; with Saturday (6), day 1 sits in cell 6 and day 31 in cell 36.
		for (int i = 0; i < 42; i++)
		{
			UIDate cell = Calendar.dateList[i];
			bool inMonth = i >= first && i < first + length;
			Assert.Equal(inMonth, cell.gameObject.activeSelf);
			Assert.True(!inMonth || (cell.day == i - first + 1 && cell.clickable));
		}
		Assert.True(Calendar.dateList[first].uiIconCrown.activeSelf);
		Assert.True(Calendar.dateList[first + length - 1].uiIconPlatinumCrown.activeSelf);
		// For that month the title names day length - 1, here 30.
		Assert.Equal(month.ToString("MMMM") + " " + (length - 1), Calendar.uiDayTitle.text);
	}
}
