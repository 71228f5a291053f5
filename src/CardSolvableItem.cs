/*
 * Turns one card token of the form "suit-rank" into a CardBase.Suit and an integer rank, mapping
 * the numeric suit code through a fixed switch.
 */
using UnityEngine;

public class CardSolvableItem
{
    public CardBase.Suit suit;
    public int rank;
    public CardSolvableItem(string s)
    {
        // Both parts must be integers: a token without '-' makes tmp[1] throw, and non-numeric
        // parts make int.Parse throw. For example "2-11" gives code 2, so spades, and rank 11.
        string[] tmp = s.Split('-');
        int ss = int.Parse(tmp[0]);
        int rr = int.Parse(tmp[1]);
        suit = (CardBase.Suit)TranslateCodeToSuit(ss);
        rank  = rr;
    }

    //天红地方黑，文红武黑
    private int TranslateCodeToSuit(int s)
    {
        // Codes outside 0 to 3 match no case and return 0, so the suit becomes whichever
        // CardBase.Suit has the value 0.
        int snew = 0;

        switch(s)
        {
            case 0://文心红
                snew = (int)CardBase.Suit.hearts;
                break;
            case 1://武红方
                snew = (int)CardBase.Suit.diamonds;
                break;
            case 2://武黑桃
                snew = (int)CardBase.Suit.spades;
                break;
            case 3://文梅花
                snew = (int)CardBase.Suit.clubs;
                break;
        }

        return snew;
    }
}
