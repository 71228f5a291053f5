/*
 * A victory panel. SetData stops the stats clock, records the win in the today, daily-challenge
 * and total stats, and fills in the score, time, moves, today's best and record labels. It checks
 * best moves, score and time before the win is recorded, and plays a star animation for each new
 * best. It also chooses which reward message, a daily medal, a daily crown or a 7-day crown, is
 * broadcast when the player confirms. While any record animation is starting, playingAni blocks
 * confirm and new game for one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGameWin : MonoBehaviour
{
    public UILabel uiScore;
    public UILabel uiTime;
    public UILabel uiMoves;
    public UILabel uiTodayBest;
    public UILabel uiRecord;
    public UIButton uiConformBtn;
    public UIButton uiInviteBtn;
    public UIButton uiNewGameBtn;
    public UIButton uiCloseBtn;

    public GameObject uiGetCrownAniGo;
    public GameObject uiTipInviteGo;

    public List<GameObject> uiCrownList;
    public List<GameObject> uiRecordBar;
    public List<GameObject> uiRecordStar;

    public Animation ani;
    public Animation cronAni;
    public Animation bestMoveAni;
    public Animation bestScoreAni;
    public Animation bestTimeAni;

    bool playingAni;
    bool playGetCrownAni = false;

    Callback confirmCallback;

    void Awake()
    {
        uiGetCrownAniGo.SetActive(false);

        uiScore.text = "0";
        uiTime.text = "00:00";
        uiMoves.text = "0";

        // Set replaces any delegates already on a button. The close button shares the confirm
        // handler, so closing also fires any pending reward broadcast.
        EventDelegate.Set(uiConformBtn.onClick, OnConfrimBtn);
        EventDelegate.Set(uiInviteBtn.onClick, OnInviteBtn);
        EventDelegate.Set(uiNewGameBtn.onClick, OnNewGameBtn);
        EventDelegate.Set(uiCloseBtn.onClick, OnConfrimBtn);

        playingAni = false;

        uiInviteBtn.gameObject.SetActive(false);

        uiTipInviteGo.SetActive(false);
    }

    void OnInviteBtn()
    {
        // While the invite lock applies, a true result from the box broadcasts the finish message
        // and checks the lock again to decide whether the invite tip stays visible. Otherwise the
        // invitation is sent directly.
        if (Singleton<DataInvite>.Instance.NeedShowInviteLock())
        {
            GameControl.gameControl.ShowInviteAdBox((state) =>
            {
                // unlock
                if (state)
                {
                    Messenger.Broadcast(MessageDefine.ShowFinishInviteMessage);
                    uiTipInviteGo.SetActive(Singleton<DataInvite>.Instance.NeedShowInviteLock());
                }
            });
        }
        else
        {
            GameControl.gameControl.SendInvitation();
        }
    }

    public void OnConfrimBtn()
    {
        if (playingAni)
        {
            return;
        }

        // The reward callback runs at most once per win: it is cleared after use, and SetData
        // resets it for the next win.
        if (playGetCrownAni && confirmCallback != null)
        {
            confirmCallback();
            confirmCallback = null;
        }

        Show(false);
    }

    public void OnNewGameBtn()
    {
        if (playingAni)
        {
            return;
        }

        Show(false);
        Singleton<AdSdk>.Instance.UmengOnEvent("game_start_normal", "continue");
        GameControl.gameControl.StartNewGame();
        Singleton<InterstitalController>.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Index 0, 1 and 2 of uiRecordBar and uiRecordStar are move, score and time, so both lists
    /// need at least three entries. Bars and stars appear at once, while the clips and the record
    /// sound start after 1.3 seconds.
    /// </summary>
    IEnumerator PlayGetBestRecords(bool move, bool score, bool time)
    {
        Debug.Log("PlayGetBestRecords move = " + move + ", score = " + score + ", time = " + time);

        if (move)
        {
            uiRecordBar[0].SetActive(true);
            uiRecordStar[0].SetActive(true);
        }
        else
        {
            uiRecordBar[0].SetActive(false);
            uiRecordStar[0].SetActive(false);
        }

        if (score)
        {
            uiRecordBar[1].SetActive(true);
            uiRecordStar[1].SetActive(true);
        }
        else
        {
            uiRecordBar[1].SetActive(false);
            uiRecordStar[1].SetActive(false);
        }

        if (time)
        {
            uiRecordBar[2].SetActive(true);
            uiRecordStar[2].SetActive(true);
        }
        else
        {
            uiRecordBar[2].SetActive(false);
            uiRecordStar[2].SetActive(false);
        }

        yield return new WaitForSeconds(1.3f);

        if (move)
        {
            bestMoveAni.Rewind();
            bestMoveAni.Play();
        }

        if (score)
        {
            bestScoreAni.Rewind();
            bestScoreAni.Play();
        }

        if (time)
        {
            bestTimeAni.Rewind();
            bestTimeAni.Play();
        }

        if (move || score || time)
        {
            Singleton<SoundManager>.Instance.PlaySound("new_record");
        }
    }

    public void SetData()
    {
        Singleton<AlarmReceiver>.Instance.CleanNotification(GameControl.UnfinishedNotificationId);
        GameControl.gameControl.SetEmptyHistory();

        var gameType = GameControl.gameControl.gameType;
        var gameDate = GameControl.gameControl.gameDateTime;
        var stats = Singleton<Stats>.Instance;

        if (gameType == GameControl.GameType.classic)
        {
            uiConformBtn.gameObject.SetActive(false);
            uiNewGameBtn.gameObject.SetActive(true);
        }
        else
        {
            uiConformBtn.gameObject.SetActive(true);
            uiNewGameBtn.gameObject.SetActive(false);
        }

        bool isTopScore = false;

        // The time text is read while the clock runs; the other values after Pause and SetWin, so
        // they are the ones those calls leave.
        string time = stats.time;
        stats.Pause();
        stats.SetWin();
        int score = stats.score;
        int timeElapse = stats.timeElapse;
        int moves = stats.moves;
        int mode = Singleton<GameSetting>.Instance.cardMode;
        // These best checks run before SetGameStats records this game below, so they compare
        // against the earlier totals.
        bool moveStatus = Singleton<TotalStats>.Instance.IsNewBestMoves(mode, moves);
        bool scoreStatus = Singleton<TotalStats>.Instance.IsNewBestScore(mode, score);
        bool timeStatus = Singleton<TotalStats>.Instance.IsNewBestTime(mode, timeElapse);

        isTopScore = Singleton<DataDaily>.Instance.TopScoreInMonth(gameDate.Year, gameDate.Month, score);

        bool solved = Singleton<DataDaily>.Instance.Solved(gameDate.Year, gameDate.Month, gameDate.Day);
        int completedDays = Singleton<DataDaily>.Instance.GetCompleteCount(gameDate.Year, gameDate.Month);
        int daysInMonth = DateTime.DaysInMonth(gameDate.Year, gameDate.Month);

        uiScore.text = score.ToString();
        uiTime.text = time;
        uiMoves.text = moves.ToString();

        // Both counts start at -1, so each ends as the number of positively scored days in the
        // 7-day list minus one. For example, three scored days give 2, and that value is passed to
        // the 7-day crown broadcast.
        int lastStatus = -1;
        int currentStatus = -1;

        List<ScoreData> lastDay7List = Singleton<ScoreStats>.Instance.Get7DaysTopScore();

        foreach (ScoreData sd in lastDay7List)
        {
            if (sd.score > 0)
            {
                lastStatus += 1;
            }
        }

        // The 7-day list is counted before and after this call. If recording today's score adds a
        // newly scored day, currentStatus ends above lastStatus, for example 3 against 2.
        Singleton<ScoreStats>.Instance.SetTodayScore(score, moves, timeElapse);

        if (gameType == GameControl.GameType.daily)
        {
            Singleton<DataDaily>.Instance.SetTodayScore(gameDate.Year, gameDate.Month, gameDate.Day, score);
        }

        Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, true, score, moves, timeElapse);

        List<ScoreData> tod = Singleton<ScoreStats>.Instance.GetTodayTopScore();
        TotalStats.Stats ts = Singleton<TotalStats>.Instance.GetTotalStats();

        // tod[0] requires the today list to hold at least one entry after SetTodayScore.
        uiTodayBest.text = tod[0].score.ToString();
        uiRecord.text = ts.bestScore.ToString();

        List<ScoreData> currentDay7List = Singleton<ScoreStats>.Instance.Get7DaysTopScore();

        foreach (ScoreData sd in currentDay7List)
        {
            if (sd.score > 0)
            {
                currentStatus += 1;
            }
        }

        Debug.Log("currentStatus = " + currentStatus + ", lastStatus = " + lastStatus);

        playGetCrownAni = false;
        confirmCallback = null;

        // solved was read before SetTodayScore, so it shows whether this day was already won
        // before this game. A first daily win adds the day to completedDays. Reaching 10, 20 or
        // the month's length (30 in a 30-day month) queues the medal message instead of the crown.
        if (GameControl.gameControl.gameType == GameControl.GameType.daily && !solved)
        {
            playGetCrownAni = true;
            completedDays += 1;

            if (completedDays == 10 || completedDays == 20 || completedDays == daysInMonth)
            {
                // The delegates capture completedDays, gameDate, isTopScore and currentStatus as
                // they stand when SetData finishes.
                confirmCallback = delegate
                {
                    Messenger.Broadcast(MessageDefine.ShowDailyWinMedalAniMessage, completedDays);
                };
            }
            else
            {
                confirmCallback = delegate
                {
                    Messenger.Broadcast(MessageDefine.ShowDailyWinCrownAniMessage, gameDate, isTopScore);
                };
            }
        }
            
        // Otherwise, a new scored day in the 7-day list still counts as a reward: confirming
        // plays that day's crown in the 7-day strip.
        if (!playGetCrownAni && currentStatus > lastStatus)
        {
            playGetCrownAni = true;

            confirmCallback = delegate
            {
                Messenger.Broadcast(MessageDefine.Show7DayWinCrownAniMessage, currentStatus);
            };
        }

        // Both coroutines start together. The one-second WaitForAni clears playingAni before the
        // record clips begin at 1.3 seconds, and then calls ShowRate.
        StartCoroutine(PlayGetBestRecords(moveStatus, scoreStatus, timeStatus));
        if (moveStatus || scoreStatus || timeStatus)
        {
            playingAni = true;
        }
        StartCoroutine(WaitForAni());

        GameControl.gameControl.ShowCards(false);
        GameControl.gameControl.ShowDailyBottomTip();
    }

    IEnumerator WaitForAni()
    {
        yield return new WaitForSeconds(1.0f);

        playingAni = false;
        GameControl.gameControl.ShowRate();
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            Singleton<SoundManager>.Instance.PlaySound("victory-wav");
            // Rewinding before Play restarts the victory clip from its beginning every time the
            // panel is shown.
            ani.Rewind();
            ani.Play();
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void OnEscapeKeyDown()
    {
        // Escape acts as confirm, so it is ignored while playingAni is set and it also fires the
        // pending reward.
        OnConfrimBtn();
    }
}
