/*
 * Undo stack of Move records, kept as a singleton and saved to and loaded from a JSON array. Add
 * first adds Stats scoring based on the move's slot indices and flip flag, then counts the move.
 * Pop takes the newest move back off and also counts a move.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

// Save history move data class .
public class MoveHistory : Singleton<MoveHistory>
{
    protected List<Move> moveList = new List<Move>();

    // nameof 返回的类型是string, 字符串是变量名！！
    public string saveDataName { get { return nameof(MoveHistory); } }

    public string ToJsonString()
    {
        return JsonConvert.SerializeObject(moveList);
    }

    public void FromJsonString(string data)
    {
        moveList.Clear();
        // The deserialised list replaces the field entirely.
        moveList = JsonConvert.DeserializeObject<List<Move>>(data);
    }

    public List<Move> Get()
    {
        return moveList;
    }

    public void Add(Move move)
    {
        // Indices 0 to 3 are the four sites, in the order MoveRule.Init creates them, and index 5
        // is the draw slot.
        if (move.to == 0 || move.to == 1 || move.to == 2 || move.to == 3)
        {
            // Scores add to whatever the move already carries, so a site-to-site move from 1 to 2
            // gets both Move2Site and MoveOutSite.
            move.score += Singleton<Stats>.Instance.Move2Site();
        }

        if (move.from == 0 || move.from == 1 || move.from == 2 || move.from == 3)
        {
            move.score += Singleton<Stats>.Instance.MoveOutSite();
        }

        if (move.flip)
        {
            move.score += Singleton<Stats>.Instance.FlipCard();
        }

        if (move.from == 5)
        {
            move.score += Singleton<Stats>.Instance.DrawCard();
        }

        Singleton<Stats>.Instance.AddMoves();

        moveList.Add(move);
    }

    public Move Pop()
    {
        if(moveList.Count == 0)
        {
            return null;
        }

        // Undoing also calls AddMoves, so the move count rises both when a move is made and when
        // it is taken back.
        Singleton<Stats>.Instance.AddMoves();

        Move pop = moveList[moveList.Count - 1];
        moveList.RemoveAt(moveList.Count - 1);
        return pop;
    }

    public int Count()
    {
        return moveList.Count;
    }

    public void Clear()
    {
        moveList.Clear();
    }
}
