using System;
using Newtonsoft.Json;
using UnityEngine;
using SolviVex;

/// <summary>
/// 
/// 总共统计数据
/// </summary>
public class TotalStats : Singleton<TotalStats>
{
    /// <summary>
    /// 统计
    /// </summary>
	private void Awake()
	{
		// A missing record is replaced by empty stats and saved at once, so both keys exist after
		// startup.
		string draw1Json = Singleton<GameSaveData>.Instance.Load("draw1ModelStats");
		if (string.IsNullOrEmpty(draw1Json))
		{
			this.ResetDraw1Data();
		}
		else
		{
			this.draw1ModelStats = JsonConvert.DeserializeObject<TotalStats.Stats>(draw1Json);
		}
		string draw3Json = Singleton<GameSaveData>.Instance.Load("draw3ModelStats");
		if (string.IsNullOrEmpty(draw3Json))
		{
			this.ResetDraw3Data();
		}
		else
		{
			this.draw3ModelStats = JsonConvert.DeserializeObject<TotalStats.Stats>(draw3Json);
		}
	}

    /// <summary>
    /// 获得合计统计
    /// </summary>
    /// <returns>统计数据</returns>
	public TotalStats.Stats GetTotalStats()
	{
		// Combined view of both modes. Counts and cumulative score are summed, streak and best
		// score take the larger value, and best moves takes the smaller one that is a record (not 0).
		TotalStats.Stats stats = new TotalStats.Stats();
		stats.gamePlayed = this.draw1ModelStats.gamePlayed + this.draw3ModelStats.gamePlayed;
		stats.gameWon = this.draw1ModelStats.gameWon + this.draw3ModelStats.gameWon;
		stats.winningStreak = ((this.draw1ModelStats.winningStreak <= this.draw3ModelStats.winningStreak) ? this.draw3ModelStats.winningStreak : this.draw1ModelStats.winningStreak);
		stats.bestMoves = ((this.draw3ModelStats.bestMoves != 0 && (this.draw1ModelStats.bestMoves == 0 || this.draw1ModelStats.bestMoves >= this.draw3ModelStats.bestMoves)) ? this.draw3ModelStats.bestMoves : this.draw1ModelStats.bestMoves);
		stats.bestScore = ((this.draw1ModelStats.bestScore <= this.draw3ModelStats.bestScore) ? this.draw3ModelStats.bestScore : this.draw1ModelStats.bestScore);
		// A best time of 0 means no record, so a mode without one is ignored. 0 and 120 give 120;
		// 90 and 120 give 90.
		if (this.draw1ModelStats.bestTime == 0 && this.draw3ModelStats.bestTime != 0)
		{
			stats.bestTime = this.draw3ModelStats.bestTime;
		}
		else if (this.draw1ModelStats.bestTime != 0 && this.draw3ModelStats.bestTime == 0)
		{
			stats.bestTime = this.draw1ModelStats.bestTime;
		}
		else if (this.draw1ModelStats.bestTime != 0 && this.draw3ModelStats.bestTime != 0)
		{
			stats.bestTime = ((this.draw1ModelStats.bestTime >= this.draw3ModelStats.bestTime) ? this.draw3ModelStats.bestTime : this.draw1ModelStats.bestTime);
		}
		else
		{
			stats.bestTime = 0;
		}
		stats.cumulativeScore = this.draw1ModelStats.cumulativeScore + this.draw3ModelStats.cumulativeScore;
		return stats;
	}

    /// <summary>
    /// 重置抽一张统计数据
    /// </summary>
	private void ResetDraw1Data()
	{
		this.draw1ModelStats = new TotalStats.Stats();
		string value = JsonConvert.SerializeObject(this.draw1ModelStats);
		Singleton<GameSaveData>.Instance.Save("draw1ModelStats", value);
	}

    /// <summary>
    /// 重置抽三张统计数据
    /// </summary>
	private void ResetDraw3Data()
	{
		this.draw3ModelStats = new TotalStats.Stats();
		string value = JsonConvert.SerializeObject(this.draw3ModelStats);
		Singleton<GameSaveData>.Instance.Save("draw3ModelStats", value);
	}

    /// <summary>
    /// 重置合计统计数据
    /// </summary>
	public void ResetData()
	{
		this.ResetDraw1Data();
		this.ResetDraw3Data();
	}

    /// <summary>
    /// 获得抽一张的统计数据
    /// </summary>
    /// <returns>统计数据</returns>
	public TotalStats.Stats GetDraw1Stats()
	{
		return this.draw1ModelStats;
	}

    /// <summary>
    /// 获得抽三张的统计数据
    /// </summary>
    /// <returns>统计数据</returns>
	public TotalStats.Stats GetDraw3Stats()
	{
		return this.draw3ModelStats;
	}

    /// <summary>
    /// 是否是新的最佳分数
    /// </summary>
    /// <param name="mode">抽牌模式</param>
    /// <param name="score">分数</param>
    /// <returns>是否是新的最佳分数</returns>
	public bool IsNewBestScore(int mode, int score)
	{
		// Mode 1 is draw-one and any other value selects draw-three, here and in the methods
		// below.
		TotalStats.Stats stats = (mode == 1) ? this.draw1ModelStats : this.draw3ModelStats;
		Debug.Log("IsNewBestScore mode = " + mode + ", score = " + score + ", stats.bestScore = " + stats.bestScore);
		// Strictly greater, so equalling the record does not count as new.
		return score > stats.bestScore;
	}

    /// <summary>
    /// 是否是新的最佳步数
    /// </summary>
    /// <param name="mode">抽牌模式</param>
    /// <param name="moves">步数</param>
    /// <returns>是否是新的最佳步数</returns>
	public bool IsNewBestMoves(int mode, int moves)
	{
		TotalStats.Stats stats = (mode == 1) ? this.draw1ModelStats : this.draw3ModelStats;
		Debug.Log("IsNewBestScore mode = " + mode + ", moves = " + moves + ", stats.bestMoves = " + stats.bestMoves);
		// 0 means no record yet, so any move count is a new best.
		return stats.bestMoves == 0 || moves < stats.bestMoves;
	}

    /// <summary>
    /// 是否是新的最佳时间
    /// </summary>
    /// <param name="mode">抽牌模式</param>
    /// <param name="time">时间</param>
    /// <returns>是否是新的最佳时间</returns>
	public bool IsNewBestTime(int mode, int time)
	{
		TotalStats.Stats stats = (mode == 1) ? this.draw1ModelStats : this.draw3ModelStats;
		Debug.Log("IsNewBestScore mode = " + mode + ", time = " + time + ", stats.bestTime = " + stats.bestTime);
		// 0 means no record yet, so any time is a new best.
		return stats.bestTime == 0 || time < stats.bestTime;
	}

    /// <summary>
    /// 设置游戏统计
    /// </summary>
    /// <param name="mode">模式</param>
    /// <param name="result">结果</param>
    /// <param name="score">分数</param>
    /// <param name="moves">步数</param>
    /// <param name="time">时间</param>
	public void SetGameStats(int mode, bool result, int score, int moves, int time)
	{
		Debug.Log("TotalStats SetGameStats mode " + mode + ", result = " + result + ", score = " + score + ", moves = " + moves + ", time = " + time);
		TotalStats.Stats stats = (mode == 1) ? this.draw1ModelStats : this.draw3ModelStats;
		// Counts are updated for every game, won or lost; best moves and best time only for a win.
		stats.gamePlayed++;
		if (result)
		{
			stats.gameWon++;
		}
		// Compares with the previous game, so lastGameResult has to be written after this check.
		if (result && stats.lastGameResult)
		{
			stats.winningStreak++;
		}
		else
		{
			// A first win starts a streak of one; a loss ends it.
			stats.winningStreak = result ? 1 : 0;
		}
		stats.lastGameResult = result;
		// An empty record takes a won game's value, even 0. After that, a 0 never replaces it.
		if (result && stats.bestMoves == 0)
		{
			stats.bestMoves = moves;
		}
		if (result && moves != 0 && stats.bestMoves > moves)
		{
			stats.bestMoves = moves;
		}
		// Seeding from 0 and then comparing strictly keeps the larger score.
		if (stats.bestScore == 0)
		{
			stats.bestScore = score;
		}
		if (score > stats.bestScore)
		{
			stats.bestScore = score;
		}
		if (result && stats.bestTime == 0)
		{
			stats.bestTime = time;
		}
		if (result && time != 0 && stats.bestTime > time)
		{
			stats.bestTime = time;
		}
		// Only the record of the mode just played is saved.
		stats.cumulativeScore += score;
		string value = JsonConvert.SerializeObject(stats);
		if (mode == 1)
		{
			Singleton<GameSaveData>.Instance.Save("draw1ModelStats", value);
		}
		else
		{
			Singleton<GameSaveData>.Instance.Save("draw3ModelStats", value);
		}
	}

	public TotalStats.Stats draw1ModelStats;

    /// <summary>
    /// 抽三张统计数据
    /// </summary>
	public TotalStats.Stats draw3ModelStats;

    /// <summary>
    /// 统计数据
    /// </summary>
	public class Stats
	{
		/// <summary>
		/// bestTime is not set here and keeps its default of 0, meaning no record.
		/// </summary>
		public Stats()
		{
			this.gamePlayed = 0;
			this.gameWon = 0;
			this.winningStreak = 0;
			this.lastGameResult = false;
			this.bestMoves = 0;
			this.bestScore = 0;
			this.cumulativeScore = 0;
		}

        /// <summary>
        /// 转为文本字符串
        /// </summary>
        /// <returns>文本字符串</returns>
		public new string ToString()
		{
			// Declared with new, so it hides object.ToString. Calls through an object reference or
			// string formatting use the default text instead.
			return "Stats gamePlayed = " + this.gamePlayed + ",gameWon = " + this.gameWon +
				",winningStreak = " + this.winningStreak + ",lastGameResult = " + this.lastGameResult +
				",bestMoves = " + this.bestMoves + ",bestScore = " + this.bestScore +
				",bestTime = " + this.bestTime + ",cumulativeScore = " + this.cumulativeScore;
		}

        /// <summary>
        /// 获得胜率
        /// </summary>
        /// <returns>胜率</returns>
		public string WinPercentage()
		{
			// The ratio is rounded to four decimals before scaling: 1 win in 3 games gives about
			// 33.33%.
			if (this.gamePlayed == 0 || this.gameWon == 0)
			{
				return "0%";
			}
			// G15 prints the 15 digits Unity's runtime did ("16.67", not "16.669999999999998").
			return (Math.Round((double)((float)this.gameWon / (float)this.gamePlayed), 4) * 100.0).ToString("G15") + "%";
		}

        /// <summary>
        /// 获得最佳时间
        /// </summary>
        /// <returns>最佳时间</returns>
		public string BestTime()
		{
			// 0 means no time has been recorded.
			if (this.bestTime == 0)
			{
				return "--:--";
			}
			return Utils.FormatTime(this.bestTime);
		}

        public int gamePlayed;

        public int gameWon;

        public int winningStreak;

        public bool lastGameResult;

        public int bestMoves;

        public int bestScore;

        public int bestTime;

        public int cumulativeScore;
	}
}
