/*
 * Animates a hint: a group of cards slides to the empty positions that sourceSlot reports, while a
 * hint object glides alongside. It runs as a small state machine that OnUpdate must tick every
 * frame. HintMove loads cards and targets and enters show_frame. The next tick schedules hint_move
 * 500 ms later, which steps every card toward its target each frame. Once all cards arrive,
 * hide_all follows after another 500 ms, fires the callback and clears everything. A pending delay
 * is kept as a millisecond deadline in tickCount, with the state to resume in delayState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintMoveCtrl
{
    /// <summary>
    /// 构造函数 Initializes a new instance of the <see cref="HintMoveCtrl"/> class.
    /// </summary>
	public HintMoveCtrl()
	{
		this.moveDelta = Vector3.zero;
		this.state = HintMoveCtrl.State.none;
	}

    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="cards">卡牌列表</param>
	public void Set(List<CardBase> cards)
	{
		// Clearing first makes a new hint replace any earlier one, including its targets, its
		// speed and its state.
		this.Clear();
		for (int i = 0; i < cards.Count; i++)
		{
			// Cards get consecutive depths in list order, starting at depth: 1000, 1001, and so
			// on.
			cards[i].SetDepth(this.depth + i);
			this.cardList.Add(cards[i]);
		}
	}

    /// <summary>
    /// 清理
    /// </summary>
	public void Clear()
	{
		this.cardList.Clear();
		this.movePosition.Clear();
		this.speed = 0f;
		this.state = HintMoveCtrl.State.none;
	}

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="delay">延迟</param>
	public void SetState(HintMoveCtrl.State state, int delay = 0)
	{
		this.state = state;
		// With delay 0 the state takes effect at once. Otherwise it is parked in delayState, and
		// state becomes delay until GetTickCount reaches tickCount.
		if (delay > 0)
		{
			this.tickCount = this.GetTickCount() + delay;
			this.delayState = state;
			this.state = HintMoveCtrl.State.delay;
		}
	}

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="move">移动位置</param>
	public void Move(Vector3 move)
	{
		// Nothing accumulates while no cards are set.
		if (this.cardList.Count == 0)
		{
			return;
		}
		this.moveDelta += move;
	}

	/// <summary>
	/// Hints the move.
	/// </summary>
	/// <param name="cards">卡牌队列.</param>
	/// <param name="hint">指示网格.</param>
	/// <param name="callback">回调函数.</param>
	public void HintMove(List<CardBase> cards, GameObject hint, Callback<HintMoveCtrl.State> callback = null)
	{
		this.Set(cards);
		this.finCallback = callback;
		this.hintGo = hint;
		// Asks the slot for as many empty positions as there are cards. OnHintMove pairs them
		// index for index with cardList.
		this.movePosition = this.sourceSlot.GetEmptyPosition(this.cardList.Count);
		if (this.movePosition.Count > 0)
		{
			// The hint object aims at the first target's x, lowered by half the vertical span,
			// with z set to 0. For example, targets at y=100 and y=40 give a spread of 60 and a
			// hint y of 70.
			this.hintMovePosition = new Vector3(this.movePosition[0].x, this.movePosition[0].y, 0f);
			float spread = System.Math.Abs(this.movePosition[this.movePosition.Count - 1].y - this.movePosition[0].y);
			this.hintMovePosition.y -= spread / 2f;
		}
		this.SetState(HintMoveCtrl.State.show_frame);
	}

	private long GetTickCount()
	{
		// DateTime ticks are 100 ns, so dividing by 10000 yields milliseconds, the unit of the
		// delays passed to SetState.
		return DateTime.Now.Ticks / 10000L;
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	public void OnUpdate()
	{
		switch (this.state)
		{
		case HintMoveCtrl.State.none:
			break;
		case HintMoveCtrl.State.delay:
			if (this.GetTickCount() >= this.tickCount)
			{
				// Called without a delay, so the parked state resumes directly.
				this.SetState(this.delayState);
			}
			break;
		case HintMoveCtrl.State.show_frame:
			// show_frame lasts a single tick and only schedules the move.
			this.SetState(HintMoveCtrl.State.hint_move, 500);
			break;
		case HintMoveCtrl.State.hint_move:
			this.OnHintMove();
			break;
		case HintMoveCtrl.State.hide_all:
			if (this.finCallback != null)
			{
				// Listeners receive State.hint_move as the finished stage. Clear then returns the
				// state to none.
				this.finCallback(HintMoveCtrl.State.hint_move);
			}
			this.Clear();
			break;
		}
	}

	private void OnHintMove()
	{
		Debug.Log("MoveCardCtrl OnUpdate cardList.Count = " + this.cardList.Count + ", movePosition.Count = " + this.movePosition.Count);
		// With no cards or no targets, the state stays hint_move and nothing moves.
		if (this.cardList.Count > 0 && this.movePosition.Count > 0)
		{
			bool isFinish = true;
			for (int i = 0; i < this.movePosition.Count; i++)
			{
				Vector3 targetPosition = this.movePosition[i];
				CardBase card = this.cardList[i];
				Vector3 cardPosition = card.GetPosition();
				// Speed is fixed once per hint, from the first card's distance: 300 units/s per
				// 128 units of distance, so that move takes about 0.43 s. For example, a distance
				// of 256 gives a speed of 600. Other cards share this speed, so cards at other
				// distances arrive at other times.
				if (this.speed == 0f)
				{
					float distance = Vector3.Distance(cardPosition, targetPosition);
					Debug.Log("distance = " + distance.ToString());
					this.speed = 300f * distance / 128f;
				}
				float step = this.speed * Time.deltaTime;
				// MoveTowards never overshoots, so each card lands exactly on its target and the
				// equality check can end the animation.
				card.SetPosition(Vector3.MoveTowards(cardPosition, targetPosition, step));
				if (card.GetPosition() != targetPosition)
				{
					isFinish = false;
				}
			}
			if (this.hintGo != null)
			{
				// The hint object moves at the card speed but does not count toward isFinish.
				float step = this.speed * Time.deltaTime;
				this.hintGo.transform.localPosition = Vector3.MoveTowards(this.hintGo.transform.localPosition, this.hintMovePosition, step);
			}
			if (isFinish)
			{
				this.SetState(HintMoveCtrl.State.hide_all, 500);
			}
		}
	}

	public List<CardBase> cardList = new List<CardBase>();

	public float speed;

	private Vector3 moveDelta;

	public List<Vector3> movePosition = new List<Vector3>();

	public HintMoveCtrl.State state;

	public HintMoveCtrl.State delayState;

	public int depth = 1000;

	public CardSlot sourceSlot;

	public Callback<HintMoveCtrl.State> finCallback;

	public GameObject hintGo;

	public Vector3 hintMovePosition;

	/// <summary>
	/// Millisecond deadline, on the GetTickCount scale, at which delayState resumes.
	/// </summary>
	private long tickCount;

	public enum State
	{
		none,
		delay,
		show_frame,
		hint_move,
		hide_all
	}
}
