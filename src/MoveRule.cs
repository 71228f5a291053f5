/*
 * Builds the fixed list of fourteen card slots and decides where a dropped or tapped stack may go.
 * Init adds them in index order: four sites (0-3), an empty slot (4), the draw slot (5), the deck
 * (6) and seven anchors (7-13). The getters read them back by those fixed indices, so Init must
 * run before any other call. Release chooses a slot the dropped card overlaps, while SmartMove and
 * SmartMoveSite take the first slot that accepts the card. All three try sites before anchors and
 * skip the card's source slot.
 */
using UnityEngine;

using System.Collections.Generic;

public class MoveRule : Singleton<MoveRule>
{
    public List<CardSlot> allCardSlot;

    /// <summary>
    /// These offsets must match the order in which Init adds slots; if that order changes, every
    /// getter returns the wrong slot.
    /// </summary>
    private int siteIndex = 0;
    // ignore index 4
    private int drawIndex = 5;
    private int deckIndex = 6;

    private int anchorIndex = 7;

    public void Init()
    {
        // site
        allCardSlot = new List<CardSlot>();
        var i = 0;
        for (i = 0; i < 4; i++)
        {
            // Each site gets its loop index 0-3 as the index passed to Init, the same as its
            // position in the list.
            var siteObj = CardSlot.Create(CardSlot.Type.site).GetComponent<CardSite>();
            siteObj.Init(GameControl.gameControl, i);
            allCardSlot.Add(siteObj);
        }

        // empty
        var emptySlotObj = CardSlot.Create(CardSlot.Type.empty).GetComponent<CardSlot>();
        // i is 4 after the site loop, so the empty slot gets index 4; from here on, each slot's
        // Init index equals its list position.
        emptySlotObj.Init(GameControl.gameControl, i);
        allCardSlot.Add(emptySlotObj);
        i++;

        var drawObj = CardSlot.Create(CardSlot.Type.draw).GetComponent<CardDraw>();
        drawObj.Init(GameControl.gameControl, i);
        allCardSlot.Add(drawObj);
        i++;

        var deckObj = CardSlot.Create(CardSlot.Type.deck).GetComponent<CardDeck>();
        deckObj.Init(GameControl.gameControl, i);
        allCardSlot.Add(deckObj);
        i++;

        // Anchors are numbered in capacity order: index 7 gets capacity 1 and index 13 gets
        // capacity 7.
        for ( int capacity = 1; capacity <= 7; capacity++)
        {
            var anchor = CardSlot.Create(CardSlot.Type.anchor).GetComponent<CardAnchor>();
            anchor.Init(GameControl.gameControl, i);
            anchor.capacity = capacity;
            allCardSlot.Add(anchor);
            i++;
        }

    }

    public CardDraw GetCardDraw()
    {
        // Fetches the derived component from the slot stored at the fixed draw index.
        return allCardSlot[drawIndex].GetComponent<CardDraw>();
    }

    public CardDeck GetCardDeck()
    {
        return allCardSlot[deckIndex].GetComponent<CardDeck>();
    }

    public List<CardSite> GetCardSites()
    {
        List<CardSite> siteList = new List<CardSite>();
        for(int i = 0; i < 4; i++)
        {
            siteList.Add(allCardSlot[siteIndex + i].GetComponent<CardSite>());
        }

        return siteList;
    }

    public List<CardAnchor> GetCardAnchor()
    {
        List<CardAnchor> anchorList = new List<CardAnchor>();
        for(int i = 0; i < 7; i++)
        {
            anchorList.Add(allCardSlot[anchorIndex + i].GetComponent<CardAnchor>());
        }
        return anchorList;
    }

    public bool Release(List<CardBase> cardList, ref CardSlot targetSlot)
    {
        // An empty stack has no top card to test, so there is no drop target.
        if(cardList.Count == 0)
        {
            return false;
        }

        var siteList = GetCardSites();
        // Only the first card in the list is tested, so the whole stack is judged by it. Its
        // source slot is skipped, so dropping it back over where it came from finds no target.
        var card = cardList[0];
        var sourceSlot = card.GetSourceSlot();
        foreach (var site in siteList)
        {
            var isSame = sourceSlot.EqualTo(site);
            if (!isSame)
            {
                // A site must both overlap the card and accept it. The first site that passes both
                // wins before any anchor is tried.
                var isOverlap = site.IsOverlap(card);
                if (isOverlap)
                {
                    var canDrop = site.CanDropCard(card);
                    if(canDrop)
                    {
                        // targetSlot is written only on success; when false is returned, the
                        // caller's value is left unchanged.
                        targetSlot = site;
                        return true;
                    }
                }
            }
        }

        var anchorList = GetCardAnchor();
        foreach(var anchor in anchorList)
        {
            var isSame = sourceSlot.EqualTo(anchor);
            if (!isSame)
            {
                var isOverlap = anchor.IsOverlap(card);
                if(isOverlap)
                {
                    var canDrop = anchor.CanDropCard(card);
                    if (canDrop)
                    {
                        targetSlot = anchor;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool SmartMoveSite(CardBase card, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        Debug.Log("SmartMoveSite topCard = " + card);

        // Same test as SmartMove's site pass but for one card, with no stack-size check and no
        // fallback to anchors.
        var siteList = GetCardSites();
        foreach (var site in siteList)
        {
            var isSame = sourceSlot.EqualTo(site);
            if (!isSame)
            {
                var canDrop = site.CanDropCard(card);
                if (canDrop)
                {
                    targetSlot = site;
                    return true;
                }
            }
        }
        return false;
    }

    public bool SmartMove(List<CardBase> cardList, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }

        var topCard = cardList[0];

        Debug.Log("SmartMove topCard = " + topCard);

        // Only a single card is offered to the sites; a stack of two or more goes straight to the
        // anchor search.
        if (cardList.Count == 1)
        {
            var siteList = GetCardSites();
            foreach (var site in siteList)
            {
                var isSame = sourceSlot.EqualTo(site);
                if (!isSame)
                {
                    var canDrop = site.CanDropCard(topCard);
                    if (canDrop)
                    {
                        targetSlot = site;
                        return true;
                    }
                }
            }
        }

        // The first anchor in index order that accepts the top card wins, searching from capacity
        // 1 up to capacity 7.
        var anchorList = GetCardAnchor();
        foreach (var anchor in anchorList)
        {
            var isSame = sourceSlot.EqualTo(anchor);
            if (!isSame)
            {
                var canDrop = anchor.CanDropCard(topCard);
                if (canDrop)
                {
                    Debug.Log("anchor got it!");
                    targetSlot = anchor;

                    return true;
                }
            }
        }
        return false;
    }
}
