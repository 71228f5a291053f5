/*
 * Shows the three stat views, filling every label from TotalStats each time the dialog opens.
 * Reset goes through the shared yes/no box, and the data is cleared and the labels redrawn only on
 * a yes answer.
 */
using UnityEngine;

/// <summary>
/// Statistics dialog. Each label array is indexed by view: 0 draw-1, 1 draw-3, 2 both.
/// </summary>
public class UIStatistics : UIDialog
{
	public UILabel[] uiPlayed;
	public UILabel[] uiWon;
	public UILabel[] uiWinPercentage;
	public UILabel[] uiStreak;
	public UILabel[] uiBestMoves;
	public UILabel[] uiBestTime;
	public UILabel[] uiBestScore;
	public UILabel[] uiCumulativeScore;

	public UIButton uiResetBtn;
	public UIButton uiCloseBtn;

	void Awake()
	{
		EventDelegate.Add(uiResetBtn.onClick, OnResetBtn);
		EventDelegate.Add(uiCloseBtn.onClick, OnClose);
	}

	protected override void OnShow()
	{
		Refresh();
	}

	void Refresh()
	{
		TotalStats totalStats = Singleton<TotalStats>.Instance;
		// Each label array needs at least one entry per view here, three in all, or Refresh throws
		// IndexOutOfRangeException.
		TotalStats.Stats[] views = { totalStats.GetDraw1Stats(), totalStats.GetDraw3Stats(), totalStats.GetTotalStats() };
		for (int i = 0; i < views.Length; i++)
		{
			uiPlayed[i].text = views[i].gamePlayed.ToString();
			uiWon[i].text = views[i].gameWon.ToString();
			uiWinPercentage[i].text = views[i].WinPercentage();
			uiStreak[i].text = views[i].winningStreak.ToString();
			uiBestMoves[i].text = views[i].bestMoves.ToString();
			uiBestTime[i].text = views[i].BestTime();
			uiBestScore[i].text = views[i].bestScore.ToString();
			uiCumulativeScore[i].text = views[i].cumulativeScore.ToString();
		}
	}

	void OnResetBtn()
	{
		// Cleared on yes only.
		UIControl.uiControl.uiQuitWindow.Show(true, UIConstantString.STATS_RESET_TIP, delegate(bool state)
		{
			if (state)
			{
				Singleton<TotalStats>.Instance.ResetData();
				// Redraws the labels because the dialog stays open behind the yes/no box and would
				// otherwise still show the old numbers.
				Refresh();
			}
		});
	}
}
