/*
 * Holds one foundation pile. It accepts an ace on an empty pile, or the next rank of the same suit
 * as the last card. Cards added by a drop or a move start a particle effect chosen by suit,
 * followed by a sound. All cards share one position with rising depth, and the top card is flipped
 * up and made clickable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardSite : CardSlot
{
	public List<GameObject> particleList;
	public ScaleParticles sp;

	public override void Init(GameControl ctrl, int anchorIndex)
	{
		base.Init(ctrl, anchorIndex);
		type = "CardSite_" + anchorIndex;
	}

	public override void DropCard(List<CardBase> cardList)
	{
		base.DropCard(cardList);
		
		// The suit is cast to an int and used as an index into particleList, so the list needs an
		// entry for each suit value.
		PlayOnSiteAnimation((int)cardList[0].suit);
	}

	//把牌进行储存
	public override void SmartMove(List<CardBase> cards, CardSlot source)
	{		
		// The effect plays when the move animation reports back, while the cards join the stack
		// right away.
		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) => {
			SetRefresh();
			PlayOnSiteAnimation((int)cards[0].suit);
		});
		
		AddCards(cards);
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

	/// <summary>
	/// 重置所有属性
	/// </summary>
	public override void Refresh()
	{
		Vector3 position = GetPosition();
		for (int i=0; i<cardStack.Count; i++) 
		{
			CardBase card = cardStack[i];
			card.SetPosition(position);
			card.SetIdle();
			card.SetDepth(baseDepth + i);
			card.HideShadows();
		}
		
		CardBase topCard = GetTopCard();
		if (topCard != null) {
			topCard.Flip(true, false);
			topCard.clickable = true;
		}
	}

	/// <summary>
	/// 判定卡片是否可放下
	/// </summary>
	public override bool CanDropCard(CardBase card)
	{
		//判定卡片是否是A的大小
		if (cardStack.Count == 0 && card.rank == 1) {
			return true;
		}
		
		if (cardStack.Count > 0) {
			CardBase lastCard = cardStack[cardStack.Count-1];
			// A 4 is accepted on a 3 of the same suit, but not on a 5 or on a card of another
			// suit.
			if (card.rank - lastCard.rank == 1 && card.suit == lastCard.suit) {
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// 进行动画的播放
	/// </summary>
	public void PlayOnSiteAnimation(int suit)
	{
		sp.UpdateScale();	//调整粒子特效到正确大小
		StartCoroutine(DoPlayOnSiteAnimation(suit));
	}

	//放下卡片时，动画播放方法
	protected IEnumerator DoPlayOnSiteAnimation(int suit)
	{
		GameObject go = particleList[suit];
		go.SetActive(true);

		ParticleSystem particle = go.GetComponent<ParticleSystem>();
		particle.Play();
		
		// The sound starts 0.2 seconds after the particles.
		yield return new WaitForSeconds(0.2f);
		
		SoundManager.Instance.PlaySound("cardbacksite-wav");

		yield return new WaitForSeconds(0.6f);
	}
}
