using UnityEngine;

/// <summary>
/// Star rating: tapping the n-th star rates n. Five stars opens the store page. Any rating ends
/// the asking; closing without one asks again later.
/// </summary>
public class UIRateBox : UIDialog
{
	public static int RATE_NOTICE_1 = 1;

	public UIButton uiStar1;
	public UIButton uiStar2;
	public UIButton uiStar3;
	public UIButton uiStar4;
	public UIButton uiStar5;
	public UIButton uiCloseBtn;

	void Awake()
	{
		EventDelegate.Add(uiStar1.onClick, delegate { Rate(1); });
		EventDelegate.Add(uiStar2.onClick, delegate { Rate(2); });
		EventDelegate.Add(uiStar3.onClick, delegate { Rate(3); });
		EventDelegate.Add(uiStar4.onClick, delegate { Rate(4); });
		EventDelegate.Add(uiStar5.onClick, delegate { Rate(5); });
		EventDelegate.Add(uiCloseBtn.onClick, OnClose);
	}

	void Rate(int stars)
	{
		OnClose();
		if (stars == 5)
		{
			Singleton<AdSdk>.Instance.ShowRate();
			GameControl.gameControl.ShowMessageBox(UIConstantString.RATE_5_STAR_TIP);
		}
		else
		{
			GameControl.gameControl.ShowMessageBox(UIConstantString.RATE_3_STAR_TIP);
		}
		Singleton<GameSetting>.Instance.rateNotice = 0;
		Singleton<GameSetting>.Instance.Save();
		Messenger.Broadcast(MessageDefine.ShowFinishRateMessage);
	}
}
