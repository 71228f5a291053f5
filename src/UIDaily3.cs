/*
 * Runs the daily task dialog. Awake builds one day marker and one history row per slot. OnShow
 * fills them from the last seven days of scores and flags the best day. ShowUIDailyWinCrownAni
 * replays one day's completion animation and then refreshes the rows. Two tab panes are switched
 * by buttons, or both are shown together when showTabBtn is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 
/// 任务对话框ui
/// 增加切换tag页按钮
/// </summary>
public class UIDaily3 : UIDialog
{
    /// <summary>
    /// When false, Start shows both content panes at once instead of selecting tab 1.
    /// </summary>
    public bool showTabBtn;
    public UIButton uiTab1SelectedBtn;
    public UIButton uiTab2SelectedBtn;
    public UIButton uiTab1SelectBtn;
    public UIButton uiTab2SelectBtn;
    public UIButton uiConfirmBtn;
    public GameObject uiTab1ContentGo;
    public GameObject uiTab2ContentGo;
    public GameObject uiGetCrownGo;
    /// <summary>
    /// Slot parents: each entry receives one instantiated day marker, numbered from 1 in list
    /// order.
    /// </summary>
    public List<Transform> uiDailyItemGoList;
    public List<Transform> uiDailyHistoryItemGoList;

    private List<UIDaily3HistoryItem> dailyHistoryItemList;
    private List<UIDaily3Item> dailyItemList;

    void Awake()
    {
        closeAniName = "AM_UI_TipBox_Close3";
        closeWait = 0.3f;

        EventDelegate.Add(uiTab1SelectedBtn.onClick, OnTab1SelectedBtn);
        EventDelegate.Add(uiTab2SelectedBtn.onClick, OnTab2SelectedBtn);
        EventDelegate.Add(uiTab1SelectBtn.onClick, OnTab1SelectBtn);
        EventDelegate.Add(uiTab2SelectBtn.onClick, OnTab2SelectBtn);
        EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);
        
        dailyItemList = new List<UIDaily3Item>();
        for (int i = 0; i < uiDailyItemGoList.Count; i++)
        {
            UIDaily3Item dailyItem = UIDaily3Item.Create(uiDailyItemGoList[i], i + 1);
            dailyItem.SetState(false);
            dailyItemList.Add(dailyItem);
        }
        dailyHistoryItemList = new List<UIDaily3HistoryItem>();
        for (int i = 0; i < uiDailyHistoryItemGoList.Count; i++)
        {
            // Rows start with placeholder text and no icon, and the background is on for indices
            // 0, 2, 4 and so on, which shades every other row.
            UIDaily3HistoryItem tempHistoryItem = UIDaily3HistoryItem.Create(uiDailyHistoryItemGoList[i], i + 1, "--", "--", false, i%2==0);
            dailyHistoryItemList.Add(tempHistoryItem);
        }
    }
    void Start()
    {
        if (!showTabBtn)
        {
            uiTab1ContentGo.SetActive(true);
            uiTab2ContentGo.SetActive(true);
        }
        else
        {
            OnTab1SelectBtn();
        }
        
    }

    protected override void OnShow()
    {
        List<ScoreData> scoreDataList = Singleton<ScoreStats>.Instance.Get7DaysStatus();

        UIDaily3HistoryItem selectData = null;
        int maxScore = 0;

        // Visits only as many days as both the score list and the marker list hold. The history
        // list is indexed with the same i, so it needs at least that many rows.
        for (int i = 0; i < scoreDataList.Count && i < dailyItemList.Count; ++ i)
        {
            UIDaily3Item dailyItem = dailyItemList[i];
            UIDaily3HistoryItem dailyHistoryItem = dailyHistoryItemList[i];
            // Every visited row loses its icon first, so only the single best row ends up marked.
            dailyHistoryItem.ShowIcon(false);

            ScoreData scoreData = scoreDataList[i];
            if (scoreData.score > 0) // 已完成
            {
                dailyItem.SetState(true);
                dailyHistoryItem.SetData(scoreData.date, scoreData.score.ToString());
                // Strict greater-than keeps the earliest day on ties: scores 0, 120, 80, 120 mark
                // the row at index 1.
                if (selectData == null || scoreData.score > maxScore)
                {
                    selectData = dailyHistoryItem;
                    maxScore = scoreData.score;
                }
            }
        }

        if (selectData != null)
        {
            selectData.ShowIcon(true);
        }
    }
    /// <summary>
    /// 播放每日任务通关动画
    /// </summary>
    public void ShowUIDailyWinCrownAni(int dailyStatus)
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        if (showTabBtn)
        {
            OnTab1SelectBtn();
        }
        StartCoroutine(DoShowUIDailyWinCrownAni(dailyStatus));
    }
    IEnumerator DoShowUIDailyWinCrownAni(int dailyStatus)
    {        
        yield return new WaitForSeconds(0.5f);
        // dailyStatus is a zero-based index into the markers, so the marker labelled 1 is index 0.
        dailyItemList[dailyStatus].PlayDoneAni();
        yield return new WaitForSeconds(1);
        // OnShow re-reads the scores so the rows and the best-day icon match the new result.
        OnShow();
        uiGetCrownGo.SetActive(false);
    }

    //主界面tab按钮
    private void OnTab1SelectedBtn()
    {

    }

    private void OnTab2SelectedBtn()
    {


    }

    /// <summary>
    /// Shows tab 1's selected marker and content and hides tab 2's, and OnTab2SelectBtn mirrors
    /// this.
    /// </summary>
    private void OnTab1SelectBtn()
    {
        uiTab1SelectedBtn.gameObject.SetActive(true);
        uiTab2SelectedBtn.gameObject.SetActive(false);
        uiTab1ContentGo.SetActive(true);
        uiTab2ContentGo.SetActive(false);
    }

    private void OnTab2SelectBtn()
    {
        uiTab2SelectedBtn.gameObject.SetActive(true);
        uiTab1SelectedBtn.gameObject.SetActive(false);
        uiTab2ContentGo.SetActive(true);
        uiTab1ContentGo.SetActive(false);
    }

    private void OnConfirmBtn()
    {
        OnClose();
    }

}
