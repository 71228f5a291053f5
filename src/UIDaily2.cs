/*
 * Runs the daily-challenge dialog with a today tab and a seven-day tab, both filled from the
 * ScoreStats singleton. Awake builds one row item under each slot object and wires the buttons,
 * tabs and tip press; Start and OnShow then refresh the top lists, the seven-day bar and the
 * best-of-today tip. Awake must run before any refresh because the refresh methods index the item
 * lists it creates. Closing always goes through OnClose, optionally after arranging a new game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolviVex;

public class UIDaily2 : UIDialog
{
	private void Awake()
	{
		foreach (UIToggle toggle in this.uiTabToggle)
		{
			EventDelegate.Add(toggle.onChange, this.OnToggleChange);
		}
		// Row items are created once, one per slot at the same index and numbered from 1; later
		// refreshes only change their contents.
		this.todayItemList = new List<UIDaily2Item>();
		for (int i = 0; i < this.todayList.Count; i++)
		{
			UIDaily2Item item = UIDaily2Item.Create(this.todayList[i].transform);
			this.todayItemList.Add(item);
			item.SetEmpty();
			item.SetNum(i + 1);
		}
		this.day7ItemList = new List<UIDaily2Item>();
		for (int j = 0; j < this.day7List.Count; j++)
		{
			UIDaily2Item item = UIDaily2Item.Create(this.day7List[j].transform);
			this.day7ItemList.Add(item);
			item.SetEmpty();
			item.SetNum(j + 1);
		}
		this.uiCrown01.value = false;
		this.uiCrown03.value = false;
		this.uiCrown07.value = false;
		EventDelegate.Add(this.uiConfirmBtn.onClick, this.OnConfirmBtn);
		EventDelegate.Add(this.uiNewGameBtn.onClick, this.OnNewGameBtn);
		UIEventListener.Get(this.uiTipBGGo).onPress += this.OnTipBGPress;
	}

	private void Start()
	{
		this.RefreshTopList();
		this.Refresh7DaysBar();
		this.RefreshTodayTip();
		this.RefreshDay7TopList();
		// The dialog opens on the today tab; OnToggleChange shows only the panel of the selected
		// tab.
		this.uiTabToggle[0].value = true;
	}

	protected override void OnShow()
	{
		this.RefreshTopList();
		this.Refresh7DaysBar();
		this.RefreshTodayTip();
		this.RefreshDay7TopList();
		// The tip starts hidden on each showing and appears only while its background is pressed.
		this.uiTodayTipGo.SetActive(false);
	}

	private void RefreshTodayTip()
	{
		this.uiTodayTipDate.text = DateTime.Now.ToString("yyyy-M-d");
		this.uiTodayTipScore.text = "--";
		this.uiTodayTipTime.text = "--";
		this.uiTodayTipMoves.text = "--";
		List<ScoreData> todayTopScore = Singleton<ScoreStats>.Instance.GetTodayTopScore();
		if (todayTopScore.Count > 0)
		{
			// -1 marks no value yet, so the first entry sets all three; after that score keeps the
			// maximum and time and moves keep the minimum, each on its own, so the figures can
			// come from different games, e.g. (500, 120 s, 80 moves) and (400, 90 s, 95 moves)
			// show 500, 90 s and 80 moves.
			int bestScore = -1;
			int bestTime = -1;
			int bestMoves = -1;
			foreach (ScoreData scoreData in todayTopScore)
			{
				if (bestScore == -1 || scoreData.score > bestScore)
				{
					bestScore = scoreData.score;
				}
				if (bestTime == -1 || scoreData.time < bestTime)
				{
					bestTime = scoreData.time;
				}
				if (bestMoves == -1 || scoreData.moves < bestMoves)
				{
					bestMoves = scoreData.moves;
				}
			}
			this.uiTodayTipScore.text = bestScore.ToString();
			this.uiTodayTipTime.text = Utils.FormatTime(bestTime);
			this.uiTodayTipMoves.text = bestMoves.ToString();
		}
	}

	private void RefreshTopList()
	{
		List<ScoreData> todayTopScore = Singleton<ScoreStats>.Instance.GetTodayTopScore();
		Debug.Log("todayTopList.Count = " + todayTopScore.Count + ", todayList.Count = " + this.todayList.Count);
		// Extra scores beyond the available slots are ignored; slots without a score show "--",
		// whatever an earlier showing put there.
		this.todayItemList.ForEach(item => item.SetEmpty());
		for (int i = 0; i < todayTopScore.Count; i++)
		{
			if (i >= this.todayList.Count)
			{
				break;
			}
			UIDaily2Item item = this.todayItemList[i];
			Debug.Log("UIDaily2Item item == null ? " + (item == null));
			// Only the first row gets the best marker.
			bool best = i == 0;
			item.SetData(todayTopScore[i].date, todayTopScore[i].score, best);
		}
	}

	/// <summary>
	/// Fills rows in order until a day with score 0, read as the end of the data; it indexes the
	/// returned list by row, so it expects at least as many entries as rows.
	/// </summary>
	private void RefreshDay7TopList()
	{
		List<ScoreData> day7TopList = Singleton<ScoreStats>.Instance.Get7DaysTopScore();
		for (int i = 0; i < this.day7ItemList.Count; i++)
		{
			if (day7TopList[i].score == 0)
			{
				break;
			}
			UIDaily2Item item = this.day7ItemList[i];
			Debug.Log("UIDaily2Item item == null ? " + (item == null));
			bool best = i == 0;
			item.SetData(day7TopList[i].date, day7TopList[i].score, best);
		}
	}

	private void Refresh7DaysBar()
	{
		// Clears all markers and crowns before reapplying them, since this runs again on every
		// OnShow.
		foreach (UIToggle toggle in this.uiDay7Toggle)
		{
			toggle.value = false;
			toggle.gameObject.SetActive(true);
		}
		this.uiCrown01.value = false;
		this.uiCrown03.value = false;
		this.uiCrown07.value = false;
		foreach (GameObject record in this.uiDay7Record)
		{
			record.SetActive(false);
		}
		List<ScoreData> status = Singleton<ScoreStats>.Instance.Get7DaysStatus();
		int bestIndex = -1;
		int bestScore = 0;
		int playedDays = 0;
		for (int i = 0; i < status.Count; i++)
		{
			if (i >= this.day7List.Count)
			{
				break;
			}
			ScoreData scoreData = status[i];
			// Crowns mark whether days 1, 3 and 7 of the status list, indices 0, 2 and 6, have a
			// positive score.
			if (i == 0 && scoreData.score > 0)
			{
				this.uiCrown01.value = true;
			}
			if (i == 2 && scoreData.score > 0)
			{
				this.uiCrown03.value = true;
			}
			if (i == 6 && scoreData.score > 0)
			{
				this.uiCrown07.value = true;
			}
			this.uiDay7Toggle[i].value = (scoreData.score > 0);
			if (scoreData.score > 0)
			{
				// The strict comparison keeps the earliest day when two days tie for best score.
				if (scoreData.score > bestScore)
				{
					bestIndex = i;
					bestScore = scoreData.score;
				}
				playedDays++;
			}
		}
		if (bestIndex != -1)
		{
			// The best day swaps its toggle for the record object until the next refresh.
			this.uiDay7Toggle[bestIndex].gameObject.SetActive(false);
			this.uiDay7Record[bestIndex].SetActive(true);
		}
		// Fraction of the seven days played, e.g. 3 played days give 3 / 7 ≈ 0.43; the float
		// divisor keeps it from truncating to 0.
		this.uiDay7Bar.value = playedDays / 7f;
	}

	private void OnToggleChange()
	{
		this.todayGo.SetActive(this.uiTabToggle[0].value);
		this.day7Go.SetActive(this.uiTabToggle[1].value);
		// The 30-day panel stays hidden whichever tab is chosen.
		this.day30Go.SetActive(false);
	}

	private void OnConfirmBtn()
	{
		this.OnClose();
	}

	private void OnNewGameBtn()
	{
		// The callback is stored before OnClose is called so it is in place when the dialog
		// closes, then shows the table and starts a new game.
		base.closeCallback = delegate()
		{
			GameControl.gameControl.ShowTable(true);
			GameControl.gameControl.StartNewGame();
		};
		this.OnClose();
	}

	private void OnTipBGPress(GameObject go, bool state)
	{
		if (state)
		{
			this.uiTodayTipGo.SetActive(true);
		}
		else
		{
			this.uiTodayTipGo.SetActive(false);
		}
	}

	public UIButton uiScoreBtn;

	public UIButton uiNewGameBtn;

	public UIButton uiConfirmBtn;

	public List<UIToggle> uiTabToggle;

	public List<GameObject> todayList;

	public List<GameObject> day7List;

	public List<GameObject> day30List;

	public List<UIDaily2Item> todayItemList;

	public List<UIDaily2Item> day7ItemList;

	public List<UIDaily2Item> day30ItemList;

	public GameObject todayGo;

	public GameObject day7Go;

	public GameObject day30Go;

	public UIToggle uiCrown01;

	public UIToggle uiCrown03;

	public UIToggle uiCrown07;

	public List<UIToggle> uiDay7Toggle;

	/// <summary>
	/// Parallel to uiDay7Toggle by index: the record object replaces the toggle of the best day.
	/// </summary>
	public List<GameObject> uiDay7Record;

	public UIProgressBar uiDay7Bar;

	public GameObject uiTodayTipGo;

	public GameObject uiTipBGGo;

	public UILabel uiTodayTipScore;

	public UILabel uiTodayTipTime;

	public UILabel uiTodayTipMoves;

	public UILabel uiTodayTipDate;
}
