/*
 * Runs the options dialog. OnShow copies the stored GameSetting values into the toggles and
 * preview images. Each toggle or button handler writes its change back to GameSetting, saves it
 * and reports an event through AdSdk. The card back, card front, backdrop and language buttons
 * each open a child dialog with a callback that refreshes the matching preview. Escape goes to the
 * first open child dialog, and invite or rate completion messages refresh any open picker list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选项对话框
/// </summary>
public class UIOption : UIDialog
{
	public UIButton uiConfirm; //确定按钮

	/// <summary>
	/// Awake binds indexes 0, 1 and 2 to portrait, landscape and auto, so the array needs at least
	/// three entries. doSetOrientation matches these indexes against the stored orientation.
	/// </summary>
	public UIToggle[] uiOrientation; //屏幕方向设置

	public UIToggle uiSound; //声音设置

	public UIToggle uiDraw3; //三张牌模式设置

	public UIToggle uiHint; //提示开关设置

	public UIToggle uiLeftHand; //开启左手模式

	public GameObject uiBackdropBtn;

	public GameObject uiCardBackBtn;

	public GameObject uiCardFrontBtn;

	public GameObject uiLanguageBtn;

	public GameObject uiContactUsBtn;

	public GameObject uiInviteBtn;

	public GameObject uiQuitBtn;

	public UIBackdrop uiBackdrop;

	public UICardBack uiCardBack;

	public UICardFront uiCardFront;
	
	public UISelectLanguage uiLanguage;
	
	public UITipInvite uiTipInvite;

	public UISprite uiCardBackSprite;

	public UISprite uiCardFrontSprite;
	
	public UISprite uiLanguageSprite;

	public UITexture uiBackdropTexture;

    public UIScrollView uiScrollview;

    public UIGrid uiGrid;

	private int leftHanded;

	private int orientation;

	void Awake()
	{
		// Handlers are bound once here. UIToggle.onChange also fires when OnShow sets toggle
		// values from code, not only on user taps.
		EventDelegate.Add(uiConfirm.onClick, OnCloseBtn);
		EventDelegate.Add(uiSound.onChange, OnSoundChange);
		EventDelegate.Add(uiDraw3.onChange, OnDraw3Change);
		EventDelegate.Add(uiHint.onChange, OnHintChange);
		EventDelegate.Add(uiLeftHand.onChange, OnLeftHandChange);

		UIEventListener.Get(uiBackdropBtn).onClick = OnBackdropBtn;
		UIEventListener.Get(uiCardBackBtn).onClick = OnCardBackBtn;
		UIEventListener.Get(uiCardFrontBtn).onClick = OnCardFrontBtn;
		UIEventListener.Get(uiLanguageBtn).onClick = OnLanguageBtn;
		UIEventListener.Get(uiContactUsBtn).onClick = OnContactUsBtn;
		UIEventListener.Get(uiInviteBtn).onClick = OnInviteBtn;
		UIEventListener.Get(uiQuitBtn).onClick = OnQuitBtn;

		EventDelegate.Add(uiOrientation[0].onChange, OnOrientationPortrait);
		EventDelegate.Add(uiOrientation[1].onChange, OnOrientationLandscape);
		EventDelegate.Add(uiOrientation[2].onChange, OnOrientationAuto);

		// Both messages lead to the same refresh of open picker lists. OnInviteBtn also broadcasts
		// the invite message after a successful ad box.
		Messenger.AddListener(MessageDefine.ShowFinishRateMessage, OnShowFinishRateMessage);
		Messenger.AddListener(MessageDefine.ShowFinishInviteMessage, OnShowFinishInviteMessage);
	}

	void Start () {
	}

	//override
	protected override void OnShow()
	{
		// Hint and sound are on when stored as 1, and three-card mode is on when cardMode is 3.
		uiHint.value = Singleton<GameSetting>.Instance.hint == 1;
		uiSound.value = Singleton<GameSetting>.Instance.sound == 1;
		uiDraw3.value = Singleton<GameSetting>.Instance.cardMode == 3;
		uiLeftHand.value = Singleton<GameSetting>.Instance.leftHanded == (int)eLEFTED.Left;

		SetCardBack();
		SetCardFront();
		SetBackdrop();


		SetLanguage();

		StartCoroutine(doSetOrientation());
    }

    IEnumerator doSetOrientation()
    {
        // Waits one frame before touching the orientation toggles, scroll view and grid.
        yield return null;

        // Only the toggle whose index equals the stored orientation is turned on. For a stored 2,
        // index 2 is on and 0 and 1 are off. A value outside 0..Length-1 leaves all of them off.
        for (int i = 0; i < uiOrientation.Length; i++)
        {
            if (Singleton<GameSetting>.Instance.orientation == i)
            {
                uiOrientation[i].Set(true);
            }
            else
            {
                uiOrientation[i].Set(false);
            }
        }

        uiScrollview.ResetPosition();
        uiGrid.repositionNow = true;
    }

    /// <summary>
    /// 监听Esc按下事件
    /// </summary>
    public override void OnEscapeKeyDown()
	{
		// The first open child dialog in this order takes the key. The options dialog handles the
		// key itself only when none of the five is showing.
		if (uiBackdrop.IsShowing ()) {
			uiBackdrop.OnEscapeKeyDown ();
		} else if (uiCardBack.IsShowing ()) {
			uiCardBack.OnEscapeKeyDown ();
		} else if (uiCardFront.IsShowing ()) {
			uiCardFront.OnEscapeKeyDown ();
		} else if (uiTipInvite.IsShowing ()) {
			uiTipInvite.OnEscapeKeyDown ();
		} else if (uiLanguage.IsShowing ()) {
			uiLanguage.OnEscapeKeyDown ();
		} else {
			base.OnEscapeKeyDown ();
		}
	}

	/// <summary>
	/// 完成五星打分后的回调事件
	/// </summary>
	void OnShowFinishRateMessage()
	{
		// Refreshes a list only while both it and the options dialog are showing.
		if (IsShowing () && uiCardBack.IsShowing ()) {
			uiCardBack.RefreshCardBack ();
		}
		if (IsShowing () && uiBackdrop.IsShowing ()) {
			uiBackdrop.RefreshBackdrop ();
		}
	}

	/// <summary>
	/// 完成邀请后的回调事件
	/// </summary>
	void OnShowFinishInviteMessage()
	{
		if (IsShowing () && uiCardBack.IsShowing ()) {
			uiCardBack.RefreshCardBack ();
		}
		if (IsShowing () && uiBackdrop.IsShowing ()) {
			uiBackdrop.RefreshBackdrop ();
		}
	}

	void SetLanguage()
	{
		// The preview sprite is named after the language string itself, so each language needs a
		// sprite with that exact name.
		uiLanguageSprite.spriteName = Localization.language;
	}

	/// <summary>
	/// 设置卡背
	/// </summary>
	void SetCardBack()
	{
		string fileName = Singleton<GameSetting>.Instance.cardback;
		uiCardBackSprite.spriteName = fileName;
        Singleton<AdSdk>.Instance.UmengOnEvent("option_back_style", fileName);
	}

    /// <summary>
    /// 设置卡正
    /// </summary>
    void SetCardFront()
	{
		int style = Singleton<GameSetting>.Instance.style;
		// The stored style is zero-based, while sprite names start at 01. Style 0 gives
		// Card-Style-01, and style 9 gives Card-Style-10.
		uiCardFrontSprite.spriteName = string.Format("Card-Style-{0:D2}", style + 1);
        Singleton<AdSdk>.Instance.UmengOnEvent("option_front_style", style.ToString());
    }


	/// <summary>
	/// 点击卡背按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnCardBackBtn(GameObject go)
	{
		// The callback re-reads GameSetting into the card back preview, so the preview shows
		// whatever the child dialog stored.
		uiCardBack.Show (true, () => {
			SetCardBack();
		});
	}

	/// <summary>
	/// 点击卡正按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnCardFrontBtn(GameObject go)
	{
		uiCardFront.Show (true, () => {
			SetCardFront();
		});
	}

    string MyEscapeURL (string url) {
    	return WWW.EscapeURL(url).Replace("+","%20");
}

	/// <summary>
	/// 联系我们按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnContactUsBtn(GameObject go)
	{
		string strEmail = "feedback@mail.example";
		// The subject carries the app version, device model and OS. The body is left empty.
		string strSubject = "Solitaire feedback" +
			" (" + Application.version + ", " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem + ")";
		Application.OpenURL("mailto:" + strEmail + "?subject=" +MyEscapeURL(strSubject) + "&body=" );
	}

	/// <summary>
	/// 邀请好友按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnInviteBtn(GameObject go)
	{
		// When the invite lock applies, an ad box is shown first, and a successful result
		// broadcasts the invite message that this class handles in OnShowFinishInviteMessage.
		// Otherwise the invitation is sent directly.
		if (Singleton<DataInvite>.Instance.NeedShowInviteLock()) {
			GameControl.gameControl.ShowInviteAdBox((state) => {
				if (state) {
					Messenger.Broadcast(MessageDefine.ShowFinishInviteMessage);
				}
			});
		} else {
			GameControl.gameControl.SendInvitation();
		}
	}

	/// <summary>
	/// 退出按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnQuitBtn(GameObject go)
	{
		GameControl.gameControl.PromptQuitGame();
	}

    /// <summary>
    /// 选择语言回调
    /// </summary>
    /// <param name="go"></param>
    void OnLanguageBtn(GameObject go)
	{
		uiLanguage.Show (true, () => {
			SetLanguage();
		});
	}

	/// <summary>
	/// 设置背景图和UI背景图
	/// </summary>
	void SetBackdrop()
	{
		string fileName = Singleton<GameSetting>.Instance.backdrop;
        Singleton<AdSdk>.Instance.UmengOnEvent("option_backdrop", fileName);
		
		// Bundled backdrops load synchronously from Resources under Textures/UI/BG. Any other name
		// is treated as a full file path and loaded asynchronously.
		if (Singleton<DataBackdrop>.Instance.IsInResource(fileName)) {
			Texture tex = (Texture)Resources.Load("Textures/UI/BG/" + fileName);
			uiBackdropTexture.mainTexture = tex;
		} else {
			StartCoroutine (SetBackdropInDataPath (fileName));
		}
	}

	IEnumerator SetBackdropInDataPath (string fullPathName)
	{
		Debug.Log ("ChangeBackdropInDataPath fullPathName = " + fullPathName);
		string url = "file:///" + fullPathName;
		WWW www = new WWW(url);
		while (!www.isDone) {
			yield return www;  //等待下载结束
		}
		// On error the previous texture stays in place.
		if (string.IsNullOrEmpty(www.error))
		{
			uiBackdropTexture.mainTexture = www.texture;
		}
	}

	/// <summary>
	/// 点击背景图按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	void OnBackdropBtn(GameObject go)
	{
		uiBackdrop.Show (true, () => {
			SetBackdrop();
		});
	}

	/// <summary>
	/// 声音开关回调函数
	/// </summary>
	void OnSoundChange()
	{
		// OnShow also writes uiSound.value, so this handler can run without user input. The
		// comparison keeps an unchanged value from being saved or reported.
		int sound = uiSound.value ? 1 : 0;
		if (sound != Singleton<GameSetting>.Instance.sound) {
			Singleton<GameSetting>.Instance.sound = sound;
			Singleton<GameSetting>.Instance.Save();
            Singleton<AdSdk>.Instance.UmengOnEvent("option_sound", sound.ToString());
        }
	}

	/// <summary>
	/// 3张牌模式开关回调函数
	/// </summary>
	void OnDraw3Change()
	{
		// This saves and reports on every call, including calls caused by OnShow.
		int cardMode = uiDraw3.value ? 3 : 1;
		Singleton<GameSetting>.Instance.cardMode = cardMode;
		Singleton<GameSetting>.Instance.Save();
        Singleton<AdSdk>.Instance.UmengOnEvent("option_draw3", cardMode.ToString());
    }
    /// <summary>
    /// 提示开关变化回调
    /// </summary>
	void OnHintChange()
	{
		int hint = uiHint.value ? 1 : 0;
		Singleton<GameSetting>.Instance.hint = hint;
		Singleton<GameSetting>.Instance.Save();
        Singleton<AdSdk>.Instance.UmengOnEvent("option_hint", hint.ToString());
    }
    /// <summary>
    /// 左手开关变化回调
    /// </summary>
    void OnLeftHandChange()
	{
		// The value is stored as an eLEFTED value. The layout change runs after the setting is
		// saved.
		int leftHand = uiLeftHand.value ? (int)eLEFTED.Left : (int)eLEFTED.Right;
		Singleton<GameSetting>.Instance.leftHanded = leftHand;
		Singleton<GameSetting>.Instance.Save();
		UIControl.uiControl.ChangeHandedLayout ();
        Singleton<AdSdk>.Instance.UmengOnEvent("option_left_hand", leftHand.ToString());
    }

	void OnOrientationPortrait()
	{
		// Toggles in the group fire onChange when they turn on and when they turn off, and only
		// the one now on acts. Switching from portrait to landscape fires both handlers, and only
		// the landscape call reaches OnOrientationChange.
		if (uiOrientation [0].value) {
			OnOrientationChange (Orientation.portrait);
		}
	}

	void OnOrientationLandscape()
	{
		if (uiOrientation [1].value) {
			OnOrientationChange (Orientation.landscape);
		}
	}

	void OnOrientationAuto()
	{
		if (uiOrientation [2].value) {
			OnOrientationChange (Orientation.auto);
		}
	}

	void OnOrientationChange(int orientation)
	{
		// An orientation that is already stored is skipped. The layout receives the value read
		// back from GameSetting after SetOrientation, not the argument.
		if (Singleton<GameSetting>.Instance.orientation != orientation) {
			Singleton<GameSetting>.Instance.SetOrientation (orientation);
			UIControl.uiControl.ChangeOrientation (Singleton<GameSetting>.Instance.orientation);
            Singleton<AdSdk>.Instance.UmengOnEvent("option_orientation", orientation.ToString());
        }
	}

	void OnCloseBtn()
	{
		OnClose();
	}
}
