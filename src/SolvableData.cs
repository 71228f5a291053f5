/*
 * Loads the round definitions from two newline-separated files in streaming assets when the object
 * starts: file "sd" fills dailyRoundList, then file "ey" fills roundList. Each getter builds a
 * CardSolvableRound from a single line of one list, so the getters return rounds only after the
 * Start coroutine has filled the lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SolviVex;

public class SolvableData : Singleton<SolvableData>
{
    public List<string> roundList = new List<string>();
    public List<string> dailyRoundList = new List<string>();

    private IEnumerator Start()
    {
        // Android's path is already a jar:file:// URL; elsewhere it is a plain path, which WWW
        // reads only as a file:// URL.
        string streamingUrl = Application.platform == RuntimePlatform.Android ? Application.streamingAssetsPath : "file://" + Application.streamingAssetsPath;
        //加载每日挑战关卡
        string sdFilePath = Path.Combine(streamingUrl, "sd");
        WWW wwwDaily = new WWW(sdFilePath);
        yield return wwwDaily;
        while (!wwwDaily.isDone)
        {
            yield return null;
        }
        // Daily rounds are taken only from a download that returned bytes; the normal list below
        // is split without this check.
        if (wwwDaily.size > 0)
        {
            string[] lines = wwwDaily.text.Split('\n');
            foreach (string line in lines)
            {
                // Skips empty entries, such as the one Split produces after a trailing newline or
                // between blank lines.
                if (!string.IsNullOrEmpty(line))
                {
                    dailyRoundList.Add(line);
                }
            }
        }
        //加载普通关卡
        string easyFilePath = Path.Combine(streamingUrl, "ey");
        WWW www = new WWW(easyFilePath);
        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }
        string[] normalLines = www.text.Split('\n');
        foreach (string line in normalLines)
        {
            if (!string.IsNullOrEmpty(line))
            {
                roundList.Add(line);
            }
        }
    }

    public CardSolvableRound GetRoundByIndex(int index)
    {
        // The index is not wrapped here, so it must lie within roundList.
        return new CardSolvableRound(roundList[index], index, CardSolvableRound.RoundType.normal);
    }

    public CardSolvableRound GetRandomtRound()
    {
        int randomIndex = Utils.GetRandomInt(roundList.Count);
        return new CardSolvableRound(roundList[randomIndex], randomIndex, CardSolvableRound.RoundType.normal);
    }

	/**
	 *@param index 关卡
	 */
    public CardSolvableRound GetDailyRound(int index)
    {
        // Indexes past the end wrap around: with 30 daily rounds, index 45 becomes 15, and the
        // round stores that wrapped value.
        if (index >= dailyRoundList.Count)
        {
            index = index % dailyRoundList.Count;
        }
        return new CardSolvableRound(dailyRoundList[index], index, CardSolvableRound.RoundType.daily);
    }
}
