/*
 * Drives the options panel and the dialogs around it with host text commands, then checks the
 * settings singletons, the visible widgets and the platform calls the host recorded. Most tests
 * boot in a fresh data folder, answer the consent and daily prompts and open the panel through
 * BootToOptions, so widget paths are built from the Bar and Option prefixes. Several tests boot a
 * second time on the same data folder to show that a choice was saved, not only held in memory.
 * The helpers read state from singletons such as MoveRule, GameSetting and the ad metadata, so
 * they only work after Boot has created them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class OptionsTests : TestGame
{
	/// <summary>
	/// Prefix for bottom-bar widgets; Option extends it with the options panel, and a full click
	/// path is a prefix plus the widget's name.
	/// </summary>
	const string Bar = "UIControl/bottom/";
	const string Option = "UIControl/bottom/uiOption/";

	/// <summary>
	/// The getter walks the live UI tree on each access, so after a second Boot it reaches the new
	/// panel, not the one from the first run.
	/// </summary>
	static UIOption Options { get { return UIControl.uiControl.bottom.uiOption; } }

	/// <summary>
	/// Builds a host command for a widget under the options panel: Click("uiSound") gives "click
	/// UIControl/bottom/uiOption/uiSound".
	/// </summary>
	static string Click(string path)
	{
		return "click " + Option + path;
	}

	/// <summary>Starts the program and answers the consent and daily prompts, then opens the options.</summary>
	void BootToOptions()
	{
		Boot();
		// The commands run in order: agree on the consent prompt, dismiss the daily notice with
		// Later, then open the options from the bottom bar.
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click " + Bar + "uiDailyNotice/uiLaterBtn", "click " + Bar + "uiOptionBtn");
	}

	/// <summary>
	/// Gives the backdrop picker one picture of the player's own; both callers run it before
	/// booting.
	/// </summary>
	void AddOwnBackdrop()
	{
		Directory.CreateDirectory(Path.Combine(data, "BG"));
		// File.Copy without overwrite throws if mine.png already exists, so this relies on each
		// test's fresh data folder.
		File.Copy(Path.Combine(Host.FindAssets(), "Resources", "Textures", "UI", "BG", "BG03.png"), Path.Combine(data, "BG", "mine.png"));
	}

	static List<CardBase> Table()
	{
		// Every card on the table, flattened from each slot's stack in slot order, for checks that
		// must hold for all cards.
		return Singleton<MoveRule>.Instance.allCardSlot.SelectMany(s => s.cardStack).ToList();
	}

	static object Consent()
	{
		// Single throws unless exactly one gdpr metadata entry exists, so reading the value also
		// checks that consent was handed over once.
		return Advertisement.metaData.Single(m => m.category == "gdpr").values["consent"];
	}

	static bool[] Toggles()
	{
		// Seven toggles in a fixed order: sound, draw 3, hint, left hand, then the three
		// orientation buttons, where the tests use index 1 as landscape and index 2 as auto.
		return new[] { Options.uiSound.value, Options.uiDraw3.value, Options.uiHint.value, Options.uiLeftHand.value,
			Options.uiOrientation[0].value, Options.uiOrientation[1].value, Options.uiOrientation[2].value };
	}

	// Sound off, draw 3, hint off, left hand and landscape, as chosen in the options.
	static void AssertChoicesInForce(Vector3 rightHandedPortraitDeck)
	{
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Vector3 deck = Host.Slot("CardDeck").GetPosition();
		// The argument is the deck position under the defaults; left hand must move the deck from
		// positive to negative x, and landscape must change its height.
		Assert.True(rightHandedPortraitDeck.x > 0 && deck.x < 0 && deck.y != rightHandedPortraitDeck.y);
		Assert.True(UIControl.uiControl.bottom.uiOptionBtn.transform.localPosition.x > 0);
		// Clears the recorded sounds so the empty check at the end covers only the tap and the
		// hint click.
		AndroidAudioBypass.BypassAudioSource.played.Clear();
		int stock = Host.Slot("CardDeck").Count();
		Do("tap CardDeck", "click " + Bar + "uiHintBtn");
		// Draw 3 takes three cards per stock tap, so a stock of 24 must drop to 21.
		Assert.Equal(stock - 3, Host.Slot("CardDeck").Count());
		Assert.False(GameControl.gameControl.uiHint.show);
		Assert.Empty(AndroidAudioBypass.BypassAudioSource.played);
	}

	[Fact]
	public void OptionsShowTheSavedSettingsApplyEachChoiceAndKeepItAfterARestart()
	{
		BootToOptions();
		// Deck position under the default layout, the baseline AssertChoicesInForce compares
		// against.
		Vector3 deck = Host.Slot("CardDeck").GetPosition();
		// Defaults: sound and hint on, draw 1, right hand, orientation auto.
		Assert.Equal(new[] { true, false, true, false, false, false, true }, Toggles());
		Do(Click("uiSound"), Click("uiDraw3"), Click("uiHint"), Click("uiLeftHand"), Click("uiOrientation1"), Click("uiConfirm"));
		AssertChoicesInForce(deck);

		// A second Boot on the same data folder must bring back every choice from the saved
		// settings.
		Boot();
		AssertChoicesInForce(deck);
		Do("click " + Bar + "uiOptionBtn");
		// The reopened panel shows the saved choices: the first four toggles inverted and
		// landscape as the selected orientation.
		Assert.Equal(new[] { false, true, false, true, false, true, false }, Toggles());

		// Auto is one of a radio group and follows the device.
		Do(Click("uiOrientation2"));
		// Choosing auto clears landscape, leaving only the third orientation toggle on.
		Assert.Equal(new[] { false, false, true }, Toggles().Skip(4));
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Do("rotate landscape");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
	}

	[Fact]
	public void BackdropPickerListsShippedAndOwnPicturesAndDoneAppliesTheChoice()
	{
		// Adds mine.png before booting so the picker lists it next to the shipped pictures.
		AddOwnBackdrop();
		BootToOptions();
		// Grid item 00 is the own picture, which the naming test further down shows is named 00.
		Do(Click("uiBackdropBtn"), Click("uiBackdrop/uiGrid/00"), Click("uiBackdrop/uiDoneBtn"));
		// Shipped backdrop file names sorted by name; the picker's list must be these in that
		// order with the own picture appended last.
		IEnumerable<string> shipped = Directory.GetFiles(Path.Combine(Host.FindAssets(), "Resources", "Textures", "UI", "BG")).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n);
		Assert.Equal(shipped.Append("mine"), Options.uiBackdrop.itemList.Select(i => i.uiTexture.mainTexture.name));
		// The setting keeps the full path of an own picture, while the game backdrop and the panel
		// preview carry only the texture name.
		Assert.Equal(Path.Combine(data, "BG", "mine.png"), Singleton<GameSetting>.Instance.backdrop);
		Assert.Equal("mine", GameControl.gameControl.uiBackdrop.mainTexture.name);
		Assert.Equal("mine", Options.uiBackdropTexture.mainTexture.name);
	}

	[Fact]
	public void CardBackPickerTurnsEveryBackToTheChosenOne()
	{
		BootToOptions();
		Do(Click("uiCardBackBtn"), Click("uiCardBack/uiGrid/02"), Click("uiCardBack/uiDoneBtn"));
		// Reads the texture name from the clicked grid item itself, so the check holds whichever
		// back that item carries.
		string back = Player.Find(Option + "uiCardBack/uiGrid/02").GetComponent<UICardBackItem>().textureName;
		Assert.Equal(back, Singleton<GameSetting>.Instance.cardback);
		// Only face-down cards (flip false) show the back; face-up cards keep their face sprite.
		Assert.All(Table().Where(c => !c.flip), c => Assert.Equal(back, c.uiSprite.spriteName));
		Assert.Equal(back, Options.uiCardBackSprite.spriteName);
	}

	[Fact]
	public void CardFrontPickerRedrawsEveryFace()
	{
		BootToOptions();
		Do(Click("uiCardFrontBtn"), Click("uiCardFront/uiCardFrontList1"), Click("uiCardFront/uiDoneBtn"));
		// List item 1 stores style 1, whose sprites are named Card-Style-02-..., so the stored
		// index counts from 0 while the sprite names count from 01.
		Assert.Equal(1, Singleton<GameSetting>.Instance.style);
		// Only face-up cards show a face, so only they are checked against the new style prefix.
		Assert.All(Table().Where(c => c.flip), c => Assert.StartsWith("Card-Style-02-", c.uiSprite.spriteName));
		Assert.Equal("Card-Style-02", Options.uiCardFrontSprite.spriteName);
	}

	[Fact]
	public void LanguagePickerListsTheLanguagesByNameAndTheChoiceHoldsAfterARestart()
	{
		BootToOptions();
		Do(Click("uiLanguageBtn"));
		// The picker's rows show the language names from the dictionary's "language" row, in the
		// dictionary's order.
		Assert.Equal(Localization.dictionary["language"], Options.uiLanguage.itemList.Select(i => i.uiCountry.text));
		// Index 1 of the known languages, the one the clicked row below is expected to stand for.
		string chosen = Localization.knownLanguages[1];
		Do(Click("uiLanguage/uiTable/UI_LanguageItem(Clone)#1"), Click("uiLanguage/uiConfirmBtn"));
		Assert.Equal(chosen, Localization.language);
		Assert.Equal(chosen, Options.uiLanguageSprite.spriteName);
		// Strings switch at once: the unsolved text now comes from column 1 of its dictionary row,
		// the chosen language's column.
		Assert.Equal(Localization.dictionary["unsolved"][1], Localization.Get(UIConstantString.DAILY_UNSOLVED));

		Boot();
		// The chosen language survives a restart on the same data folder.
		Assert.Equal(chosen, Localization.language);
	}

	[Fact]
	public void ContactUsOpensAMailWithTheAppAndDeviceInTheSubject()
	{
		BootToOptions();
		Do(Click("uiContactUsBtn"));
		// The host records every URL the app opens; the mail is the most recent one.
		string mail = Application.openedURLs.Last();
		Assert.StartsWith("mailto:", mail);
		// Compared after unescaping, so encoded characters in the subject match plain text; the
		// trailing & shows that another parameter follows the subject.
		Assert.Contains("?subject=Solitaire feedback (" + Application.version + ", " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem + ")&", Uri.UnescapeDataString(mail));
	}

	[Fact]
	public void InvitingSharesTheInvitationAndUnlocksTheInviteLockedBackdrops()
	{
		BootToOptions();
		// Marks BG03 as invite-locked before the picker builds its items, so the item is drawn
		// locked with the invite icon.
		Singleton<DataBackdrop>.Instance.inviteBackdrop.Add("BG03");
		Do(Click("uiBackdropBtn"));
		UIBackdropItem item = Options.uiBackdrop.itemList.Single(i => i.textureName == "BG03");
		Assert.True(item.Locked() && item.uiInviteLockIconGo.activeSelf);
		Do(Click("uiBackdrop/uiGrid/" + item.name));
		// Clicking a locked item does not choose it: the backdrop stays BG01 and the invite tip
		// opens instead.
		Assert.Equal("BG01", Singleton<GameSetting>.Instance.backdrop);
		Assert.Equal(UIConstantString.INVITE_FRIENDS_MESSAGE, Options.uiTipInvite.uiMessage.text);
		Do("click UIControl/uiTipInvite/uiInviteBtn");
		Assert.False(Options.uiTipInvite.IsShowing());
		// The shared text travels as the last argument of an intent's putExtra and must end with
		// the share URL after a space.
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "putExtra" && c.args.Last() is string text && text.EndsWith(" " + Singleton<AdSdk>.Instance.GetFbShareUrl()));
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "startActivity");
		// After sharing, the invite lock is no longer needed, and the already open picker item
		// unlocks at once and is marked new.
		Assert.False(Singleton<DataInvite>.Instance.NeedShowInviteLock());
		Assert.False(item.Locked() || item.uiInviteLockIconGo.activeSelf);
		Assert.True(item.uiNewIconGo.activeSelf);
	}

	[Fact]
	public void QuitAsksFirstAndOnlyYesSendsTheAppBack()
	{
		BootToOptions();
		Do(Click("uiQuitBtn"));
		SelfAdQuitDialog quit = UIControl.uiControl.bottom.uiAdQuitDialog;
		Assert.True(quit.IsShowing());
		Do("click " + Bar + "uiAdQuitDialog/uiCancelBtn");
		Assert.False(quit.IsShowing());
		// Cancel must not call moveTaskToBack, the Android call that sends the app to the
		// background.
		Assert.DoesNotContain(AndroidJavaObject.calls, c => c.method == "moveTaskToBack");
		Do(Click("uiQuitBtn"), "click " + Bar + "uiAdQuitDialog/uiQuitBtn");
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "moveTaskToBack");
	}

	[Fact]
	public void ConsentIsAskedOnFirstStartAndTheAnswerIsSavedAndHandedToTheAdNetworks()
	{
		Boot();
		Assert.True(UIControl.uiControl.uiGDPRConfirm.IsShowing());
		// After two seconds with the prompt still open, nothing has been handed to the ad SDK yet.
		Do("wait 2");
		Assert.Empty(Advertisement.metaData);
		Do("click UIControl/uiGDPRConfirm/mDisagreeBtn");
		// The answer reaches the ad metadata as the string "false", not a bool.
		Assert.Equal("false", Consent());

		// The second boot does not ask again but hands the saved answer over once more.
		Boot();
		Assert.False(UIControl.uiControl.uiGDPRConfirm.IsShowing());
		Assert.Equal("false", Consent());
	}

	[Fact]
	public void ConsentPromptCountsAsShownOnceSeenEvenUnanswered()
	{
		Boot();
		// Before any answer, the agree state already reads true.
		Assert.True(Singleton<DataGDPRConfirm>.Instance.GetGDPRAgreeState());
		Boot();
		// Having been shown once is enough: the next boot skips the prompt and passes consent as
		// "true".
		Assert.False(Singleton<DataGDPRConfirm>.Instance.GetGDPRFirstShow());
		Assert.False(UIControl.uiControl.uiGDPRConfirm.IsShowing());
		Assert.Equal("true", Consent());
	}

	[Theory]
	[InlineData(5)]
	[InlineData(3)]
	public void AfterAWinTheRateBoxAsksForStarsAndAnyRatingEndsTheAsking(int stars)
	{
		// The foundations hold everything but the king of hearts, which lies alone on the first
		// pile, so one tap wins.
		BootOn(Sites(12, 13, 13, 13).Concat(new[] { "CardAnchor_7 hearts-13" }).ToArray());
		// Opens and confirms the options, wins with one tap, then waits two seconds for the rate
		// box.
		Do("click " + Bar + "uiOptionBtn", Click("uiConfirm"), "tap hearts-13", "wait 2");
		Assert.True(UIControl.uiControl.uiRateBox.IsShowing());
		// The options tip stays hidden while the box asks and is shown once a rating is given.
		Assert.False(UIControl.uiControl.bottom.uiOptionTipGo.activeSelf);
		Do("click UIControl/uiRateBox/uiStar" + stars);
		// Only five stars opens the store page for the app's bundle id; three stars does not.
		Assert.Equal(stars == 5, Application.openedURLs.Contains("market://details?id=" + Application.bundleIdentifier));
		Assert.Equal(stars == 5 ? UIConstantString.RATE_5_STAR_TIP : UIConstantString.RATE_3_STAR_TIP, UIControl.uiControl.uiQuitWindow.uiText.text);
		// Either rating sets rateNotice to 0 and rated to true, which ends further asking.
		Assert.Equal(0, Singleton<GameSetting>.Instance.rateNotice);
		Assert.True(Singleton<RateController>.Instance.rated);
		Assert.True(UIControl.uiControl.bottom.uiOptionTipGo.activeSelf);
	}

	[Fact]
	public void RateBoxPopsAsOftenAsTheConfigAllowsAndNeverOnceRated()
	{
		BootToOptions();
		// The configured cap on pop-ups; the loop calls ShowRate once more than the cap, e.g. a
		// cap of 3 makes four calls of which exactly three may show.
		int allowed = Singleton<AdSdk>.Instance.GetRatePopTimes();
		int shown = 0;
		for (int i = 0; i <= allowed; i++)
		{
			GameControl.gameControl.ShowRate();
			shown += UIControl.uiControl.uiRateBox.IsShowing() ? 1 : 0;
			Do("click UIControl/uiRateBox/uiCloseBtn");
		}
		// A cap of 0 would make the loop prove nothing, so it must be positive.
		Assert.True(allowed > 0);
		Assert.Equal(allowed, shown);

		// Sets rateNotice to 0, the value a rating leaves, and saves it, so after a reboot
		// ShowRate shows nothing.
		Singleton<GameSetting>.Instance.rateNotice = 0;
		Singleton<GameSetting>.Instance.Save();
		Boot();
		GameControl.gameControl.ShowRate();
		Assert.False(UIControl.uiControl.uiRateBox.IsShowing());
	}

	[Fact]
	public void PickersNameTheirItemsInOrderAndLockListedOnesUntilTheUnlock()
	{
		AddOwnBackdrop();
		BootToOptions();
		// Puts BG03 on the sorted list before the picker builds its items.
		Singleton<DataBackdrop>.Instance.sortedBackdrop.Add("BG03");
		Do(Click("uiBackdropBtn"));
		// A sorted one by its place, the rest after them in load order, own pictures ahead of all.
		Assert.Equal(new[] { "BG01 02", "BG02 03", "BG03 01", "BG04 04", "mine 00" }, Options.uiBackdrop.itemList.Select(i => i.uiTexture.mainTexture.name + " " + i.name));
		// Being on the sorted list changes only the order: no backdrop is locked or marked new.
		Assert.All(Options.uiBackdrop.itemList, i => Assert.False(i.Locked() || i.uiNewIconGo.activeSelf));

		// The card-back grid is opened once before item 01 is looked up, and reopened after the
		// lock is added so it is drawn locked.
		Do(Click("uiBackdrop/uiDoneBtn"), Click("uiCardBackBtn"), Click("uiCardBack/uiDoneBtn"));
		UICardBackItem second = Player.Find(Option + "uiCardBack/uiGrid/01").GetComponent<UICardBackItem>();
		Assert.Equal("Card-Back-BG-02", second.textureName);
		// Locks the second back through the picker's own lock list.
		Options.uiCardBack.lockCardBack.Add(second.textureName);
		Do(Click("uiCardBackBtn"));
		Assert.True(second.Locked() && second.uiLockIconGo.activeSelf);
		Assert.False(second.uiNewIconGo.activeSelf);
		Do(Click("uiCardBack/uiGrid/01"));
		// Clicking a locked back does not choose it.
		Assert.NotEqual(second.textureName, Singleton<GameSetting>.Instance.cardback);
		Do("click UIControl/uiRateBox/uiStar5");
		// Rating unlocks it in the open picker, new until chosen.
		Assert.False(second.Locked());
		Assert.True(second.uiNewIconGo.activeSelf);
		Do(Click("uiCardBack/uiGrid/01"));
		// Choosing the newly unlocked back clears the new-card-back notice to 0.
		Assert.Equal(0, Singleton<GameSetting>.Instance.newCardbackNotice);
	}

	[Theory]
	[InlineData(DeviceOrientation.Portrait, ScreenOrientation.Portrait, Orientation.portrait)]
	[InlineData(DeviceOrientation.PortraitUpsideDown, ScreenOrientation.PortraitUpsideDown, Orientation.portrait)]
	[InlineData(DeviceOrientation.LandscapeLeft, ScreenOrientation.LandscapeLeft, Orientation.landscape)]
	[InlineData(DeviceOrientation.LandscapeRight, ScreenOrientation.LandscapeRight, Orientation.landscape)]
	[InlineData(DeviceOrientation.FaceUp, ScreenOrientation.Unknown, Orientation.portrait)]
	public void OrientationMapsTheDeviceToTheScreenAndTheScreenToALayout(DeviceOrientation device, ScreenOrientation screen, int layout)
	{
		Assert.Equal(screen, Orientation.DeviceOrientationToScreenOrientation(device));
		Assert.Equal(layout, Orientation.ScreentOrientationToMyOrientation(screen));
		// IsSameLayout against LandscapeRight is true only for landscape layouts; FaceUp maps to
		// Unknown, which counts as portrait.
		Assert.Equal(layout == Orientation.landscape, Orientation.IsSameLayout(screen, ScreenOrientation.LandscapeRight));
	}

}
