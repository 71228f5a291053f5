/*
 * Shows the pile of drawn cards face up, with the last card of cardStack on top at rightSlot. The
 * card below it sits at centerSlot, 35 units left, and all others stack at leftSlot, 70 units
 * left. Before cards arrive, CollapseCards shifts the visible pair left; after removals and undos,
 * ExpandCards slides the new last pair back out. Both shifts animate through stackMove and ask for
 * a refresh when they finish. Update runs the pending refresh and ticks both move controllers
 * every frame. RecycleCards hands the whole pile back to CardDeck and records that as a move.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDraw : CardSlot
{ 
	/// <summary>
	/// Animates only the collapse and expand shifts. It is kept apart from the inherited moveCtrl,
	/// which carries cards between slots, and Update ticks both.
	/// </summary>
	private MoveCardCtrl stackMove;		//移动牌的方法控制类
	private Vector3 leftSlot;			//卡片移动位置1
	private Vector3 centerSlot;			//卡片移动位置2
	private Vector3 rightSlot;			//卡片移动位置3

	/// <summary>
	/// 初始化CardDraw的牌
	/// </summary>
	public override void Init(GameControl ctrl, int index)
	{
		base.Init(ctrl, index); 
		type = "CardDraw";
		stackMove = new MoveCardCtrl(this);
		baseDepth = 100;

		Vector3 pos = GetPosition();

		// The three slots come from the slot's own position. With pos.x 100, center is at 65 and
		// left at 30.
		rightSlot = pos;
		centerSlot = new Vector3(pos.x-35f, pos.y, pos.z);
		leftSlot = new Vector3(pos.x-70f, pos.y, pos.z);
	}

	private void Update()
	{
		// Runs a pending refresh here and clears the flag.
		if (needRefresh) {
			Refresh();
			needRefresh = false;
		}

		if (moveCtrl != null) {
			moveCtrl.OnUpdate();
		}

		if (stackMove != null) {
			stackMove.OnUpdate();
		}
	}

	public override void SetParent(Transform parent)
	{
		base.SetParent(parent);
		
		// The slot positions depend on the slot's position, so they are computed again after
		// reparenting.
		Vector3 pos = GetPosition();
		
		rightSlot = pos;
		centerSlot = new Vector3(pos.x-35f, pos.y, pos.z);
		leftSlot = new Vector3(pos.x-70f, pos.y, pos.z);
		
		SetRefresh();
	}

	public override void AddCards(List<CardBase> cards)
	{
		for (int i=0; i<cards.Count; i++) {
			CardBase card = cards[i];
			card.Flip(true, false);
			card.SetSlot(this);
			card.clickable = false;
			cardStack.Add(card);
		}
	}

	/// <summary>
	/// 通过json数据初始化牌
	/// </summary>
	public override void FromJsonString(string data, List<CardBase> deck)
	{
		base.FromJsonString(data, deck);
		
		// Loaded cards are placed without animation. All go to leftSlot first, then the last card
		// moves to rightSlot and the one before it to centerSlot.
		foreach (CardBase card in cardStack) {
			card.SetPosition(leftSlot);
		}
		
		if (cardStack.Count > 0) {
			cardStack[cardStack.Count-1].SetPosition(rightSlot);
		}
		
		if (cardStack.Count > 1) {
			cardStack[cardStack.Count-2].SetPosition(centerSlot);
		}
	}

	/// <summary>
	/// 牌反向移动
	/// </summary>
	public override void OnReverseMove(List<CardBase> cards, bool flip)
	{
		// Shifts the currently visible pair left before the returning cards are appended and
		// animated in.
		CollapseCards(cards.Count);

		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) => {
			SetRefresh();
		});
		
		AddCards(cards);
		gameCtrl.CheckGamePoint();
	}

	/// <summary>
	/// 反转移动卡片
	/// </summary>
	public override void ReverseMove(Move move)
	{
		base.ReverseMove(move);
		
		// After the base class handles the move, the last two cards of the stack slide out to
		// right and center.
		ExpandCards(move.count);
	}

	/// <summary>
	/// 牌智能移动
	/// </summary>
	public override void SmartMove(List<CardBase> cards, CardSlot source)
	{
		CollapseCards(cards.Count);
		
		base.SmartMove(cards, source);
		
		foreach (CardBase card in cards) {
			card.Flip(true, false);
		}
	}

	/// <summary>
	/// 展开牌
	/// </summary>
	public void ExpandCards(int num)
	{
		List<CardBase> cards = new List<CardBase>();
		List<Vector3> pos = new List<Vector3>();
		if (cardStack.Count > 0) { 
			CardBase card = cardStack[cardStack.Count-1];
			cards.Add(card);
			pos.Add(rightSlot);
		}
		
		if (cardStack.Count > 1) {
			CardBase card = cardStack[cardStack.Count-2];
			cards.Add(card);
			pos.Add(centerSlot);
		}

		if (cards.Count > 0 && pos.Count > 0) {
			stackMove.MoveCards(cards, pos, (MoveCardCtrl.State state) => {
				SetRefresh();
			});
		}
	}

	/// <summary>
	///折叠牌
	/// </summary>
	public void CollapseCards(int num)
	{
		List<CardBase> cards = new List<CardBase>();
		List<Vector3> pos = new List<Vector3>();
		if (cardStack.Count > 0) { 

			// With more than one incoming card, the top card shifts 70 units to the left slot;
			// with one, it shifts 35 units to center. The card below always shifts 35. For
			// example, with the top at x 100 and num 1, it goes to 65 and the card below goes from
			// 65 to 30.
			int baseX = num > 1 ? 70 : 35;

			CardBase card = cardStack[cardStack.Count-1];
			cards.Add(card);
			Vector3 position = card.GetPosition();
			position.x -= baseX;
			pos.Add(position);
		}
		
		if (cardStack.Count > 1) {
			CardBase card = cardStack[cardStack.Count-2];
			cards.Add(card);
			Vector3 position = card.GetPosition();
			position.x -= 35f;
			pos.Add(position);
		}

		if (cards.Count > 0 && pos.Count > 0) {
			stackMove.MoveCards(cards, pos, (MoveCardCtrl.State state) => {
				SetRefresh();
			});
		}
	}

	/// <summary>
	/// 重置卡片所有属性
	/// </summary>
	public override void Refresh()
	{
		for (int i=0; i<cardStack.Count; i++) 
		{
			CardBase card = cardStack[i];
			card.SetDepth(baseDepth + i);
			// Depth rises with index, so later cards are drawn above earlier ones. Shadows are
			// hidden on all but the last three cards; with 5 cards, indices 0 and 1 lose theirs.
			if (cardStack.Count > 3 && i < cardStack.Count-3) {
				card.HideShadows();
			}
			
			card.SetPosition(leftSlot);
		}
		
		// A single card goes to rightSlot. With two or more, the next-to-last card also goes to
		// centerSlot.
		if (cardStack.Count == 1) {
			cardStack[cardStack.Count-1].SetPosition(rightSlot);
		} else if (cardStack.Count >= 2) {
			cardStack[cardStack.Count-2].SetPosition(centerSlot);
			cardStack[cardStack.Count-1].SetPosition(rightSlot);
		}

		CardBase topCard = GetTopCard();
		if (topCard != null) {
			topCard.clickable = true;
		}
		
		CardBase lastCard = GetLastCard();
		if (lastCard != null) {
			lastCard.Flip(true, false);
		}
	}

	/// <summary>
	/// 得到空置位置
	/// </summary>
	public override List<Vector3> GetEmptyPosition(int num)
	{
		// Positions are built as right, then center, then left for the rest, and the list is then
		// reversed so it ends at rightSlot. num 4 gives left, left, center, right.
		List<Vector3> rt = new List<Vector3>();
		if (num > 0) {
			rt.Add(rightSlot);
		}
		
		if (num > 1) {
			rt.Add(centerSlot);
		}
		
		for (int i=0; i<num-2; i++) {
			rt.Add(leftSlot);
		}
		
		rt.Reverse();
		
		return rt;
	}

	protected override void OnPrepareSmartMove(List<CardBase> cards, CardSlot target)
	{
		base.OnPrepareSmartMove(cards, target);
		// After the base preparation, the current last two cards of the stack are moved to right
		// and center.
		ExpandCards(2);
	}

	//点击事件
	public override bool OnTapCard(CardBase card)
	{
		CardBase topCard = GetTopCard();
		// Only the top card passes the tap on to the base handler.
		if (topCard == card) {
			base.OnTapCard(card);
		}
		return false;
	}

	//拖动放下卡片
	public override bool OnDropCard(CardBase card)
	{
		if (base.OnDropCard(card)) {
			// A successful drop slides the next pair out; a failed drop only lays the pile out
			// again.
			ExpandCards(2);
			return true;
		} 
		
		SetRefresh();
		return false;
	}

	/// <summary>
	/// 回收牌
	/// </summary>
	public void RecycleCards()
	{
		// A pile of zero or one card is left as it is.
		if (cardStack.Count <= 1) {
			return;
		}
		
		CardDeck deck = MoveRule.Instance.GetCardDeck();
		// Cards are appended in pile order. When the deck is empty, the first card of this pile
		// becomes the deck's top at index 0.
		deck.AddCards(cardStack);
		
		// The count is read before Clear empties the stack.
		Move move = Move.CreateMove(anchorIndex, deck.anchorIndex, cardStack.Count, false, 0, false);
		MoveHistory.Instance.Add(move);
		
		cardStack.Clear();
		
		SetRefresh();
	}
}
