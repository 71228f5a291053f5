using UnityEngine;

/// <summary>
/// The NGUI root: holds the bottom bar, whose fields hold most dialogs, and the dialogs the game
/// opens itself. Applies the saved language, orientation and hand.
/// </summary>
public class UIControl : MonoBehaviour
{
	public static UIControl uiControl;

	public UIRoot uiRoot;
	public UIBottom bottom;
	public UIQuitWindow uiQuitWindow;
	public UIRateBox uiRateBox;
	public UIDaily2 uiDaily2;
	public UIGDPRConfirmDialog uiGDPRConfirm;
	public DeviceEvent deviceEvent;
	public UIGiftIcon uiGiftIcon;

	void Awake()
	{
		uiControl = this;
		// The invite prompt opens from the win screen too, not only over the options.
		bottom.uiOption.uiTipInvite.transform.parent = transform;
		// Set in the scene: the gift icon opens the reward board of promoted apps.
		uiGiftIcon.showMoreDialog = true;
		// Set in the scene: the gift's picture and button, and the bar's promotion sprite, sit in the objects shown for them.
		uiGiftIcon.uiGift.transform.parent = uiGiftIcon.uiGiftGo.transform;
		uiGiftIcon.uiGiftBtn.transform.parent = uiGiftIcon.uiGiftGo.transform;
		bottom.uiDevAdSprite.transform.parent = bottom.uiDevAdGo.transform;
		// Set in the scene: the orientation toggles are one radio group.
		foreach (UIToggle toggle in bottom.uiOption.uiOrientation)
		{
			toggle.group = 1;
		}
		// Set in the scene: the bar's button places, outermost first, the right ones mirroring the left.
		for (int i = 0; i < bottom.leftContainer.Count; i++)
		{
			bottom.leftContainer[i] = new Vector3(100f * i - 300f, 0f, 0f);
			bottom.rightContainer[i] = new Vector3(300f - 100f * i, 0f, 0f);
		}
		string language = Singleton<GameSetting>.Instance.language;
		if (!string.IsNullOrEmpty(language))
		{
			Localization.language = language;
		}
	}

	void Start()
	{
		int orientation = Singleton<GameSetting>.Instance.orientation;
		deviceEvent.Init(OnDeviceOrientationChange, orientation != Orientation.auto);
		ChangeOrientation(orientation);
		bottom.Show(true);
	}

	/// <summary>
	/// Closes the top dialog: the dialogs over the others first, then the win screen, then the bar's
	/// panels; false when none is open.
	/// </summary>
	public bool OnEscapeKeyDown()
	{
		UIDialog[] dialogs = { uiQuitWindow, uiRateBox, uiDaily2, uiGDPRConfirm, bottom.uiDailyNotice, bottom.uiOption.uiTipInvite };
		foreach (UIDialog dialog in dialogs)
		{
			if (dialog.IsShowing())
			{
				dialog.OnEscapeKeyDown();
				return true;
			}
		}
		if (Singleton<AdRewardBoard>.Instance.IsShowing())
		{
			Singleton<AdRewardBoard>.Instance.Hide();
			return true;
		}
		if (GameControl.gameControl.uiGameWin.IsShowing())
		{
			GameControl.gameControl.uiGameWin.OnEscapeKeyDown();
			return true;
		}
		return bottom.OnEscapeKeyDown();
	}

	public void ChangeHandedLayout()
	{
		bottom.SetLayout();
		GameControl.gameControl.LayoutTable();
	}

	/// <summary>
	/// Orientation values: portrait and landscape fix the screen, auto follows the device.
	/// </summary>
	public void ChangeOrientation(int orientation)
	{
		deviceEvent.SetLocked(orientation != Orientation.auto);
		if (orientation == Orientation.portrait)
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}
		else if (orientation == Orientation.landscape)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		else
		{
			ScreenOrientation deviceOrientation = Orientation.DeviceOrientationToScreenOrientation(Input.deviceOrientation);
			if (deviceOrientation != ScreenOrientation.Unknown)
			{
				Screen.orientation = deviceOrientation;
			}
		}
		Relayout();
	}

	void OnDeviceOrientationChange(DeviceOrientation deviceOrientation)
	{
		ScreenOrientation screenOrientation = Orientation.DeviceOrientationToScreenOrientation(deviceOrientation);
		if (screenOrientation != ScreenOrientation.Unknown && !Orientation.IsSameLayout(screenOrientation, Screen.orientation))
		{
			Screen.orientation = screenOrientation;
			Relayout();
		}
	}

	void Relayout()
	{
		bottom.SetLayout();
		GameControl.gameControl.LayoutTable();
		GameControl.gameControl.uiAutoComplete.SetLayout();
	}
}
