/*
 * Lays a pile of cards out in a downward column, spacing face-up cards by flipCardSpace and
 * face-down cards by unflipCardSpace. Refresh first calls Refactory to shrink the face-up spacing
 * so the column fits a height limit that depends on orientation, then places each card and sets
 * its depth. A drop is accepted for a rank-13 card on an empty pile, or for a card one rank lower
 * than the top card and of a different color. InitAnchor replaces the pile, turns the top card
 * face up and asks for a refresh.
 */
using UnityEngine;
using System.Collections.Generic;
//Card_Anchor
public class CardAnchor : CardSlot {
	public int capacity = 0;
	public const float defaultflipCardSpace = 50f;

	public CardAnchor() : base() {
	}
	
	override public void Init(GameControl ctrl, int anchorIndex) {
		base.Init(ctrl,anchorIndex);
		this.flipCardSpace = defaultflipCardSpace;
		this.unflipCardSpace = 15f;
		this.type = "CardAnchor_"+anchorIndex;
	}

	/// <summary>
	/// Steps down one unflipped spacing per card already in the pile; with 3 cards and the 15
	/// spacing, the result is 45 below the anchor.
	/// </summary>
	public Vector3 GetDealPosition() {
		float tempOffset = this.unflipCardSpace;
		int colCount = this.Count()+1;
		Vector3 pos = this.GetPosition();
		Vector3 childPos = Vector3.zero;
		Debug.Log("Anchor = "+this.anchorIndex+", myPosition = "+pos.ToString());
		for (int i = 0; i<colCount; i++) {
			if (i == 0) {
				childPos = pos;
			} else {
				childPos.y -= (tempOffset);
			}
		}
		return childPos;
	}
	
	/// <summary>
	/// The first slot is offset from the top card by that card's own spacing, and later slots by
	/// flipCardSpace; with no top card the first offset is 0, so the first slot is the anchor
	/// position.
	/// </summary>
	override public List<Vector3> GetEmptyPosition(int num) {
		List<Vector3> list = new List<Vector3> ();
		float tempOffset = 0f;
		int colCount = this.Count ();
		CardBase topCard = this.GetTopCard();
		Vector3 firstPos = (topCard!=null)?topCard.GetPosition():GetPosition ();
		Vector3 childPos = Vector3.zero;
		for (int i = 0; i<num; i++) {
			if (i == 0) {
				if (topCard!=null) {
					tempOffset = (topCard.flip) ? this.flipCardSpace : this.unflipCardSpace;
				}
				childPos = firstPos;
			} else {
				tempOffset = this.flipCardSpace;
			}
			childPos.y -= (tempOffset);
			list.Add (childPos);
		}
		return list;
	}

	public void InitAnchor(List<CardBase> cards) {
		this.cardStack.Clear ();
		this.AddCards (cards);
		this.FlipTopCard (true);
		this.SetRefresh ();
	}

	public void Refactory() {
		float offset = 0f;
		// Uses the default face-up spacing rather than the current one, so the estimate does not
		// depend on earlier compression.
		float totalHeight = (this.cardStack.Count>0)?this.cardStack[0].height:0;
		List<CardBase> flipCards = new List<CardBase>();
		for (int i = 0; i < this.cardStack.Count; i++) {
			CardBase card = this.cardStack[i];
			offset = (card.flip) ? defaultflipCardSpace : this.unflipCardSpace;
			if (card.flip) {
				flipCards.Add(card);
			}
			totalHeight += offset;
		}
		float upThreshold = 700f;
		
		if (Orientation.CurrentOrientation() == Orientation.landscape) {
			upThreshold = 1280f;
		}
		if (totalHeight>upThreshold) {
			// Spreads the excess over the gaps between face-up cards; a total of 800 in portrait
			// with 5 face-up cards gives 100/4 = 25, so the spacing becomes 25.
			float addFromTotal = (totalHeight - upThreshold)/(flipCards.Count-1);
			this.flipCardSpace = defaultflipCardSpace;
			this.flipCardSpace -= addFromTotal;
		} else {
			this.flipCardSpace = defaultflipCardSpace;
		}
	}
	
	override public void Refresh() {
		Refactory ();
		float offset = 0f;
		Vector3 pos = this.GetPosition ();
		for (int i = 0; i<this.cardStack.Count; i++) {
			CardBase card = this.cardStack[i];
			// The offset belongs to the previous card, so the first card sits exactly at the
			// anchor position.
			pos.y -= offset;
			card.SetPosition(pos);
			offset = (card.flip) ? this.flipCardSpace : this.unflipCardSpace;
			card.SetDepth(baseDepth+i);  
			if (card.flip) {
				card.clickable = true;
			}
		}
	}

	override public void FlipTopCard(bool flip = true) {
		CardBase topCard = this.GetTopCard ();
		if (topCard != null && topCard.flip != flip) {
			topCard.Flip(flip, true);
			topCard.clickable = flip;
		}
	}

	override public bool CanDropCard(CardBase card) {
		if (this.cardStack.Count == 0 && card.rank == 13) {
			return true;
		}
		if (this.cardStack.Count > 0) {
			CardBase lastCard = this.cardStack[this.cardStack.Count-1];
			// A difference of 1 means the dropped card must be exactly one rank below the top
			// card.
			if ((lastCard.rank - card.rank == 1) && !(lastCard.IsSameColor(card))) {
				return true;
			}
		}
		return false;
	}

	public bool HaveUnflipCard() {
		bool result = false;
		foreach (CardBase cardBase in this.cardStack) {
			if (!cardBase.flip) {
				result = true;
				break;
			}
		}
		return result;
	}

	public List<CardBase> GetFlippedCards() {
		List<CardBase> flippedCards = new List<CardBase>();
		foreach(CardBase cardBase in this.cardStack) {
			if (cardBase.flip) {
				flippedCards.Add(cardBase);
			}
		}
		return flippedCards;
	}
}
