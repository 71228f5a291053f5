/*
 * Stores one score per day, grouped by month, under the GameSaveData key "year_month" as a JSON
 * list of 31 integers, and keeps a dictionary cache of loaded months. A score of 0 means the day
 * is unsolved. Every public query goes through CacheMonthData, and when the month is missing it
 * saves a zeroed month first. allTimeCrown counts the times a day's score goes from zero to a
 * saved value, and it is stored under its own key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DataDaily : Singleton<DataDaily>
{
	/// <summary>
	/// Each list here is the same object that later saves write back, so an edit to it is both
	/// cached and saved.
	/// </summary>
	private Dictionary<string, List<int>>	cachedScores = new Dictionary<string, List<int>>();
	public int showingMonth;
	public int showingYear;
	public int allTimeCrown { get; private set; }

	private void Awake()
	{
		// Load all time crown
		string jStr = Singleton<GameSaveData>.Instance.Load("allTimeCrown");
		// On the first run a 0 is written, so later loads find a value.
		if (string.IsNullOrEmpty(jStr))
		{
			allTimeCrown = 0;
			string save = Newtonsoft.Json.JsonConvert.SerializeObject(allTimeCrown);
			Singleton<GameSaveData>.Instance.Save("allTimeCrown", save);
		}
		else
		{
			allTimeCrown = JsonConvert.DeserializeObject<int>(jStr);
		}

		// Update and load this month
		showingYear = 0;
		showingMonth = 0;
	}

	private void InitMonthData(int year, int month)
	{
		List<int> monthScore = new List<int>();
		// Every month gets 31 slots, so index day - 1 is valid for any day from 1 to 31.
		for (int i = 0; i < 31; i++)
		{
			monthScore.Add (0);
		}
		string jStr = Newtonsoft.Json.JsonConvert.SerializeObject(monthScore);
		string key = GetKeyName(year, month);

		Singleton<GameSaveData>.Instance.Save(key, jStr);
		cachedScores[key] = monthScore;
	}

	// Return score of the day
	public int GetScore(int year, int month, int day)
	{
		int score = 0;

		string monthDataName = year + "_" + month;

		if(!CacheMonthData(year, month))
		{
			InitMonthData(year, month);
		}

		List<int> monthScore = cachedScores[monthDataName];
		// Days are 1-based, so day 1 reads index 0.
		score = monthScore[day - 1];

		return score;
	}

	private string GetKeyName(int year, int month)
	{
		return year + "_" + month;
	}

	// Get Data for years and month
	// 没有条目：返回false
	// 有条目：返回true, 并缓存数据
	private bool CacheMonthData(int year, int month)
	{
		string monthDataName = GetKeyName(year, month);
		if (!cachedScores.ContainsKey(monthDataName))
		{
			string jStr = Singleton<GameSaveData>.Instance.Load(monthDataName);
			if (string.IsNullOrEmpty(jStr))
			{
				return false;
			}
			cachedScores[monthDataName] = JsonConvert.DeserializeObject<List<int>>(jStr);
		}

		return true;
	}

	// Return whether score is the top of the month
	public bool TopScoreInMonth(int year, int month, int score)
	{
		// 这里需要创建总条目的数据
		if(!CacheMonthData(year, month))
		{
			InitMonthData(year, month);
		}
		string monthDataName = GetKeyName(year, month);

		List<int> monthScore = cachedScores[monthDataName];
		// True only when score is strictly above every stored day. Stored scores [0, 120] with a
		// score of 120 give false, which includes the case where this score is already saved for
		// the day.
		bool isTop = true;
		foreach (int dayScore in monthScore)
		{
			if (dayScore >= score)
			{
				isTop = false;
				break;
			}
		}
		return isTop;
	}

	public bool Solved(int year, int month, int day)
	{
		if(!CacheMonthData(year, month))
		{
			InitMonthData(year, month);
		}
		string monthDataName = GetKeyName(year, month);

        var monthScore = cachedScores[monthDataName];

		// Any nonzero score counts as solved.
		return monthScore[day - 1] != 0;
	}

	public void SetTodayScore(int year, int month, int day, int score)
	{
		string monthDataName = GetKeyName(year, month);

		if (!CacheMonthData(year, month))
		{
			InitMonthData(year, month);
		}
		List<int> monthScore = cachedScores[monthDataName];

		// Check for all time crown scores
		if (monthScore[day - 1] == 0)
		{
			IncreaseAndSaveAllTimeCrown();
		}

		monthScore[day - 1] = score;
		string jStr = Newtonsoft.Json.JsonConvert.SerializeObject(monthScore);

		Debug.Log("Save monthDataName = " + monthDataName + ", jStr = " + jStr);
		Singleton<GameSaveData>.Instance.Save(monthDataName, jStr);
	}

	// Get Number of game which is complete
	public int GetCompleteCount(int year, int month)
	{
		// 这里需要创建总条目的数据
		int count = 0;
		string monthDataName = GetKeyName(year, month);
		if(!CacheMonthData(year, month))
		{
			InitMonthData(year, month);
		}

		List<int> monthScore = cachedScores[monthDataName];

		// Only positive scores count as complete.
		foreach (int dayScore in monthScore)
		{
			if (dayScore > 0)
			{
				count = count + 1;
			}
		}

		return count;
	}

	private void IncreaseAndSaveAllTimeCrown()
	{
		allTimeCrown++;
		string jStr = Newtonsoft.Json.JsonConvert.SerializeObject(allTimeCrown);
		Singleton<GameSaveData>.Instance.Save("allTimeCrown", jStr);
	}

}
