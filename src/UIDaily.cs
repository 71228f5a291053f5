/*
 * Drives a daily-challenge calendar dialog. It builds a fixed 6×7 grid of date cells once, then
 * repaints that grid one month at a time from DataDaily scores and completion counts. The shown
 * year and month are kept on DataDaily, so reopening the dialog and the end of the medal and crown
 * animations all return to the same month. A cell is selected either during a repaint or by a
 * click, and the selection fills the day panel and decides which of the play, unlock-play and
 * replay buttons is visible. Those buttons put a start-game step into closeCallback and then
 * close; that step reads selectedDate when it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolviVex;

public class UIDaily : UIDialog
{
    public GameObject DatePrefab;
    public Transform dateObjParent;
    public List<UIDate> dateList = new List<UIDate>();
    public UILabel uiTitle;
    public UILabel uiDayTitle;
    public UILabel uiDayState;
    public UILabel uiMonthWinTimes;
    public UILabel uiAllWinTimes;
    public UIButton uiPageButtonNext;
    public UIButton uiPageButtonPrv;
    public UIButton uiPlayButton;
    public UIButton uiUnlockPlayButton;
    public UIButton uiCloseButton;
    public UIButton uiLeaderButton;
    public UIButton uiReplayButton;
    public UIButton uiInfoButton;
    public UIDaily30GetCrown uiGetCrown;
    public UIDaily30GetMedal uiGetMedal;
    public UIToggle uiCheckToggle;
    public UIDailyInfo uiDailyInfo;
    public UIProgressBar uiProgress;
    public UILabel uiTotalDays;
    public List<GameObject> uiMedalBarIcon;
    public List<GameObject> uiMedalTopIcon;
    public List<GameObject> uiDayStateIcon;
    public Animation aniMedalIcon;
    public List<GameObject> uiMedalTipBox;
    public List<GameObject> uiMedalTipBoxParent;
    public List<UILabel> uiMedalTipBoxStatus;
    public List<UILabel> uiMedalTipBoxProgress;

    /// <summary>
    /// The cell whose day the side panel and the play buttons refer to. It is set by ShowMonthData
    /// and OnDateClick, and it is read by the medal tips and by the start-game callbacks.
    /// </summary>
    protected UIDate selectedDate;

    void Awake()
    {
        // The toggle is set from the saved setting before its onChange handler is attached, so
        // this first assignment cannot call OnNotifyChange.
        uiCheckToggle.value = (Singleton<GameSetting>.Instance.notify == 1);
        EventDelegate.Set(uiPageButtonNext.onClick, OnNextBtn);
        EventDelegate.Set(uiPageButtonPrv.onClick, OnPrvBtn);
        EventDelegate.Set(uiUnlockPlayButton.onClick, OnUnlockPlayBtn);
        EventDelegate.Set(uiPlayButton.onClick, OnPlayBtn);
        EventDelegate.Set(uiReplayButton.onClick, OnPlayBtn);
        EventDelegate.Set(uiCloseButton.onClick, OnCloseBtn);
        EventDelegate.Set(uiLeaderButton.onClick, OnLeaderBoardBtn);
        EventDelegate.Set(uiCheckToggle.onChange, OnNotifyChange);
        EventDelegate.Set(uiInfoButton.onClick, OnInfoBtn);

        // Builds the 42 cells once, in row-major order, so cell index = row * 7 + column. Columns
        // are 80 units apart and rows step down by 70. For example, row 2, column 3 sits at (240,
        // -140) and is index 17.
        for (int i = 0 ; i < 6 ; i ++)
        {
            int y = i * -70;
            for (int j = 0 ; j < 7 ; j ++)
            {
                int x = j * 80;
                Vector3 pos = new Vector3(x, y, 0);
                UIDate obj = UIDate.Create(dateObjParent, pos);
                UIEventListener.Get(obj.gameObject).onClick = OnDateClick;
                dateList.Add(obj);
            }
        }
        UIEventListener.Get(uiMedalTipBoxParent[0]).onClick = OnMedal0TipClick;
        UIEventListener.Get(uiMedalTipBoxParent[1]).onClick = OnMedal1TipClick;
        UIEventListener.Get(uiMedalTipBoxParent[2]).onClick = OnMedal2TipClick;
        UIEventListener.Get(this.gameObject).onClick = OnSpaceClick;
    }

    /// <summary>
    /// A showingYear or showingMonth of 0 means no month has been stored yet, so the dialog opens
    /// on the current month through OnNextBtn.
    /// </summary>
    protected override void OnShow()
    {
        uiGetCrown.Show(false);

        if (Singleton<DataDaily>.Instance.showingYear == 0 || Singleton<DataDaily>.Instance.showingMonth == 0)
        {
            OnNextBtn();
        }
        else
        {
            ShowMonthData(Singleton<DataDaily>.Instance.showingYear, Singleton<DataDaily>.Instance.showingMonth);
        }
    }

    /// <summary>
    /// While the info panel is open, Escape goes to that panel instead of to this dialog.
    /// </summary>
    public override void OnEscapeKeyDown()
    {
        if (uiDailyInfo.IsShowing())
        {
            uiDailyInfo.OnEscapeKeyDown();
        }
        else
        {
            base.OnEscapeKeyDown();
        }
    }

    /// <summary>
    /// Opens the dialog and stores the caller's callback as closeCallback, then runs the medal
    /// animation.
    /// </summary>
    public void ShowUIDailyWinMedalAni(int days, Callback callback)
    {
        this.Show(true, null);
        this.closeCallback = callback;
        StartCoroutine(DoShowUIDailyWinMedalAni(days));
    }

    private IEnumerator DoShowUIDailyWinMedalAni(int days)
    {
        uiMedalTopIcon[0].SetActive(false);
        uiMedalTopIcon[1].SetActive(false);
        uiMedalTopIcon[2].SetActive(false);

        // The medal tier comes from the milestone day count: 10 maps to index 0, 20 to index 1,
        // and any other value to index 2.
        int index = 0;
        if (days == 10)
        {
            index = 0;
        }
        else if (days == 20)
        {
            index = 1;
        }
        else
        {
            index = 2;
        }

        uiGetMedal.Show(true, index);
        // The medal panel stays up for 3 seconds. After that, only the earned tier's top icon is
        // lit and it is animated, and after 1 more second the month is redrawn from stored data.
        yield return new WaitForSeconds(3);
        uiGetMedal.Show(false, 0);
        for (int i = 0 ; i < uiMedalTopIcon.Count ; i ++)
        {
            if (i == index)
            {
                uiMedalTopIcon[i].SetActive(true);
            }
            else
            {
                uiMedalTopIcon[i].SetActive(false);
            }
        }

        aniMedalIcon.Play();
        yield return new WaitForSeconds(1);
        ShowMonthData(Singleton<DataDaily>.Instance.showingYear, Singleton<DataDaily>.Instance.showingMonth);
    }

    public void ShowUIDailyWinCrownAni(DateTime dt, bool topScore, Callback callback)
    {
        this.Show(true, null);
        this.closeCallback = callback;
        StartCoroutine(DoShowUIDailyWinCrownAni(dt, topScore));
    }

    private IEnumerator DoShowUIDailyWinCrownAni(DateTime dt, bool topScore)
    {
        Debug.Log("DoShowUIDailyWinCrownAni DateTime = " + dt.ToString());
        // The crown on the won date's cell is hidden first, so it can appear again after the crown
        // panel has been shown.
        foreach (UIDate date in dateList)
        {
            if (date.Equal(dt))
            {
                date.HideCrowns();
                break;
            }
        }

        uiGetCrown.Show(true);
        yield return new WaitForSeconds(3);
        uiGetCrown.Show(false);
        // The crown goes back on the cell only when the won date's month is the one on screen,
        // because dateList always holds the displayed month. A top score gets the platinum crown.
        if (Singleton<DataDaily>.Instance.showingYear == dt.Year &&
            Singleton<DataDaily>.Instance.showingMonth == dt.Month)
        {
            foreach (UIDate date in dateList)
            {
                if (date.Equal(dt))
                {
                    if (topScore)
                    {
                        date.ShowPlatinumCrown(true, true);
                    }
                    else
                    {
                        date.ShowCrown(true, true);
                    }
                    break;
                }
            }
        }

        yield return new WaitForSeconds(1);
        // The full repaint then recomputes every crown, including which single cell holds the
        // platinum one.
        ShowMonthData(Singleton<DataDaily>.Instance.showingYear, Singleton<DataDaily>.Instance.showingMonth);
    }

    /// <summary>
    /// The setting is saved and an analytics event is reported only when the value actually differs
    /// from the stored one.
    /// </summary>
    void OnNotifyChange()
    {
        HideMedalTips();
        int v = uiCheckToggle.value ? 1 : 0;
        if (Singleton<GameSetting>.Instance.notify != v)
        {
            Singleton<GameSetting>.Instance.notify = v;
            Singleton<GameSetting>.Instance.Save();
            if (v == 1)
            {
                Singleton<AdSdk>.Instance.UmengOnEvent("notification_on");
            }
            else
            {
                Singleton<AdSdk>.Instance.UmengOnEvent("notification_off");
            }
        }
    }

    void OnLeaderBoardBtn()
    {
        GameControl.gameControl.ShowLeaderBoard();
    }

    void OnInfoBtn()
    {
        HideMedalTips();
        uiDailyInfo.Show(true, null);
    }

    void OnCloseBtn()
    {
        // The daily-notice flag is cleared only on this explicit close, not on the play paths.
        GameControl.gameControl.fromDailyNotice = false;
        OnClose();
    }

    /// <summary>
    /// The "not today" event is reported first. If a rewarded video is available, the game start is
    /// attached only after the video's callback runs. Otherwise the flow falls through to
    /// OnPlayBtn, which also shows an interstitial.
    /// </summary>
    void OnUnlockPlayBtn()
    {
        Singleton<AdSdk>.Instance.UmengOnEvent("game_daily_not_today");
        if (Singleton<AdSdk>.Instance.canWatchVideo())
        {
            Singleton<AdSdk>.Instance.ShowRewardedVideo(delegate
            {
                // The date is built from selectedDate when closeCallback runs, not when the button
                // was pressed.
                this.closeCallback = delegate
                {
                    GameControl.gameControl.ShowTable(true);
                    DateTime date = new DateTime(selectedDate.year, selectedDate.month, selectedDate.day);
                    GameControl.gameControl.StartDailyGame(date);
                };
                this.OnClose();
            });
        }
        else
        {
            OnPlayBtn();
        }
    }

    void OnPlayBtn()
    {
        // The start-game work goes into closeCallback and OnClose follows, so starting is tied to
        // closing the dialog. Replay uses this same path.
        closeCallback = delegate
        {
            GameControl.gameControl.ShowTable(true);
            DateTime date = new DateTime(selectedDate.year, selectedDate.month, selectedDate.day);
            GameControl.gameControl.StartDailyGame(date);
            Singleton<InterstitalController>.Instance.ShowInterstitial();
        };
        OnClose();
    }

    /// <summary>
    /// Next always means the current month by the NtpClient clock, and Prev means the month before
    /// it. Only these two pages are reachable, and each button hides itself and shows the other.
    /// </summary>
    void OnNextBtn()
    {
        uiPageButtonNext.gameObject.SetActive(false);
        uiPageButtonPrv.gameObject.SetActive(true);
        DateTime now = Singleton<NtpClient>.Instance.now;
        ShowMonthData(now.Year, now.Month);
    }

    void OnPrvBtn()
    {
        uiPageButtonNext.gameObject.SetActive(true);
        uiPageButtonPrv.gameObject.SetActive(false);
        DateTime now = Singleton<NtpClient>.Instance.now;
        int y = now.Year;
        int m = now.Month;
        // January rolls back to December of the previous year. For example, 2024-01 becomes year
        // 2023, month 12.
        m --;
        if (m == 0)
        {
            m = 12;
            y --;
        }
        ShowMonthData(y, m);
    }

    /// <summary>
    /// Repaints the whole grid for one month. It stores the month as the shown one, updates the
    /// medal bar, progress and counters, places days by weekday offset, crowns solved days, and
    /// platinum-crowns the highest score. It also moves the selection, which starts
    /// SetSelectedData.
    /// </summary>
    void ShowMonthData(int year, int month)
    {
        HideMedalTips();
        Singleton<DataDaily>.Instance.showingYear = year;
        Singleton<DataDaily>.Instance.showingMonth = month;
        DateTime showMonthTime = new DateTime(year, month, 1);
        uiTitle.text = SolviVex.Utils.GetLocalizationValue(showMonthTime.ToString("MMMM"));

        int i;
        // Today's day number comes from the local clock (DateTime.Today), while the paging buttons
        // use NtpClient.
        int today_day = DateTime.Today.Day;
        int days = DateTime.DaysInMonth(year, month);
        uiTotalDays.text = days.ToString();
        DateTime dt = new DateTime(year, month, 1);
        // DayOfWeek counts Sunday as 0, so the first cell of each row is Sunday. For a 30-day
        // month starting on Wednesday, start_weeks = 3, days 1–30 fill cells 3–32, and maxDay =
        // 33.
        int start_weeks = (int)dt.DayOfWeek;
        int cellIndex = 0;
        int maxDay = start_weeks + days;
        // Marks the last playable cell. If today is the 15th, todayIndex = 3 + 15 - 1 = 17. For
        // any other month every day is playable, so it becomes the last day's cell: 3 + 30 - 1 =
        // 32.
        int todayIndex = start_weeks + today_day - 1;
        if (month != DateTime.Today.Month)
        {
            todayIndex = start_weeks + days - 1;
        }
        // Starting at -1 lets any positive score win. The strict > below keeps the earliest cell
        // when scores tie.
        int maxScore = -1;
        DataDaily data = Singleton<DataDaily>.Instance;
        UIDate maxDateObj = null;
        // Chosen anew for the month shown: a cell kept from another month now holds another date.
        selectedDate = null;

        int monthCompleteCount = data.GetCompleteCount(year, month);
        // The bar can light several icons at once. The top icon shows only the highest tier
        // reached, and the full-month tier needs the count to equal the number of days.
        uiMedalBarIcon[0].SetActive((monthCompleteCount >= 10));
        uiMedalBarIcon[1].SetActive((monthCompleteCount >= 20));
        uiMedalBarIcon[2].SetActive((monthCompleteCount >= days));
        uiMedalTopIcon[0].SetActive(false);
        uiMedalTopIcon[1].SetActive(false);
        uiMedalTopIcon[2].SetActive(false);
        if (monthCompleteCount == days)
        {
            uiMedalTopIcon[2].SetActive(true);
        }
        else if (monthCompleteCount >= 20)
        {
            uiMedalTopIcon[1].SetActive(true);
        }
        else if (monthCompleteCount >= 10)
        {
            uiMedalTopIcon[0].SetActive(true);
        }

        // This is the fraction of the month completed. For example, 15 of 30 days gives 0.5.
        uiProgress.value = (float)monthCompleteCount / days;

        uiMonthWinTimes.text = monthCompleteCount.ToString();
        uiAllWinTimes.text = data.allTimeCrown.ToString();

        Debug.Log("ShowMonthData year = " + year + ", month = " + month);
        Debug.Log("todayIndex = " + todayIndex + ", days = " + days);

        for (i = 0 ; i < 6 ; i ++)
        {
            for (int j = 0 ; j < 7 ; j ++)
            {
                cellIndex = i * 7 + j;
                UIDate obj = dateList[cellIndex];
                // Converts a cell to its day of the month. Cell 10 with start_weeks 3 gives day 8.
                // Cells outside [start_weeks, maxDay) are hidden.
                int day = cellIndex + 1 - start_weeks;
                if (cellIndex >= start_weeks && cellIndex < maxDay)
                {
                    obj.Show(true);
                    obj.ShowNewTip(false);
                    // 未解
                    bool isUnsolved = false;
                    if (month == DateTime.Today.Month)
                    {
                        obj.Set(year, month, day, false, false, false, (cellIndex <= todayIndex));
                        // Future days in the current month are drawn as not clickable. The
                        // continue skips scoring and selection for them, so they never get a crown
                        // or the selection.
                        if (cellIndex > todayIndex)
                        {
                            obj.SetClickable(false);
                            continue;
                        }
                        else
                            obj.SetClickable(true);
                    }
                    else
                    {
                        obj.Set(year, month, day, false, false, false, true);
                        obj.SetClickable(true);
                    }

                    int score = data.GetScore(year, month, day);
                    if (score > 0)
                    {
                        obj.ShowCrown(true, false);
                        if (score > maxScore)
                        {
                            maxDateObj = obj;
                            maxScore = score;
                        }
                    }
                    else
                    {
                        isUnsolved = true;
                    }
                    // Each unsolved reachable day takes over the selection, so after the loop the
                    // last one in grid order is selected. If every day is solved, the last
                    // reachable day is.
                    if (isUnsolved || (cellIndex == todayIndex && selectedDate == null))
                    {
                        if (selectedDate != null)
                        {
                            selectedDate.SetSelected(false);
                        }
                        selectedDate = obj;
                        selectedDate.SetSelected(true);
                        // Each change of selection starts its own SetSelectedData, so one repaint
                        // may start several of them.
                        StartCoroutine(SetSelectedData(selectedDate.year, selectedDate.month, selectedDate.day));
                    }
                }
                else
                    obj.Show(false);
            }
        }

        // The platinum crown goes on only after the loop, once the highest score is known. That
        // cell was given the plain crown earlier in the loop.
        if (maxDateObj != null)
        {
            maxDateObj.ShowPlatinumCrown(true, false);
        }
        // The new-day tip appears only on today's cell, and only while today is still unsolved.
        if (month == DateTime.Today.Month)
        {
            if (!data.Solved(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day))
            {
                dateList[todayIndex].ShowNewTip(true);
            }
        }
    }

    /// <summary>
    /// Clicks on non-clickable (future) cells are ignored. For a clickable cell, the selection
    /// moves and one of the three day-state icons is shown: plain crown, platinum crown, or
    /// unsolved.
    /// </summary>
    void OnDateClick(GameObject go)
    {
        HideMedalTips();
        UIDate obj = go.GetComponent<UIDate>();
        if (obj.clickable)
        {
            if (selectedDate != null)
            {
                selectedDate.SetSelected(false);
            }
            selectedDate = obj;
            selectedDate.SetSelected(true);
            uiDayStateIcon[0].SetActive(false);
            uiDayStateIcon[1].SetActive(false);
            uiDayStateIcon[2].SetActive(false);
            if (selectedDate.IsShowCrown())
            {
                uiDayStateIcon[1].SetActive(true);
            }
            else if (selectedDate.IsShowPlatinumCrown())
            {
                uiDayStateIcon[2].SetActive(true);
            }
            else
            {
                uiDayStateIcon[0].SetActive(true);
            }
            StartCoroutine(SetSelectedData(obj.year, obj.month, obj.day));
        }
    }

    /// <summary>
    /// The day title is set at once. The solved or unsolved text and the button set are applied one
    /// frame later.
    /// </summary>
    IEnumerator SetSelectedData(int year, int month, int day)
    {
        int score = Singleton<DataDaily>.Instance.GetScore(year, month, day);
        DateTime showDataTime = new DateTime(year, month, day);

        uiDayTitle.text = SolviVex.Utils.GetLocalizationValue(showDataTime.ToString("MMMM")) + " " + day;

        yield return null;

        if (score > 0)
        {
            uiDayState.text = "[17b146]" + Localization.Get(UIConstantString.DAILY_SOLVED) + "[-]";
            uiUnlockPlayButton.gameObject.SetActive(false);
            uiPlayButton.gameObject.SetActive(false);
            uiReplayButton.gameObject.SetActive(true);
        }
        else
        {
            uiDayState.text = "[ff001e]" + Localization.Get(UIConstantString.DAILY_UNSOLVED) + "[-]";
            // An unsolved day other than today's date (DateTime.Now) offers the unlock button,
            // which goes through a rewarded video. Today offers the direct play button.
            if (DateTime.Now.Year != year || DateTime.Now.Month != month || DateTime.Now.Day != day)
            {
                uiUnlockPlayButton.gameObject.SetActive(true);
                uiPlayButton.gameObject.SetActive(false);
                uiReplayButton.gameObject.SetActive(false);
            }
            else
            {
                uiUnlockPlayButton.gameObject.SetActive(false);
                uiPlayButton.gameObject.SetActive(true);
                uiReplayButton.gameObject.SetActive(false);
            }
        }
    }

    void HideMedalTips()
    {
        foreach (GameObject box in uiMedalTipBox)
        {
            box.SetActive(false);
        }
    }

    /// <summary>
    /// Opens one tip box and hides the rest. Its status and progress are written one frame later.
    /// Progress is capped at the target, so 25 completions against 10 shows "10 / 10".
    /// </summary>
    IEnumerator DoSetMedalTipInfo(int index, int complete, int total)
    {
        HideMedalTips();
        uiMedalTipBox[index].SetActive(true);
        yield return null;
        if (complete >= total)
        {
            uiMedalTipBoxStatus[index].text = "[17b146]" + Localization.Get(UIConstantString.DAILY_SOLVED) + "[-]";
            uiMedalTipBoxProgress[index].text = total + " / " + total;
        }
        else
        {
            uiMedalTipBoxStatus[index].text = "[ff001e]" + Localization.Get(UIConstantString.DAILY_UNSOLVED) + "[-]";
            uiMedalTipBoxProgress[index].text = complete + " / " + total;
        }
    }

    /// <summary>
    /// The tips count completions for the month of the selected date. The three targets are 10, 20
    /// and the number of days in that month.
    /// </summary>
    void OnMedal0TipClick(GameObject go)
    {
        int y = selectedDate.year;
        int m = selectedDate.month;
        int complete = Singleton<DataDaily>.Instance.GetCompleteCount(y, m);
        StartCoroutine(DoSetMedalTipInfo(0, complete, 10));
    }

    void OnMedal1TipClick(GameObject go)
    {
        int y = selectedDate.year;
        int m = selectedDate.month;
        int complete = Singleton<DataDaily>.Instance.GetCompleteCount(y, m);
        StartCoroutine(DoSetMedalTipInfo(1, complete, 20));
    }

    void OnMedal2TipClick(GameObject go)
    {
        int y = selectedDate.year;
        int m = selectedDate.month;
        int total = DateTime.DaysInMonth(y, m);
        int complete = Singleton<DataDaily>.Instance.GetCompleteCount(y, m);
        StartCoroutine(DoSetMedalTipInfo(2, complete, total));
    }

    /// <summary>
    /// A click on the dialog background closes any open medal tip.
    /// </summary>
    void OnSpaceClick(GameObject go)
    {
        HideMedalTips();
    }
}
