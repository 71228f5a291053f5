using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the table and runs one game: deals a round, checks the end points after each move,
/// undo, hints, auto-complete and the win, and keeps the game across pauses. Slot positions are
/// laid out here for the orientation and the hand in use.
/// </summary>
public class GameControl : MonoBehaviour
{
	public enum GameType
	{
		classic,
		daily
	}

	public static GameControl gameControl;

	public GameObject table;
	public UITexture uiBackdrop;
	public DealCardsAni dealCardsAni;
	public UIGameWin uiGameWin;
	public UIAutoComplete uiAutoComplete;
	public UIHint uiHint;

	public GameType gameType;
	public DateTime gameDateTime;
	public CardSolvableRound currentRound;
	public bool isWin;
	public bool gameInit;
	public bool autoPlaying;
	public bool fromDailyNotice;

	private List<CardBase> deck = new List<CardBase>();
	private List<Transform> slotAnchors;
	private HintMoveCtrl hintCtrl = new HintMoveCtrl();
	private CardSlot hintSource;
	private bool clockWasRunning;
	private int ratePopTimes;

	private const string SlotsSaveName = "GameSlots";
	private const string RoundSaveName = "GameRound";
	// AlarmReceiver.NotificationMessage schedules the unfinished game under 999, which UIGameWin
	// cleans; the config's reminders take 0 and up.
	public const int UnfinishedNotificationId = 999;
	public const int DailyNotificationId = 100;

	public class SavedRound
	{
		public string roundId;
		public GameType gameType;
		public DateTime gameDateTime;
	}

	void Awake()
	{
		gameControl = this;
	}

	IEnumerator Start()
	{
		// The deal files load in a coroutine started in the login scene.
		while (Singleton<SolvableData>.Instance.roundList.Count == 0)
		{
			yield return null;
		}

		MoveRule moveRule = Singleton<MoveRule>.Instance;
		moveRule.Init();
		// The foundation prefab's effects, one a suit.
		foreach (CardSite site in moveRule.GetCardSites())
		{
			site.particleList.ForEach(effect => effect.AddComponent<ParticleSystem>());
		}
		slotAnchors = new List<Transform>();
		for (int i = 0; i < moveRule.allCardSlot.Count; i++)
		{
			GameObject anchor = new GameObject("slot" + i);
			anchor.transform.parent = table.transform;
			slotAnchors.Add(anchor.transform);
			moveRule.allCardSlot[i].name = moveRule.allCardSlot[i].type;
		}
		LayoutTable();

		for (int s = 0; s < 4; s++)
		{
			for (int rank = 1; rank <= 13; rank++)
			{
				GameObject go = Instantiate(Resources.Load("Prefabs/CardBase")) as GameObject;
				go.transform.parent = table.transform;
				CardBase card = go.GetComponent<CardBase>();
				card.Init((CardBase.Suit)s, rank);
				deck.Add(card);
			}
		}
		ChangeBackdrop();
		// The analytics agent starts before the first round is reported.
		Singleton<AdSdk>.Instance.InitWidgets(UIControl.uiControl.gameObject);

		if (!ResumeGame())
		{
			StartNewGame();
		}

		ShowDailyBottomTip();
		if (Singleton<DataGDPRConfirm>.Instance.GetGDPRFirstShow())
		{
			UIControl.uiControl.uiGDPRConfirm.Show(true, OnConsent);
		}
		else
		{
			OnConsent();
		}
	}

	// The ad networks start once the player has answered the consent prompt, with that answer.
	void OnConsent()
	{
		Singleton<AdSdk>.Instance.InitAds(UIControl.uiControl.gameObject);
		ShowDailyNotice();
	}

	void Update()
	{
		hintCtrl.OnUpdate();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscapeKeyDown();
		}
	}

	void OnEscapeKeyDown()
	{
		if (!UIControl.uiControl.OnEscapeKeyDown())
		{
			PromptQuitGame();
		}
	}

	void OnApplicationPause(bool paused)
	{
		Stats stats = Singleton<Stats>.Instance;
		if (paused)
		{
			clockWasRunning = !stats.pause;
			stats.Pause();
			SaveGame();
			Singleton<AdSdk>.Instance.OnPause();
			SetReminders();
		}
		else
		{
			if (clockWasRunning)
			{
				stats.StartCounting();
			}
			Singleton<AlarmReceiver>.Instance.CleanNotification(UnfinishedNotificationId);
			Singleton<AdSdk>.Instance.OnResume();
		}
	}

	void OnApplicationQuit()
	{
		Singleton<Stats>.Instance.Pause();
		SaveGame();
	}

	/// <summary>
	/// The unfinished-game reminder while a game is under way, and tomorrow's daily challenge
	/// while the player keeps its reminder on.
	/// </summary>
	void SetReminders()
	{
		AlarmReceiver alarm = Singleton<AlarmReceiver>.Instance;
		if (currentRound != null && !isWin && Singleton<MoveHistory>.Instance.Count() > 0)
		{
			alarm.NotificationMessage(Application.productName, UIConstantString.NOTIFICATION_UNFINISH, 24 * 60 * 60);
		}
		if (Singleton<GameSetting>.Instance.notify == 1)
		{
			alarm.SetNotification(DailyNotificationId, UIConstantString.NOTIFICATION_DAILY_GAME, 24 - DateTime.Now.Hour);
		}
		else
		{
			alarm.CleanNotification(DailyNotificationId);
		}
	}

	void ShowDailyNotice()
	{
		DateTime now = Singleton<NtpClient>.Instance.now;
		GameSetting setting = Singleton<GameSetting>.Instance;
		string today = now.ToString("yyyy-MM-dd");
		if (setting.lastDailyNotice != today && !Singleton<DataDaily>.Instance.Solved(now.Year, now.Month, now.Day))
		{
			setting.lastDailyNotice = today;
			setting.Save();
			UIControl.uiControl.bottom.ShowDailyNoticeDailog();
		}
	}

#region Layout
	/// <summary>
	/// Seven columns; the top row holds the foundations, the waste and the stock (mirrored for the
	/// left hand), the piles lie below. Slot order follows MoveRule.Init.
	/// </summary>
	public void LayoutTable()
	{
		if (slotAnchors == null)
		{
			return;
		}
		bool landscape = Orientation.CurrentOrientation() == Orientation.landscape;
		bool left = Singleton<GameSetting>.Instance.leftHanded == (int)eLEFTED.Left;
		float space = landscape ? 120f : 100f;
		float top = landscape ? 260f : 480f;
		int[] topColumns = left ? new int[] { 3, 4, 5, 6, 1, 2, 0 } : new int[] { 0, 1, 2, 3, 4, 5, 6 };
		MoveRule moveRule = Singleton<MoveRule>.Instance;
		for (int i = 0; i < slotAnchors.Count; i++)
		{
			int column = i < 7 ? topColumns[i] : i - 7;
			slotAnchors[i].localPosition = new Vector3((column - 3) * space, i < 7 ? top : top - 170f, 0f);
			moveRule.allCardSlot[i].SetParent(slotAnchors[i]);
		}
	}

	public void ShowTable(bool show)
	{
		table.SetActive(show);
	}

	public void ShowCards(bool show)
	{
		foreach (CardBase card in deck)
		{
			card.gameObject.SetActive(show);
		}
	}
#endregion

#region Game
	public void StartNewGame()
	{
		gameType = GameType.classic;
		gameDateTime = Singleton<NtpClient>.Instance.now;
		Deal(Singleton<SolvableData>.Instance.GetRandomtRound());
	}

	public void RestartGame()
	{
		Deal(GetRound(currentRound.roundId, gameType));
	}

	public void StartDailyGame(DateTime date)
	{
		gameType = GameType.daily;
		gameDateTime = date;
		Deal(Singleton<SolvableData>.Instance.GetDailyRound(date.DayOfYear - 1));
	}

	// A fresh copy of a round by its id ("n7", "d7"): dealing empties the round's lists.
	CardSolvableRound GetRound(string roundId, GameType type)
	{
		int index = int.Parse(roundId.Substring(1));
		if (type == GameType.daily)
		{
			return Singleton<SolvableData>.Instance.GetDailyRound(index);
		}
		return Singleton<SolvableData>.Instance.GetRoundByIndex(index);
	}

	void Deal(CardSolvableRound round)
	{
		StopAllCoroutines();
		dealCardsAni.StopAllCoroutines();
		if (currentRound != null && !isWin && Singleton<MoveHistory>.Instance.Count() > 0)
		{
			// A game given up for another counts as played and lost; its zeros leave the bests alone.
			Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, false, 0, 0, 0);
			Singleton<AdSdk>.Instance.UmengFailLevel(currentRound.roundId);
		}
		Singleton<AdSdk>.Instance.UmengStartLevel(round.roundId);
		currentRound = round;
		isWin = false;
		gameInit = true;
		autoPlaying = false;
		hintCtrl.Clear();
		uiHint.Show(false);
		uiAutoComplete.Show(false, null);
		uiGameWin.Show(false);
		SetEmptyHistory();
		Singleton<Stats>.Instance.Reset();

		MoveRule moveRule = Singleton<MoveRule>.Instance;
		foreach (CardSlot slot in moveRule.allCardSlot)
		{
			slot.Clear();
			slot.SetRefresh();
		}
		ShowCards(true);
		foreach (CardBase card in deck)
		{
			card.Flip(false, false);
			card.clickable = false;
			card.SetIdle();
		}
		dealCardsAni.StartDeal(new List<CardBase>(deck), moveRule.GetCardDeck(), moveRule.GetCardAnchor(), round);
		StartCoroutine(WaitDeal());
	}

	IEnumerator WaitDeal()
	{
		while (!dealCardsAni.finish)
		{
			yield return null;
		}
		gameInit = false;
	}

	/// <summary>
	/// All 52 cards on the foundations win; the win screen opens once the last card has landed.
	/// </summary>
	public bool CheckGameWin()
	{
		if (isWin)
		{
			return true;
		}
		int count = 0;
		foreach (CardSite site in Singleton<MoveRule>.Instance.GetCardSites())
		{
			count += site.Count();
		}
		if (count < deck.Count)
		{
			return false;
		}
		isWin = true;
		Singleton<AdSdk>.Instance.UmengFinishLevel(currentRound.roundId);
		uiAutoComplete.Show(false, null);
		StartCoroutine(ShowWin());
		return true;
	}

	IEnumerator ShowWin()
	{
		yield return new WaitForSeconds(0.5f);
		autoPlaying = false;
		uiGameWin.Show(true);
		uiGameWin.SetData();
	}

	/// <summary>
	/// Offers auto-complete once every card is face up and the stock and the waste are empty.
	/// </summary>
	public void CheckGamePoint()
	{
		if (autoPlaying || isWin)
		{
			return;
		}
		MoveRule moveRule = Singleton<MoveRule>.Instance;
		bool canComplete = moveRule.GetCardDeck().Count() == 0 && moveRule.GetCardDraw().Count() == 0;
		foreach (CardAnchor anchor in moveRule.GetCardAnchor())
		{
			canComplete = canComplete && !anchor.HaveUnflipCard();
		}
		if (canComplete && !uiAutoComplete.IsShowing())
		{
			uiAutoComplete.Show(true, delegate(bool ok)
			{
				if (ok)
				{
					StartCoroutine(AutoPlay());
				}
			});
		}
		else if (!canComplete && uiAutoComplete.IsShowing())
		{
			uiAutoComplete.Show(false, null);
		}
	}

	// Taps, one by one, a pile's top card that a foundation takes, until the game is won.
	IEnumerator AutoPlay()
	{
		autoPlaying = true;
		MoveRule moveRule = Singleton<MoveRule>.Instance;
		while (!isWin)
		{
			foreach (CardAnchor anchor in moveRule.GetCardAnchor())
			{
				CardBase top = anchor.GetTopCard();
				CardSlot target = null;
				if (top != null && moveRule.SmartMoveSite(top, anchor, ref target))
				{
					anchor.OnTapCard(top);
					break;
				}
			}
			yield return new WaitForSeconds(0.15f);
		}
	}

	public void UndoMove()
	{
		if (autoPlaying || isWin || gameInit)
		{
			return;
		}
		Move move = Singleton<MoveHistory>.Instance.Pop();
		if (move == null)
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound("undo");
		Singleton<MoveRule>.Instance.allCardSlot[move.to].ReverseMove(move);
		Singleton<Stats>.Instance.MinusScore(move.score);
	}

	public void ShowHint()
	{
		if (Singleton<GameSetting>.Instance.hint == 0 || autoPlaying || isWin || gameInit || hintCtrl.state != HintMoveCtrl.State.none)
		{
			return;
		}
		MoveRule moveRule = Singleton<MoveRule>.Instance;
		List<CardBase> cards = null;
		CardSlot target = null;
		if (!FindHint(moveRule, ref cards, ref target))
		{
			// No move on the table: point at the stock.
			CardDeck cardDeck = moveRule.GetCardDeck();
			if (cardDeck.Count() + moveRule.GetCardDraw().Count() > 0)
			{
				uiHint.Show(true);
				uiHint.SetSize(100, 140);
				uiHint.SetPosition(cardDeck.GetPosition());
				uiHint.PlayShiningAni(true);
			}
			return;
		}
		hintSource = cards[0].GetSourceSlot();
		uiHint.Show(true);
		uiHint.SetSize(100, 140);
		uiHint.SetPosition(cards[0].GetPosition());
		hintCtrl.sourceSlot = target;
		hintCtrl.HintMove(cards, uiHint.gameObject, delegate(HintMoveCtrl.State state)
		{
			uiHint.Show(false);
			hintSource.SetRefresh();
		});
	}

	/// <summary>
	/// A top card that a foundation takes, else the face-up part of a pile (or the waste's top) that
	/// another pile takes; a king already at the bottom of its pile stays.
	/// </summary>
	bool FindHint(MoveRule moveRule, ref List<CardBase> cards, ref CardSlot target)
	{
		List<CardSlot> sources = new List<CardSlot>();
		sources.Add(moveRule.GetCardDraw());
		sources.AddRange(moveRule.GetCardAnchor().ConvertAll<CardSlot>(a => a));
		foreach (CardSlot slot in sources)
		{
			CardBase top = slot.GetTopCard();
			if (top != null && top.flip && moveRule.SmartMoveSite(top, slot, ref target))
			{
				cards = new List<CardBase> { top };
				return true;
			}
		}
		foreach (CardSlot slot in sources)
		{
			CardAnchor anchor = slot as CardAnchor;
			List<CardBase> run = anchor != null ? anchor.GetFlippedCards() : new List<CardBase>();
			if (anchor == null && slot.GetTopCard() != null)
			{
				run.Add(slot.GetTopCard());
			}
			if (run.Count == 0 || (run[0].rank == 13 && slot.GetLastCard() == run[0]))
			{
				continue;
			}
			if (moveRule.SmartMove(run, slot, ref target) && target is CardAnchor)
			{
				cards = run;
				return true;
			}
		}
		return false;
	}
#endregion

#region Save
	/// <summary>
	/// Keeps the table, the history, the counters and the round, so the next start goes on.
	/// </summary>
	public void SaveGame()
	{
		if (currentRound == null || isWin || gameInit || autoPlaying)
		{
			return;
		}
		GameSaveData save = Singleton<GameSaveData>.Instance;
		List<string> slots = Singleton<MoveRule>.Instance.allCardSlot.ConvertAll(slot => slot.ToJsonString());
		save.Save<List<string>>(SlotsSaveName, slots);
		save.Save(Singleton<MoveHistory>.Instance.saveDataName, Singleton<MoveHistory>.Instance.ToJsonString());
		save.Save(Singleton<Stats>.Instance.saveDataName, Singleton<Stats>.Instance.ToJsonString());
		save.Save<SavedRound>(RoundSaveName, new SavedRound { roundId = currentRound.roundId, gameType = gameType, gameDateTime = gameDateTime });
	}

	bool ResumeGame()
	{
		GameSaveData save = Singleton<GameSaveData>.Instance;
		List<string> slots = save.Load<List<string>>(SlotsSaveName);
		SavedRound round = save.Load<SavedRound>(RoundSaveName);
		MoveRule moveRule = Singleton<MoveRule>.Instance;
		if (slots == null || round == null || slots.Count != moveRule.allCardSlot.Count)
		{
			return false;
		}
		for (int i = 0; i < slots.Count; i++)
		{
			moveRule.allCardSlot[i].FromJsonString(slots[i], deck);
		}
		Singleton<MoveHistory>.Instance.FromJsonString(save.Load(Singleton<MoveHistory>.Instance.saveDataName));
		Singleton<Stats>.Instance.FromJsonString(save.Load(Singleton<Stats>.Instance.saveDataName));
		Singleton<Stats>.Instance.StartCounting();
		gameType = round.gameType;
		gameDateTime = round.gameDateTime;
		currentRound = GetRound(round.roundId, round.gameType);
		CheckGamePoint();
		return true;
	}

	/// <summary>
	/// Forgets the history and the saved game, so a won game is not resumed.
	/// </summary>
	public void SetEmptyHistory()
	{
		Singleton<MoveHistory>.Instance.Clear();
		Singleton<GameSaveData>.Instance.Save(SlotsSaveName, string.Empty);
	}
#endregion

#region Dialogs
	public void ShowDailyBottomTip()
	{
		DateTime now = Singleton<NtpClient>.Instance.now;
		UIControl.uiControl.bottom.ShowDailyTips(!Singleton<DataDaily>.Instance.Solved(now.Year, now.Month, now.Day));
	}

	/// <summary>
	/// After a win, while the player has not rated, as many times a session as the config allows.
	/// </summary>
	public void ShowRate()
	{
		if (Singleton<GameSetting>.Instance.rateNotice != 0 && ratePopTimes < Singleton<AdSdk>.Instance.GetRatePopTimes())
		{
			ratePopTimes++;
			ShowRate2Unlock();
		}
	}

	public void ShowRate2Unlock()
	{
		UIControl.uiControl.uiRateBox.Show(true, null);
	}

	public void ShowInvite2Unlock(bool cardBack)
	{
		ShowInviteAdBox(delegate(bool state)
		{
			if (state)
			{
				Messenger.Broadcast(MessageDefine.ShowFinishInviteMessage);
			}
		});
	}

	public void ShowInviteAdBox(Callback<bool> callback)
	{
		UIControl.uiControl.bottom.uiOption.uiTipInvite.Show(callback);
	}

	/// <summary>
	/// Shares the invitation with the share page's address, through the system's share sheet on
	/// Android and the mail app elsewhere.
	/// </summary>
	public void SendInvitation()
	{
		string[] messages = UIConstantString.INVITE_MESSAGE;
		string text = messages[UnityEngine.Random.Range(0, messages.Length)] + " " + Singleton<AdSdk>.Instance.GetFbShareUrl();
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
			intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject>("setType", "text/plain");
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", UIConstantString.INVITE_TITLE);
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intent, UIConstantString.INVITE_TITLE);
			activity.Call("startActivity", chooser);
		}
		else
		{
			Application.OpenURL("mailto:?subject=" + WWW.EscapeURL(UIConstantString.INVITE_TITLE).Replace("+", "%20") + "&body=" + WWW.EscapeURL(text).Replace("+", "%20"));
		}
		Singleton<DataInvite>.Instance.DidInvite();
	}

	public void ShowLeaderBoard()
	{
		UIControl.uiControl.uiDaily2.Show(true, null);
	}

	public void ShowMessageBox(string message)
	{
		UIControl.uiControl.uiQuitWindow.Show(true, message, null);
	}

	public void ShowSelfAdDialog(SelfAdIconData iconData)
	{
		UIControl.uiControl.bottom.ShowSelfAdDialog(iconData);
	}

	public void PromptQuitGame()
	{
		Singleton<AdSdk>.Instance.ShowQuit();
	}
#endregion

#region Appearance
	/// <summary>
	/// The saved backdrop: a picture in Resources by name, or a file in the data folder by path.
	/// </summary>
	public void ChangeBackdrop()
	{
		string fileName = Singleton<GameSetting>.Instance.backdrop;
		if (Singleton<DataBackdrop>.Instance.IsInResource(fileName))
		{
			uiBackdrop.mainTexture = (Texture)Resources.Load("Textures/UI/BG/" + fileName);
		}
		else
		{
			StartCoroutine(SolviVex.Utils.SetTexture(uiBackdrop, "file:///" + fileName));
		}
	}

	public void ChangeCardBack()
	{
		foreach (CardBase card in deck)
		{
			card.Redraw();
		}
	}

	public void ChangeCardFront()
	{
		ChangeCardBack();
	}
#endregion
}
