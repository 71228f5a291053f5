/*
 * Tracks the current game's score, move count and play time, and serialises those three counters
 * to JSON. Time is the total banked in timeElapse plus the running segment since startTime, both
 * in Utils.GetUnixTime units. Reset leaves the clock paused. StartCounting, or the first AddMoves
 * while paused, opens a segment, and Pause banks it. Score moves by fixed rewards and penalties,
 * with subtractions floored at 0, plus a win bonus.
 */
using Newtonsoft.Json;
using UnityEngine;
using SolviVex;

/// <summary>
/// 游戏统计数据
/// </summary>
public class Stats : Singleton<Stats>
{
	public string saveDataName
	{
		get
		{
			return "Stats";
		}
	}

    /// <summary>
    /// 分数
    /// </summary>
	public int score { get; private set; }

    /// <summary>
    /// 操作次数
    /// </summary>
	public int moves { get; private set; }

    /// <summary>
    /// 花费时间
    /// </summary>
	public int timeElapse { get; private set; }

    /// <summary>
    /// 时间表示
    /// </summary>
	public string time
	{
		get
		{
			// Before any segment starts, or while paused, the last formatted text is returned
			// unchanged. It was refreshed only by the last read of this property.
			if (this.startTime == 0)
			{
				return this.lastFormatTime;
			}
			if (this.pause)
			{
				return this.lastFormatTime;
			}
			this.UpdateTime();
			return this.lastFormatTime;
		}
	}

    /// <summary>
    /// 暂停计时
    /// </summary>
	public bool pause { get; private set; }

	private void Awake()
	{
		this.Reset();
	}

	private void Debug()
	{
		this.score = 608;
		this.moves = 349;
		this.startTime = Utils.GetUnixTime();
		this.timeElapse = 333;
	}

	private void UpdateTime()
	{
		// Banked plus running time: startTime 1000, now 1030 and timeElapse 60 give 90.
		this.lastFormatTime = Utils.FormatTime(Utils.GetUnixTime() - this.startTime + this.timeElapse);
	}

    /// <summary>
    /// 转为json字符串
    /// </summary>
    /// <returns>json字符串</returns>
	public string ToJsonString()
	{
		Stats.StatsData data = new Stats.StatsData
		{
			moves = this.moves,
			score = this.score,
			timeElapse = this.timeElapse
		};
		return JsonConvert.SerializeObject(data);
	}

    /// <summary>
    /// 从json字符串初始化
    /// </summary>
    /// <param name="data">json字符串</param>
	public void FromJsonString(string data)
	{
		// Only the three counters are restored, and the displayed time is set from timeElapse.
		// startTime and pause keep their current values.
		Stats.StatsData statsData = JsonConvert.DeserializeObject<Stats.StatsData>(data);
		this.lastFormatTime = "00:00";
		this.moves = statsData.moves;
		this.score = statsData.score;
		this.timeElapse = statsData.timeElapse;
		this.lastFormatTime = Utils.FormatTime(this.timeElapse);
	}

    /// <summary>
    /// 添加操作次数
    /// </summary>
	public void AddMoves()
	{
		// The first move of a paused game also starts the clock.
		if (this.pause)
		{
			this.StartCounting();
		}
		this.moves++;
	}

    /// <summary>
    /// 去卡槽
    /// </summary>
    /// <returns>分数增加数</returns>
	public int Move2Site()
	{
		this.score += 10;
		return 10;
	}

    /// <summary>
    /// 减少分数
    /// </summary>
    /// <param name="s"></param>
	public void MinusScore(int s)
	{
		this.score -= s;
		// Floors at 0: a score of 7 minus 10 becomes 0.
		if (this.score < 0)
		{
			this.score = 0;
		}
	}

    /// <summary>
    /// 移走卡槽
    /// </summary>
    /// <returns>分数增加数</returns>
	public int MoveOutSite()
	{
		this.score -= 10;
		if (this.score < 0)
		{
			this.score = 0;
		}
		// Reports -10 even when the floor made the actual drop smaller.
		return -10;
	}

    /// <summary>
    /// 翻牌
    /// </summary>
    /// <returns></returns>
	public int FlipCard()
	{
		this.score += 5;
		return 5;
	}

    /// <summary>
    /// 拿牌
    /// </summary>
    /// <returns></returns>
	public int DrawCard()
	{
		this.score += 5;
		return 5;
	}

	public void StartCounting()
	{
		// Overwrites startTime, so calling this while already counting discards the unbanked
		// segment.
		this.startTime = Utils.GetUnixTime();
		this.pause = false;
	}

	public void SetWin()
	{
		// Guards against dividing by zero; the score stays unchanged.
		if (this.timeElapse == 0 || this.moves == 0)
		{
			this.score += 0;
		}
		else
		{
			// Integer division truncates each term. timeElapse 100 gives 300/100*80 = 240, and
			// moves 60 gives 52/60 = 0, adding nothing. Above 300 time units or 52 moves a term
			// adds nothing. Only banked time counts, so Pause must run first to include the
			// current segment.
			this.score = this.score + 300 / this.timeElapse * 80 + 52 / this.moves * 300;
		}
	}

    /// <summary>
    /// 暂停
    /// </summary>
	public void Pause()
	{
		// Nothing is banked before counting has ever started, while startTime is 0.
		if (this.startTime != 0 && !this.pause)
		{
			// Banks the running segment into timeElapse, once.
			this.timeElapse += Utils.GetUnixTime() - this.startTime;
		}
		this.pause = true;
	}

	public void Reset()
	{
		// A reset game starts paused, waiting for StartCounting or AddMoves.
		this.pause = true;
		this.score = 0;
		this.moves = 0;
		this.startTime = 0;
		this.timeElapse = 0;
		this.lastFormatTime = "00:00";
	}

	private string lastFormatTime;

	private int startTime;

    /// <summary>
    /// 统计数据
    /// </summary>
	public class StatsData
	{
        public int score;

        public int moves;

        public int timeElapse;
	}
}
