/*
 * Deals cards from a deck list to the anchors in passes, giving at most one card per anchor in
 * each pass. The card order comes either from a round's per-anchor suit and rank lists or from the
 * front of the deck, up to each anchor's capacity. Passes repeat until one deals nothing. The
 * remaining cards then go to cardDeck, each anchor flips its top card, and finish turns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DealCardsAni : MonoBehaviour {

	private List<CardBase>				deck;
	private CardDeck					cardDeck;
	private List<CardAnchor>			cardAnchorList;
	private CardSolvableRound			round;
	private List<List<MoveCardCtrl>>	moveCardList;

	public bool finish { get; private set; }

	// Use this for initialization
	void Start()
	{
		// finish is true until StartDeal begins a deal.
		finish = true;
		moveCardList = new List<List<MoveCardCtrl>>();
	}

	/// <summary>
	/// The deal removes cards from the given deck list and entries from round.cardList, so both are
	/// consumed.
	/// </summary>
	public void StartDeal(List<CardBase> deck, CardDeck cardDeck, List<CardAnchor> cardAnchorList, CardSolvableRound round = null)
	{
		finish	= false;

		this.deck 			= deck;
		this.cardDeck 		= cardDeck;
		this.cardAnchorList = cardAnchorList;
		this.round 			= round;

		StartCoroutine (DoDeal ());
	}

	private void MoveCard(CardAnchor anchor, CardBase card)
	{
		// The card joins the anchor at once, while its move to the deal position animates.
		Vector3 targetPos = anchor.GetDealPosition();

		// Move
		card.MoveTo(targetPos, 1.0f);

		// Change Slot
		List<CardBase> cards = new List<CardBase>();
		cards.Add(card);
		anchor.AddCards(cards);
	}

	IEnumerator DoDeal()
	{
		int baseDepth = 200;

		int times = 0;
		bool playingAni;
		do
		{
			playingAni = false;
			times++;

			// 每一局Card depth都够多了
			List<Vector3> cardDeckPos = cardDeck.GetEmptyPosition(1);
			// In every pass each card still in the deck is reset to the deck's next free spot with
			// rising depths. baseDepth keeps growing across passes, so each dealt card draws above
			// the cards left in the deck.
			foreach (var card in deck)
			{
				card.SetDepth(++baseDepth);
				card.SetPosition(cardDeckPos[0]);
			}

			// The deal sound plays only in the first four passes.
			if (times < 5)
			{
				Singleton<SoundManager>.Instance.PlaySound("new_deal-wav");
			}

			if (round != null)
			{
				for (int anchorIndex = 0; anchorIndex < cardAnchorList.Count; anchorIndex++)
				{
					// Get Next Card for This Anchor 
					// 1. Get Anchor
					CardAnchor anchor = cardAnchorList[anchorIndex];

					// 2. Get Anchor Round Data
					List<CardSolvableItem> anchorCards = round.cardList[anchorIndex];

					// 3. 还有Card
					if (anchorCards.Count > 0)
					{
						playingAni = true;

						// Get data
						CardSolvableItem cardItem = anchorCards[0];

						int removeIndex = -1;
						CardBase foundCard = null;
						for (int i = 0; i < deck.Count; i++)
						{
							if (deck[i].suit == cardItem.suit && deck[i].rank == cardItem.rank)
							{
								removeIndex = i;
								foundCard = deck[i];
								break;
							}
						}

						foundCard.SetDepth(++baseDepth);

						// Move Card
						MoveCard(anchor, foundCard);

						deck.RemoveAt(removeIndex);
						anchorCards.RemoveAt(0);

						// Yields one frame after each dealt card, so the cards leave one by one.
						yield return null;
					}
				}
			}
			else
			{
				for (int anchorIndex = 0; anchorIndex < this.cardAnchorList.Count; anchorIndex++)
				{
					CardAnchor anchor = this.cardAnchorList[anchorIndex];
					// An anchor takes cards from the deck front until it holds capacity cards.
					if (anchor.capacity > anchor.Count())
					{
						playingAni = true;
						CardBase card = deck[0];
						card.SetDepth(++baseDepth);
						MoveCard(anchor, card);
						deck.RemoveAt(0);
						yield return null;
					}
				}
			}

			// Waits a fixed update before the next pass; a pass that deals nothing ends the loop.
			yield return new WaitForFixedUpdate();
		}
		while (playingAni);

		cardDeck.AddCards(deck);
		cardDeck.SetRefresh();

		for (int anchorIndex = 0; anchorIndex < cardAnchorList.Count; anchorIndex++)
		{
			CardAnchor anchor = this.cardAnchorList[anchorIndex];

			anchor.FlipTopCard();

			yield return new WaitForFixedUpdate();
		}

		finish = true;
	}
}
