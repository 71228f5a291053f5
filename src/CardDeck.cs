/*
 * Keeps the stock pile: every card sits at one position, and index 0 of cardStack is the top card,
 * the only one that can be clicked. A tap takes up to GameSetting.Instance.cardMode cards from the
 * front and hands them to the CardDraw slot through SmartMove. It then records the move in
 * MoveHistory and checks the game point. When the pile is empty, releasing a press asks CardDraw
 * to recycle its cards back here. Undo goes through OnReverseMove, which puts cards back at the
 * front.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDeck :CardSlot
{
	public CardDeck () 
	{
	}

	public override void Init(GameControl ctrl, int anchorIndex)
	{
		base.Init(ctrl, anchorIndex); 
		type = "CardDeck";
	}

	//牌初始方法
	public void InitAnchor(List<CardBase> cards)
	{
		cardStack.Clear();
		AddCards(cards);
		SetRefresh();
	}

	//更新牌的显示属性
	public override void Refresh()
	{
		Vector3 position = GetPosition();
		// All cards get the same position and depth and are made unclickable. The top card is then
		// raised one depth step and made the only clickable one.
		for(int i=0;i<cardStack.Count;i++)
		{
			CardBase card = cardStack[i];
			card.SetPosition(position);
			card.SetDepth(baseDepth);
			card.clickable = false;
			card.HideShadows();
		}
		CardBase topCard = GetTopCard();
		if (topCard != null) {
			topCard.SetDepth(baseDepth+1);
			topCard.clickable = true;
			topCard.Flip(false,false);
		}
	}

	public override CardBase GetTopCard()
	{
		if (cardStack.Count == 0) return null;
		// The top is the front of the list, not its end, so draws and undos both work at index 0.
		return cardStack[0];
	}

	public override List<Vector3> GetEmptyPosition(int num)
	{
		List<Vector3> rt = new List<Vector3>();
		Vector3 position = GetPosition();
		for (int i=0; i<num; i++) {
			rt.Add(position);
		}
		return rt;
	}

	public override void OnReverseMove(List<CardBase> cards, bool flip)
	{
		Debug.Log("Card Deck OnReverseMove cards.Count = " + cards.Count + ", flip = " + flip);
		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) => {
			SetRefresh();
		});
		
		foreach (CardBase card in cards) {
			card.SetSlot(this);
			// Each card is inserted at index 0 in turn, which reverses their order. Cards A, B end
			// up as B, A, with B on top.
			cardStack.Insert(0, card);
		}
		
		
		gameCtrl.CheckGamePoint();
	}

	public override void AddCards(List<CardBase> cards)
	{
		for (int i=0; i<cards.Count; i++) 
		{
			CardBase card = cards[i];
			card.SetSlot(this);
			card.Flip(false, false);
			card.clickable = false;
			cardStack.Add(card);
		}
	}

	/// <summary>
	/// 抽牌
	/// </summary>
	public override bool OnTapCard(CardBase card)
	{
		// The draw takes cardMode cards, or every remaining card if fewer are left. With cardMode
		// 3 and 2 cards left, drawCount is 2 and the three-card sound plays; with 1 left it is 1
		// and the single-card sound plays.
		if (cardStack.Count > 0) {
			
			//按设置的抽牌模式抽牌，如果只有一张则抽一张，否则设置的数量为准
			int drawCount = cardStack.Count >= GameSetting.Instance.cardMode ? GameSetting.Instance.cardMode : cardStack.Count;

			//判断播放抽牌声音
			if (drawCount == 1) {
				SoundManager.Instance.PlaySound("draw_card1-wav");
			} else {
				SoundManager.Instance.PlaySound("draw_card3-wav");
			}
			
			List<CardBase> list = new List<CardBase>();
			for (int i=0; i<drawCount; i++) 
			{
				list.Add(cardStack[i]);
			}
			
			// The drawn cards leave cardStack before SmartMove starts moving them to CardDraw.
			cardStack.RemoveRange(0, drawCount);
			
			CardDraw draw = MoveRule.Instance.GetCardDraw();
			draw.SmartMove(list, this);
			
			Move move = Move.CreateMove(anchorIndex, draw.anchorIndex, list.Count, false, 0, true);
			MoveHistory.Instance.Add(move);
			
			gameCtrl.CheckGamePoint();
			
			SetRefresh();
		}
		return false;
	}

	/// <summary>
	/// 当牌库中没有牌的时候，点击后进行回收操作,state为true为按下，false为弹起
	/// </summary>
	public void OnPress(bool state)
	{
		// Acts only on release (state false), and only when the pile is empty.
		if (cardStack.Count == 0 && state == false) {
			MoveRule.Instance.GetCardDraw().RecycleCards();
			SetRefresh();
		}
	}

	public override void OnDragCard(CardBase card)
	{
	}

	public override void OnDraging(CardBase card, Vector2 delta)
	{
	}

	public override bool OnDropCard(CardBase card)
	{
		return false;
	}
}
