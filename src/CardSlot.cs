/*
 * Holds one slot's stack of cards, lays the cards out and handles tap, drag and drop on them. Any
 * change only calls SetRefresh, and the next Update runs Refresh once before it ticks the
 * MoveCardCtrl. A tap takes the tapped card and every card above it and asks MoveRule for a
 * target. OnPrepareSmartMove then adds the cards to that target, pops them from this slot, flips
 * the newly exposed card and records a Move in MoveHistory. ReverseMove undoes such a record by
 * popping the cards from the receiving slot and giving them back to the source slot's
 * OnReverseMove. A drag moves the same run through moveCtrl, and OnDropCard asks MoveRule.Release
 * where the run lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CardSlot : MonoBehaviour
{
	/// <summary>
	/// Ordered from bottom to top: index 0 is what GetLastCard returns, and the last element is the
	/// top card used by GetTopCard and PopTopCard.
	/// </summary>
	public List<CardBase>	cardStack		= new List<CardBase>();
	public List<CardBase>	dragingCards	= new List<CardBase>();
	/// <summary>
	/// SetRefresh sets this so that several changes in one frame lead to a single Refresh in
	/// Update.
	/// </summary>
	protected bool			needRefresh;
	/// <summary>
	/// While true, OnTapCard ignores taps.
	/// </summary>
	protected bool			moving;
	protected MoveCardCtrl	moveCtrl;
	protected GameControl	gameCtrl;


	/// <summary>
	/// These are the vertical gaps that GetEmptyPosition leaves below a card whose flip is true and
	/// false; they stay zero unless a subclass sets them.
	/// </summary>
	public float flipCardSpace { get; protected set; }
	public float unflipCardSpace { get; protected set; }

	/// <summary>
	/// SetParent caches this from the parent; GetPosition returns it as the base for layout and for
	/// overlap tests.
	/// </summary>
	protected Vector3 parentPosition;
	protected string placeCardSound;
	protected string dropCardSound;

	/// <summary>
	/// Refresh gives card i the depth baseDepth + i, so higher cards draw on top (the third card
	/// gets 202).
	/// </summary>
	protected int baseDepth = 200;

	public enum Type
	{
		empty,
		deck,
		draw,
		site,
		anchor
	}
	
	/// <summary>
	/// Init sets this text to "CardSlot", apart from the Type enum.
	/// </summary>
	public string type { get; protected set; }
	// For Site or Anchor
	public int anchorIndex { get; set; }

	/// <summary>
	/// Instantiates the Resources prefab that matches the enum value and returns null for any value
	/// outside the enum; Init must still be called on the slot component.
	/// </summary>
	public static GameObject Create(CardSlot.Type type)
	{
		GameObject cardSlotObj = null;

		switch (type)
		{
			case Type.deck:
			{
				cardSlotObj = Object.Instantiate(Resources.Load("Prefabs/CardDeck")) as GameObject;
				break;
			}

			case Type.draw:
			{
				cardSlotObj = Object.Instantiate(Resources.Load("Prefabs/CardDraw")) as GameObject;
				break;
			}

			case Type.anchor:
			{
				cardSlotObj = Object.Instantiate(Resources.Load("Prefabs/CardAnchor")) as GameObject;
				break;
			}

			case Type.site:
			{
				cardSlotObj = Object.Instantiate(Resources.Load("Prefabs/CardSite")) as GameObject;
				break;
			}

			case Type.empty:
			{
				cardSlotObj = Object.Instantiate(Resources.Load("Prefabs/CardSlot")) as GameObject;
				break;
			}

			default:
				break;
		}

		return cardSlotObj;
	}

	/// <summary>
	/// Must run before any move, because moveCtrl stays null until now. The index becomes
	/// anchorIndex, which Move records hold and which ReverseMove uses to look up
	/// MoveRule.allCardSlot.
	/// </summary>
	public virtual void Init(GameControl ctrl, int index)
	{
		type			= "CardSlot";
		placeCardSound	= "place_card-wav";
		dropCardSound	= "place_card-wav";

		gameCtrl	= ctrl;
		anchorIndex	= index;
		
		moveCtrl	= new MoveCardCtrl(this);
	}

	void Update()
	{
		if (needRefresh)
		{
			// needRefresh is cleared only after Refresh, and Refresh runs before moveCtrl.OnUpdate
			// in the same frame.
			Refresh();
			needRefresh = false;
		}

		if (moveCtrl != null)
		{
			moveCtrl.OnUpdate();
		}
	}

	/// <summary>
	/// Serialises anchorIndex and each card's data from bottom to top, in the shape that
	/// FromJsonString reads.
	/// </summary>
	public virtual string ToJsonString()
	{
		CardSlotData cardSlotData = new CardSlotData();
		cardSlotData.anchorIndex = anchorIndex;

		foreach (var card in cardStack)
		{
			cardSlotData.cards.Add(card.ToCardData());
		}

		return Newtonsoft.Json.JsonConvert.SerializeObject(cardSlotData);

	}

	/// <summary>
	/// Finds each saved card in deck by suit and rank and applies its saved flip. The found cards
	/// are appended to the existing stack rather than replacing it. The saved anchorIndex is not
	/// applied, and the cards stay in the deck list.
	/// </summary>
	public virtual void FromJsonString(string data, List<CardBase> deck)
	{
		CardSlotData cardSlotData = Newtonsoft.Json.JsonConvert.DeserializeObject<CardSlotData>(data);


		List<CardBase> tempCardStack = new List<CardBase>();

		for (int i = 0; i < cardSlotData.cards.Count; i++)
		{
			CardBase.CardData cardData = cardSlotData.cards[i];

			CardBase cardObj = deck.Find((item) =>{
				return cardData.suit == (int)item.suit && cardData.rank == item.rank;
			});

			cardObj.Flip(cardData.flip, false);
			tempCardStack.Add(cardObj);
		}


		AddCards(tempCardStack);
		SetRefresh();
	}
	
	public virtual void SetParent(Transform parent)
	{
		// Change parent
		transform.parent		= parent;
		// Places the slot at its parent's origin with unit scale, then takes the parent's local
		// position as the layout base.
		transform.localScale	= Vector3.one;
		transform.localPosition	= Vector3.zero;
		parentPosition			= transform.parent.localPosition;
		SetRefresh();
	}

	public Vector3 GetPosition()
	{
		return parentPosition;
	}

	public void SetRefresh()
	{
		needRefresh = true;
	}

	/// <summary>
	/// Two slots count as equal when their anchorIndex values match; their cards are not compared.
	/// </summary>
	public bool EqualTo(CardSlot slot)
	{
		return anchorIndex == slot.anchorIndex;
	}

	/// <summary>
	/// Appends the cards in list order, so the last element becomes the new top card, and points
	/// each card at this slot. It does not refresh, so callers call SetRefresh.
	/// </summary>
	public virtual void AddCards(List<CardBase> cards)
	{
		for (int i = 0; i < cards.Count; ++i)
		{
			CardBase card = cards[i];
			card.SetSlot(this);
			cardStack.Add(card);
		}
	}

	/// <summary>
	/// The base layout puts every card at the same position, resets each card to idle and sets
	/// depths by stack index.
	/// </summary>
	public virtual void Refresh()
	{
		Vector3 pos = GetPosition();

		for (int i = 0; i < cardStack.Count; ++i)
		{
			CardBase card = cardStack[i];

			// Set position
			card.SetPosition(pos);
			card.SetIdle();
			card.SetDepth(baseDepth + i);
		}
	}

	public virtual CardBase GetTopCard()
	{
		if (cardStack.Count == 0)
		{
			return null;
		}

		return cardStack[cardStack.Count - 1];
	}

	/// <summary>
	/// Returns the bottom card (index 0), not the top one; returns null when the stack is empty.
	/// </summary>
	public virtual CardBase GetLastCard()
	{
		if (cardStack.Count == 0)
		{
			return null;
		}

		return cardStack[0];
	}

	public int Count()
	{
		return cardStack.Count;
	}

	public void Clear()
	{
		cardStack.Clear();
	}

	public virtual void FlipTopCard(bool flip = true)
	{
		// Override this funciton for CardDeck or CardAnchor
	}

	/// <summary>
	/// Plays the error sound and shakes the cards that could not move; the cards stay where they
	/// were.
	/// </summary>
	protected virtual void OnDenySmartMove(List<CardBase> cards)
	{
		Singleton<SoundManager>.Instance.PlaySound("card_error-wav");

		StartCoroutine(PlayShakingAni(cards));
	}

	protected IEnumerator PlayShakingAni(List<CardBase> cards)
	{
		// Starts every shake in the coroutine's first step and then yields once.
		foreach(var card in cards)
		{
			card.ShakeCard();
		}

		yield return  null;
	}

	/// <summary>
	/// Runs on the slot the cards first came from. When the move had flipped a newly exposed card,
	/// that card is turned back before AddCards, while it is still the top card.
	/// </summary>
	public virtual void OnReverseMove(List<CardBase> cards, bool flip)
	{
		if (flip)
		{
			FlipTopCard(false);
		}

		// The animation starts before the cards join cardStack, and the callback refreshes the
		// layout once it ends.
		moveCtrl.SmartMove(cards, (state) =>
		{
			SetRefresh();
		});

		AddCards(cards);
		gameCtrl.CheckGamePoint();
	}

	/// <summary>
	/// Runs on the slot that received the cards. For a move from 3 to 7 with count 2, slot 7 pops
	/// its top two cards and gives them to slot 3's OnReverseMove, reversed first when move.reverse
	/// is set.
	/// </summary>
	public virtual void ReverseMove(Move move)
	{
		List<CardBase> cards = PopCards(move.count);

		if (move.reverse)
		{
			cards.Reverse();
		}

		// prepare for smart move
		CardSlot sourceSlot = Singleton<MoveRule>.Instance.allCardSlot[move.from];
		sourceSlot.OnReverseMove(cards, move.flip);

		SetRefresh();
	}

	/// <summary>
	/// Target side of a tap move: it animates the cards in and adds them to this stack.
	/// </summary>
	public virtual void SmartMove(List<CardBase> cards, CardSlot source)
	{
		moveCtrl.SmartMove(cards, (state) =>
		{
			SetRefresh();
		});

		AddCards(cards);
	}

	/// <summary>
	/// The target takes the cards first, then this slot pops the same count from its top. This
	/// relies on the cards being the top run that PopTapCards returned. The flip of the newly
	/// exposed card is saved in the Move so that undo can turn it back.
	/// </summary>
	protected virtual void OnPrepareSmartMove(List<CardBase> cards, CardSlot target)
	{
		target.SmartMove(cards, target);
		PopCards(cards.Count);

		CardBase card = GetTopCard();
		bool flip = false;
		
		if (card != null && !card.flip)
		{
			FlipTopCard();
			flip = true;
		}

		Move move = Move.CreateMove(anchorIndex, target.anchorIndex, cards.Count, flip);
		Singleton<MoveHistory>.Instance.Add(move);

		SetRefresh();
	}

	/// <summary>
	/// Stops any shake left over from an earlier denied move before the cards move again.
	/// </summary>
	protected void ResetCards(List<CardBase> cards)
	{
		foreach(var card in cards)
		{
			card.StopShaking();
		}
	}


	// Event Callback
	// -- Tap
	virtual public bool OnTapCard(CardBase card)
	{
		// ret stays false on every path, so callers always get false.
		bool ret = false;

		if (!card.flip)
		{
			return ret;
		}

		if (moving)
		{
			return ret;
		}

		// Without removal the cards stay in cardStack; OnPrepareSmartMove pops them only when a
		// target is found.
		List<CardBase> tapCards = PopTapCards(card);

		ResetCards(tapCards);

		if (tapCards.Count > 0)
		{
			MoveRule moveRule = Singleton<MoveRule>.Instance;
			CardSlot target = null;

			// MoveRule picks the target slot and writes it into target through ref.
			if (!moveRule.SmartMove(tapCards, this, ref target))
			{
				OnDenySmartMove(tapCards);
			}
			else
			{
				// restore for reverse move
				OnPrepareSmartMove(tapCards, target);
				Singleton<SoundManager>.Instance.PlaySound(placeCardSound);

				// Check game win or not
				if (!gameCtrl.CheckGameWin())
				{
					// Points are checked only when the move did not win the game.
					gameCtrl.CheckGamePoint();
				}
			}
		}

		return ret;
	}

	// -- Drag
	virtual public void OnDragCard(CardBase card)
	{
		Debug.Log("OnDragCard card = " + card + ", card.Dragable () = " + card.Dragable ());
		if (!card.Dragable())
		{
			return;
		}

		// The dragged run stays in cardStack during the drag and is popped only by a successful
		// drop.
		List<CardBase> dragCards = PopTapCards(card);

		Debug.Log("PopTapCards dragCards = " + dragCards.Count + ", moveCtrl == null ? " + (moveCtrl == null));

		ResetCards(dragCards);

		if (dragCards.Count > 0)
		{
			moveCtrl.Set(dragCards);
			moveCtrl.SetState(MoveCardCtrl.State.normal_move);
			// Only the touched card gets the drag state; the cards above it follow through
			// moveCtrl.
			card.state	= CardBase.State.drag;
		}
	}

	virtual public void OnDraging(CardBase card, Vector2 delta)
	{
		// Moves the whole run by the pointer delta with no depth change.
		moveCtrl.Move(new Vector3(delta.x, delta.y, 0.0f));
	}

	/// <summary>
	/// Receiving side of a drop: it adds the cards and lays the stack out again.
	/// </summary>
	virtual public void DropCard(List<CardBase> cardList)
	{
		AddCards(cardList);
		SetRefresh();
	}

	/// <summary>
	/// Runs on the slot the cards were dragged from. Release writes the receiving slot into
	/// targetSlot.
	/// </summary>
	virtual public bool OnDropCard(CardBase card)
	{
		Debug.Log("OnDropCard card = " + card);

		// The cards are set idle before the drop is tested, whether or not a target is found.
		foreach(CardBase c in moveCtrl.cardList)
		{
			c.SetIdle();
		}
		CardSlot targetSlot = null;

		// On success the target adds the run first, and then the same number of cards is popped
		// from the top of this slot.
		if (Singleton<MoveRule>.Instance.Release(moveCtrl.cardList, ref targetSlot))
		{
			targetSlot.DropCard(moveCtrl.cardList);
			PopCards(moveCtrl.Count());

			Singleton<SoundManager>.Instance.PlaySound(dropCardSound);

			// The Move is built before the flip check, so its flip flag is set afterwards.
			Move move = Move.CreateMove(this.anchorIndex, targetSlot.anchorIndex, moveCtrl.cardList.Count);

			CardBase lastCard = GetTopCard();
			if(lastCard != null && !lastCard.flip)
			{
				FlipTopCard(true);
				move.flip = true;
			}
			Singleton<MoveHistory>.Instance.Add(move);

			moveCtrl.SetState(MoveCardCtrl.State.none);

			// Check game win or not
			if (!gameCtrl.CheckGameWin())
			{
				gameCtrl.CheckGamePoint();
			}

			SetRefresh();
			return true;
		}

		// The cards never left cardStack, so a failed drop only animates them back and refreshes.
		moveCtrl.ReverseMove((state) =>
		{
			SetRefresh();
		});

		// all move failed, back to place
		return false;
	}

	// -- Overlap
	virtual public bool IsOverlap(CardBase card)
	{
		// Compares the card with this slot's top card, or with the slot base when the stack is
		// empty. Top (0,-40) and card (30,-120) give dx 30 and dy 80, which is inside the 60 by
		// 110 box, so the card overlaps.
		Vector3 pos = Vector3.zero;
		Vector3 cardPos = card.GetPosition();
		if (cardStack.Count > 0)
		{
			Debug.Log("IsOverlap cardStack > 0 last card = " + cardStack[cardStack.Count - 1]);
			pos = cardStack[cardStack.Count - 1].GetPosition();
		}
		else
		{
			pos = GetPosition();
		}
		
		float deltaX = Mathf.Abs(pos.x - cardPos.x);
        float deltaY = Mathf.Abs(pos.y - cardPos.y);
        
		Debug.Log("IsOverlap parent position = " + pos + ", cardPosition = " + cardPos);
		Debug.Log("IsOverlap deltaX = " + deltaX + ", deltaY = " + deltaY );
        if (deltaX < 60.0f && deltaY < 110)
        {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The base slot accepts no drop.
	/// </summary>
	virtual public bool CanDropCard(CardBase card)
	{
		return false;
	}

	/// <summary>
	/// The loop ends on the top card's position, and one gap for that card gives the first free
	/// spot. With a base y of 0, flip gap 30, unflip gap 10 and the stack [flip false, flip true],
	/// the top card is at -10 and two free spots are at -40 and -70.
	/// </summary>
	virtual public List<Vector3> GetEmptyPosition(int num)
	{
		List<Vector3> ret = new List<Vector3>();

		float nextDelta = 0.0f;
		Vector3 nextPos = GetPosition();

		bool topFlip = false;
		for (int i = 0; i < cardStack.Count; ++i)
		{
			CardBase card = cardStack[i];
			nextPos.y += nextDelta;

			topFlip		= card.flip;
			nextDelta	= topFlip ? -flipCardSpace : -unflipCardSpace;
		}

		if (cardStack.Count > 0)
		{
			nextPos.y += (topFlip ? -flipCardSpace : -unflipCardSpace);
		}

		for (int i = 0; i < num; ++i)
		{
			ret.Add(nextPos);

			// For next position
			nextPos.y -= flipCardSpace;
		}

		return ret;
	}

	// Helper
	// -- Pop
	virtual public CardBase PopTopCard(bool remove = true)
	{
		if (cardStack.Count == 0)
		{
			return null;
		}

		// Pop card from slot
		CardBase card = cardStack[cardStack.Count - 1];
		if (remove)
		{
			cardStack.RemoveAt(cardStack.Count - 1);
		}

		return card;
	}
	/// <summary>
	/// Returns the given card and every card above it in stack order, or an empty list when the
	/// card is not in this stack; the cards are removed only when removeCard is true.
	/// </summary>
	virtual protected List<CardBase> PopTapCards(CardBase card, bool removeCard = false)
	{
		List<CardBase> ret = new List<CardBase>();
		
		int index = -1;

		for (int i = 0; i < cardStack.Count; i++)
		{
			CardBase sourceCard = cardStack[i];
			
			if (index != -1)
			{
				ret.Add(sourceCard);
			}
			else if (sourceCard == card)
			{
				ret.Add(card);
				index = i;
			}
		}

		if (removeCard && index != -1)
		{
			cardStack.RemoveRange(index, ret.Count);
		}

		Debug.Log("=== Print PopTapCards");
		foreach(var tapCard in ret)
		{
			Debug.Log("pop card = " + tapCard);
		}
		Debug.Log("=== End Print PopTapCards");
		return ret;
	}

	/// <summary>
	/// Shape of the JSON that ToJsonString writes and FromJsonString reads.
	/// </summary>
	public class CardSlotData
	{
		public int anchorIndex;
		public List<CardBase.CardData> cards = new List<CardBase.CardData>();
	}

	/// <summary>
	/// Removes the top num cards and returns them in bottom-to-top order. Returns null when fewer
	/// than num cards are held, and an empty list for 0.
	/// </summary>
	public List<CardBase> PopCards(int num)
	{
		if (cardStack.Count < num)
		{
			return null;
		}

		int index = cardStack.Count - num;
		List<CardBase> cards = cardStack.GetRange(index, num);
		cardStack.RemoveRange(index, num);

		foreach(CardBase card in cards)
		{
			Debug.Log("CardSlot PopCards card = " + card);
		}

		return cards;
	}
}
