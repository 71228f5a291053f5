/*
 * Plain record of one card move between slot indices. It holds the card count, a flip flag, a
 * score change and a reverse flag, and CreateMove fills every field in one call.
 */
using UnityEngine;

public class Move
{
    public int from;
    public int to;
    public int count;

    public bool flip;
    public int score;

    public bool reverse;

    public static Move CreateMove(int from, int to, int count, bool flip = false, int score = 0, bool reverse = false)
    {
        return new Move() { from = from, to = to, count = count, flip = flip, score = score, reverse = reverse };
    }

    public override string ToString()
    {
        // Count, score and reverse are left out of this text.
        return "Move from = " + from + ", to = " + to + ", flip = " + flip;
    }
}
