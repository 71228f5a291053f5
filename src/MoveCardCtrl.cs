/*
 * Runs a group of cards moving out of one source slot as a small state machine that OnUpdate
 * advances each frame. A caller loads cards and targets with Set, MoveCards, SmartMove, HintMove
 * or ReverseMove, which also pick the state. In normal_move, OnUpdate applies the accumulated drag
 * offset. In smart and reverse moves it polls cards animated by MoveTo until they arrive, and in
 * hint_move it steps the cards and a hint object itself. On arrival the callback fires once, and
 * Clear resets the cards, targets, state and callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveCardCtrl
{
    public enum State
    {
        none,
        normal_move,
        smart_move,
        reverse_move,
        hint_move,
    }

    /// <summary>
    /// Hint animation speed in units per second; zero means it has not been computed yet, and Clear
    /// puts it back to zero.
    /// </summary>
    public float hintSpeed;

    public List<CardBase> cardList = new List<CardBase>();

    /// <summary>
    /// Target positions, indexed the same as cardList.
    /// </summary>
    public List<Vector3> movePosition = new List<Vector3>();

    /// <summary>
    /// Drag offset summed by Move between frames and applied then reset by OnNormalMove.
    /// </summary>
    private Vector3 moveDelta;

    public State state;

    public CardSlot sourceSlot;

    public float speedRate = 1.0f;

    public Callback<State> finCallback;

    /// <summary>
    /// Base depth used by Set: card i gets depth + i, so three cards get 1000, 1001 and 1002.
    /// </summary>
    public int depth = 1000;

    public GameObject hintGo;
    /// <summary>
    /// Target for hintGo: the first target's x, with y moved by half the spread between the first
    /// and last targets.
    /// </summary>
    public Vector3 hintMovePosition;

    public MoveCardCtrl(CardSlot slot)
    {
        sourceSlot = slot;
        moveDelta = Vector3.zero;
        state = State.none;
    }

    public int Count()
    {
        return (cardList != null) ? cardList.Count : 0;
    }

    public void Set(List<CardBase> cards)
    {
        // Clear also drops the state and callback, so every caller of Set assigns those
        // afterwards.
        Clear();
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].SetDepth(depth + i);
            cardList.Add(cards[i]);
        }
    }

    public void Clear()
    {
        cardList.Clear();
        movePosition.Clear();

        hintSpeed = 0.0f;
        state = State.none;
        finCallback = null;
    }

    public void SetState(State state)
    {
        this.state = state;
    }

    public void Move(Vector3 move)
    {
        // set new move position
        if (cardList.Count == 0)
        {
            return;
        }
        // Offsets add up until the next OnNormalMove applies them, so several Move calls in one
        // frame all take effect.
        moveDelta += move;
    }

    // smart move to target position
    public void MoveCards(List<CardBase> cards, List<Vector3> positions
        , Callback<State> callback = null)
    {
        // Clearing first removes any previous callback before the new one is stored.
        Clear();

        finCallback = callback;

        for (int i = 0; i < cards.Count; i++)
        {
            cardList.Add(cards[i]);
        }
        movePosition = positions;

        for (var i = 0; i < cards.Count; i++)
        {
            // MoveTo starts each card's own animation; OnSmartMove only checks for arrival.
            cards[i].MoveTo(movePosition[i], speedRate);
        }

        SetState(State.smart_move);
    }

    // hint move to empty position
    public void HintMove(List<CardBase> cards, GameObject hint, Callback<State> callback = null)
    {
        Set(cards);

        finCallback = callback;
        hintGo = hint;

        // Asks the source slot for one position per card.
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        // 计算出 cards 的最后墙面位置
        hintMovePosition = new Vector3(movePosition[0].x, movePosition[0].y);
        if (movePosition.Count > 0)
        {
            // Example: a first target y of 0 and a last y of -90 give a spread of 90, so
            // hintMovePosition.y becomes 0 + 45 = 45.
            var spread = System.Math.Abs(movePosition[movePosition.Count - 1].y - movePosition[0].y);
            hintMovePosition.y += spread / 2;
        }

        SetState(State.hint_move);
    }

    public void SmartMove(List<CardBase> cards, Callback<State> callback = null)
    {
        Set(cards);

        finCallback = callback;

        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        for (var i = 0; i < cards.Count; i++)
        {
            cards[i].MoveTo(movePosition[i], speedRate);
        }

        SetState(State.smart_move);
    }

    public void ReverseMove(Callback<State> callback = null)
    {
        finCallback = callback;

        // The cards are popped before the slot is asked for empty positions, and AddCards puts
        // them back into the slot's list right away while they are still animating.
        sourceSlot.PopCards(cardList.Count);

        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);
        for (int i = 0; i < cardList.Count; i++)
        {
            cardList[i].MoveTo(movePosition[i], speedRate);
        }

        sourceSlot.AddCards(cardList);
        SetState(State.reverse_move);
    }

    public void OnUpdate()
    {
        switch (state)
        {
            case State.none:
                break;
            case State.normal_move:
                OnNormalMove();
                break;
            case State.smart_move:
                OnSmartMove();
                break;
            case State.reverse_move:
                OnReverseMove();
                break;
            case State.hint_move:
                OnHintMove();
                break;
        }
    }

    void OnNormalMove()
    {
        // Frames with no drag input leave the cards alone.
        if (moveDelta != Vector3.zero)
        {
            // normal move
            foreach (var card in cardList)
            {
                card.transform.localPosition += moveDelta;
            }
            moveDelta = Vector3.zero;
        }
    }

    void OnHintMove()
    {
        Debug.Log("MoveCardCtrl OnUpdate cardList.Count = " + cardList.Count + ", movePosition.Count = " + movePosition.Count);

        // The loop runs over movePosition and indexes cardList with the same i, so it expects at
        // least as many cards as positions.
        if (cardList.Count > 0 && movePosition.Count > 0)
        {
            var isFinish = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                var targetPosition = movePosition[i];
                var card = cardList[i];
                var cardPosition = card.GetPosition();

                // The speed is fixed from the first card's distance on the first frame and then
                // shared by every card and the hint object. Example: 256 units gives 100 * 256 /
                // 128 = 200 units per second, so that card arrives in about 1.28 seconds.
                if (hintSpeed == 0.0f)
                {
                    var distance = Vector3.Distance(cardPosition, targetPosition);
                    Debug.Log("distance = " + distance);

                    hintSpeed = 100.0f * distance / 128.0f;
                }

                var dis = hintSpeed * Time.deltaTime;
                // MoveTowards never overshoots the target, so each card eventually lands exactly
                // on it.
                card.SetPosition(Vector3.MoveTowards(cardPosition, targetPosition, dis));

                if (card.GetPosition() != targetPosition)
                {
                    isFinish = false;
                }
            }

            // The hint object is not part of the finish check, so it may stop short if the cards
            // arrive first.
            if (hintGo != null)
            {
                var dis = hintSpeed * Time.deltaTime;
                hintGo.transform.localPosition = Vector3.MoveTowards(hintGo.transform.localPosition, hintMovePosition, dis);
            }

            if (isFinish)
            {
                if (finCallback != null)
                {
                    finCallback(State.smart_move);
                }
                Clear();
            }
        }
    }

    void OnSmartMove()
    {
        // The cards animate through MoveTo; this only polls until each one sits exactly on its
        // target. Positions past the last card are not used.
        if (cardList.Count > 0 && movePosition.Count > 0)
        {
            var isFinish = true;
            for (int i = 0; i < cardList.Count; i++)
            {
                var targetPosition = movePosition[i];
                var card = cardList[i];

                // Unity's Vector3 inequality allows for tiny float differences, so a card within a
                // very small distance counts as arrived.
                if (card.GetPosition() != targetPosition)
                {
                    isFinish = false;
                }
            }

            if (isFinish)
            {
                if (finCallback != null)
                {
                    finCallback(State.smart_move);
                }
                Clear();
            }
        }
    }

    void OnReverseMove()
    {
        // Unlike the other polls this does not check cardList; it relies on ReverseMove having
        // produced one position per card.
        if (movePosition.Count > 0)
        {
            var isFinish = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                var targetPosition = movePosition[i];
                var card = cardList[i];
                var cardPosition = card.GetPosition();
                Debug.Log("OnReverseMove card = " + card + ", cardPosition = " + cardPosition);

                if (card.GetPosition() != targetPosition)
                {
                    isFinish = false;
                }
            }

            if (isFinish)
            {
                if (finCallback != null)
                {
                    finCallback(State.reverse_move);
                }
                Clear();
            }
        }
    }
}
