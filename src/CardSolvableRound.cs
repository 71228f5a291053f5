/*
 * Builds one puzzle round from a text line. Each '|'-separated segment becomes one list of cards,
 * and each space-separated token within it becomes a CardSolvableItem. The round is tagged with an
 * id made of "d" or "n" plus the given number.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardSolvableRound
{
    public enum RoundType{normal, daily }

    public RoundType roundType;
    public string roundId = string.Empty;
    
    public List<List<CardSolvableItem>> cardList = new List<List<CardSolvableItem>>();

    public CardSolvableRound(string line, int id, RoundType type)
    {
        string typeStr = type == RoundType.daily ? "d" : "n";
        // For example, id 7 gives "d7" for a daily round and "n7" for a normal one.
        roundId = typeStr + id.ToString();
        roundType = type;

        string[] ss = line.Split('|');

        // An empty segment, such as the one between "||", still adds an empty inner list, so list
        // positions match segment positions.
        foreach(string s in ss)
        {
            string sTrim = s.Trim();

            List<CardSolvableItem> cards = new List<CardSolvableItem>();
            string[] items = sTrim.Split(' ');
            foreach(string item in items)
            {
                // Skipping empty tokens tolerates repeated or trailing spaces between cards.
                if(!string.IsNullOrEmpty(item))
                {
                    // A failing assert only logs the token; the card is still parsed and added
                    // below.
                    Debug.Assert(item.Length <= 4, "CardSolvableRound CardSolvableRound item = " + item);

                    cards.Add(new CardSolvableItem(item));
                }
            }

            cardList.Add(cards);
        }


    }
}
