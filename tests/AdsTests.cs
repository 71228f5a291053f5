/*
 * Drives the game through its start on Android or the Linux player and checks the ad layer: remote
 * config options, interstitial pacing and weighted picks, promotion pictures and their store
 * links, the gift board, reminders, analytics events and the address filter. Most tests call
 * BootAds. With options, it writes a config into the data directory made of the shipped config
 * plus those options, and points the static config URL at that copy. Dispose then puts the shipped
 * URL back for later tests. Results are read from recorded calls: the ads shown, the URLs opened
 * and the Android Java calls, which Events and Picks filter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : TestGame, IDisposable
{
	/// <summary>
	/// The config URL the game ships with, saved only when BootAds rewrites the config; while it is
	/// null, Dispose leaves the URL alone.
	/// </summary>
	string shipped;

	static UIBottom Bottom { get { return UIControl.uiControl.bottom; } }

	/// <summary>
	/// Boots on Android, with the shipped config or with options ("key", "value", ...) laid over it,
	/// and passes the consent and daily prompts while the config and the promotions load.
	/// </summary>
	void BootAds(params string[] options)
	{
		// With no options the shipped config is used as is and the URL is not touched.
		if (options.Length > 0)
		{
			// The player is started on Android before the config URL is read and before the file
			// is written into data.
			Player.Start(RuntimePlatform.Android, Host.FindAssets(), data);
			shipped = AdLocalConfig.configUrl;
			// The shipped config is read as a flat JSON object of strings; its URL must be a file
			// URI, since LocalPath is used as a path.
			Dictionary<string, string> conf = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(new Uri(shipped).LocalPath));
			string server = new Uri(new Uri(shipped), ".").AbsoluteUri;
			// The "own" value is a semicolon-separated key=value list, the form ParserParams
			// splits.
			conf["own"] = "conf=" + server + "selfad.json;icon_url=" + server + "icons/;pic_url=" + server + "pics/";
			// Options come in key, value pairs, so their count must be even; each pair adds or
			// replaces a key, and a later pair with the same key wins.
			for (int i = 0; i < options.Length; i += 2)
			{
				conf[options[i]] = options[i + 1];
			}
			File.WriteAllText(Path.Combine(data, "adconfig.json"), JsonConvert.SerializeObject(conf));
			AdLocalConfig.configUrl = new Uri(Path.Combine(data, "adconfig.json")).AbsoluteUri;
		}
		// Boot loads whichever config the URL now points at; consent is then accepted and the
		// daily notice put off with Later, so tests begin at the table.
		Boot();
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click UIControl/bottom/uiDailyNotice/uiLaterBtn");
	}

	/// <summary>
	/// Declared with new, and IDisposable is listed again on the class, so the interface call
	/// reaches this method; the static URL is restored before the base teardown runs.
	/// </summary>
	public new void Dispose()
	{
		if (shipped != null)
		{
			AdLocalConfig.configUrl = shipped;
		}
		base.Dispose();
	}

	static IEnumerable<(string className, string method, object[] args)> Events(string key)
	{
		// Analytics events are Java onEvent calls whose second argument equals key; calls with
		// fewer than two arguments are skipped before the cast.
		return AndroidJavaObject.calls.Where(c => c.method == "onEvent" && c.args.Length > 1 && (string)c.args[1] == key);
	}

	static int Picks(string ad)
	{
		// The third argument of a ShowInterstitial event names the network that was picked.
		return Events("ShowInterstitial").Count(c => (string)c.args[2] == ad);
	}

	static void NewGame()
	{
		// The two-second wait leaves time for the deal and any interstitial.
		Do("click UIControl/bottom/uiGameBtn", "click UIControl/bottom/uiGameTipBox/uiNewGameBtn", "wait 2");
	}

	[Fact]
	public void RemoteConfigSetsTheAppOptionsAndTheNetworksKeys()
	{
		// The u3d2 entry's video=v names the placement that ShowRewardedVideo shows below.
		BootAds("app", "switch_menu=0;ad_after_rate=1;contact_email=help@example.org;rate_pop=5;force_redirect=1;redirect_url=market://details?id=x",
			"fbshare", "url=http://share.example/2/", "u3d2", "app_key=42;interstitial=i;video=v;p_video=1");
		AdSdk sdk = Singleton<AdSdk>.Instance;
		Assert.True(sdk.IsShowProvider("own") && sdk.IsShowProvider("u3d") && !sdk.IsShowProvider("admob"));
		Assert.False(sdk.GetVideoSwitch());
		Assert.True(sdk.GetAdAfterRated());
		Assert.Equal("help@example.org", sdk.GetContactEmail());
		Assert.Equal(5, sdk.GetRatePopTimes());
		Assert.True(sdk.IsForceRedirect());
		Assert.Equal("market://details?id=x", sdk.GetRedirectUrl());
		Assert.Equal("http://share.example/2/", sdk.GetFbShareUrl());
		// No ipfilter option is given, so the filter and its check file come from the shipped
		// config.
		Assert.True(sdk.IsFilterIp());
		Assert.Equal("ipcheck.txt", sdk.GetCheckUrl());
		sdk.ShowRewardedVideo();
		Assert.Equal(new[] { "v" }, Advertisement.shown);
	}

	[Fact]
	public void EveryThirdNewGameOrRestartShowsOneInterstitial()
	{
		BootAds();
		NewGame();
		// A restart counts like a new game: after two games and a restart nothing has shown yet.
		Do("click UIControl/bottom/uiGameBtn", "click UIControl/bottom/uiGameTipBox/uiRestartBtn", "wait 2");
		Assert.Empty(Advertisement.shown);
		Assert.False(Bottom.uiSelfAd.IsShowing());
		NewGame();
		// The third one shows exactly one interstitial, either a network ad or the self ad, hence
		// the sum.
		Assert.Equal(1, Advertisement.shown.Count + (Bottom.uiSelfAd.IsShowing() ? 1 : 0));
	}

	[Fact]
	public void ThePromotionIconAndSpriteShowAPictureThatOpensTheStoreWithItsReferrer()
	{
		BootAds();
		// The wait lets the promotion icons and pictures load before the sprite is checked.
		Do("wait 5");
		Assert.True(Bottom.uiDevAdGo.activeSelf);
		Do("click UIControl/bottom/uiAdIconNewGame/uiIconNewGame");
		Assert.True(Bottom.uiSelfAd.IsShowing());
		Assert.NotNull(Bottom.uiSelfAd.uiPicture.mainTexture);
		Do("click UIControl/bottom/uiSelfAd/uiPicture");
		Assert.False(Bottom.uiSelfAd.IsShowing());
		// The store link carries a URL-encoded referrer: this app's id as source and, as campaign,
		// the picture name with the place it was shown, here the icon.
		Assert.Matches(@"^market://details\?id=com\.example\.\w+&referrer=utm_source%3Dcom\.example\.solitaire%26utm_campaign%3D\w+\.png%2Cicon$", Application.openedURLs.Last());
		Do("click UIControl/bottom/uiDevAdGo/uiDevAdSprite");
		Assert.True(Bottom.uiSelfAd.IsShowing());
	}

	[Fact]
	public void TheGiftIconOpensTheRewardBoardOfPromotedApps()
	{
		// On the Linux player the gift icon stays hidden even after three seconds; BootAds then
		// boots again on Android, where it shows.
		Boot(RuntimePlatform.LinuxPlayer);
		Player.Run(3f);
		Assert.False(UIControl.uiControl.uiGiftIcon.uiGiftGo.activeSelf);
		BootAds();
		Assert.True(UIControl.uiControl.uiGiftIcon.uiGiftGo.activeSelf);
		Do("click UIControl/uiGiftIcon/uiGiftGo/uiGiftBtn");
		GameObject board = Player.Find("AdRewardBoard/Board");
		Assert.True(board.activeSelf);
		Do("click AdRewardBoard/Board/com.example.freecell");
		Assert.Equal("market://details?id=com.example.freecell", Application.openedURLs.Last());
		Do("click AdRewardBoard/Board/Close");
		Assert.False(board.activeSelf);
		// Back closes the board and asks nothing.
		Do("click UIControl/uiGiftIcon/uiGiftGo/uiGiftBtn", "back");
		Assert.False(board.activeSelf);
		Assert.False(Bottom.uiAdQuitDialog.IsShowing() || UIControl.uiControl.uiQuitWindow.IsShowing());
	}

	[Fact]
	public void StartSchedulesTheConfigsReminders()
	{
		BootAds("notification", "exe=1;timespan=12,48,96");
		List<NotificationUtil.Notification> scheduled = NotificationUtil.Instance.scheduled;
		// Ids below 3 are the config's reminders; each due time, rounded to whole hours from now,
		// must match the timespan list 12, 48, 96.
		Assert.Equal(new[] { 12, 48, 96 }, scheduled.Where(n => n.id < 3).OrderBy(n => n.id).Select(n => (int)Math.Round((n.due - DateTime.Now).TotalHours)));
	}

	[Fact]
	public void AnalyticsReachTheAgentOnAndroidOnly()
	{
		BootAds();
		// The first round's id is kept so its give-up can be matched in the level calls.
		string first = Game.currentRound.roundId;
		Do("tap CardDeck");
		NewGame();
		Singleton<AdSdk>.Instance.ShowRewardedVideo();
		Assert.Single(Events("game_start_normal"));
		Assert.Single(Events("ad_rewardvideo_open"));
		// Each round's start, and the round given up for another.
		string[] levels = AndroidJavaObject.calls.Where(c => c.className == "com.umeng.analytics.game.UMGameAgent" && c.method.EndsWith("Level")).Select(c => c.method + " " + c.args[0]).ToArray();
		Assert.Equal(new[] { "startLevel " + first, "failLevel " + first, "startLevel " + Game.currentRound.roundId }, levels);
		// After a boot on the Linux player no Java calls are recorded at all, through play and a
		// new game.
		Boot(RuntimePlatform.LinuxPlayer);
		Do("tap CardDeck");
		NewGame();
		Assert.Empty(AndroidJavaObject.calls);
	}

	[Fact]
	public void AFilteredAddressStopsEveryAd()
	{
		// The check file holds 1 and the filter points at it, so the watchdog flags this address
		// at boot.
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "dog.txt"), "1");
		BootAds("ipfilter", "exe=1;check=dog.txt", "delay", "0");
		Assert.True(Singleton<WatchDog>.Instance.isDog);
		for (int i = 0; i < 3; i++)
		{
			NewGame();
		}
		Singleton<AdSdk>.Instance.ShowRewardedVideo();
		// With every ad stopped, Back opens the plain quit window and not the ad quit dialog, and
		// Yes sends the task to the back.
		Do("click UIControl/bottom/uiDevAdGo/uiDevAdSprite", "back");
		Assert.Empty(Advertisement.shown);
		Assert.False(Bottom.uiSelfAd.IsShowing());
		Assert.False(Bottom.uiAdQuitDialog.IsShowing());
		Assert.True(UIControl.uiControl.uiQuitWindow.IsShowing());
		Do("click UIControl/uiQuitWindow/uiYesBtn");
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "moveTaskToBack");
	}

	[Theory]
	[InlineData("own,u3d", "1", "3")]
	[InlineData("own,u3d", "0", "0")]
	[InlineData("admob", "1", "1")]
	public void InterstitialsArePickedByWeightAmongTheLoadedNetworks(string providers, string own, string u3d)
	{
		// own2 and u3d2 set each network's interstitial weight; with admob as the only provider,
		// neither weighted network is loaded.
		BootAds("providers", providers, "delay", "0", "own2", "p_interstitial=" + own, "u3d2", "app_key=1;interstitial=video;p_interstitial=" + u3d);
		// Forty calls give the 1:3 case enough draws for u3d to be picked more often than own.
		for (int i = 0; i < 40; i++)
		{
			Singleton<AdSdk>.Instance.ShowInterstitial();
		}
		Player.Run(1f);
		bool loaded = providers != "admob";
		Assert.Equal(loaded && own != "0", Picks("own2") > 0);
		Assert.Equal(loaded && u3d != "0", Picks("u3d2") > 0);
		// Only u3d picks reach Advertisement, so its shown count equals those picks.
		Assert.Equal(Picks("u3d2"), Advertisement.shown.Count);
		if (loaded && own == "1" && u3d == "3")
		{
			Assert.True(Picks("u3d2") > Picks("own2"));
		}
	}

	[Theory]
	[InlineData("0", "1", "0", false, 0)]
	[InlineData("2", "0", "0", false, 0)]
	[InlineData("2", "1", "1", false, 0)]
	[InlineData("2", "1", "1", true, 2)]
	public void SmartInterstitialsShowOnEveryIntervalthGameUnlessGated(string interval, string show, string afterRate, bool rated, int shows)
	{
		// Case by case: interval 0 shows nothing, show_interstitial 0 shows nothing, ad_after_rate
		// 1 holds ads back until the player has rated, and once rated an interval of 2 over five
		// calls shows two.
		BootAds("providers", "u3d", "delay", "0", "show_interval", interval, "show_interstitial", show, "app", "ad_after_rate=" + afterRate);
		// A rate notice of 0 counts as rated, RATE_NOTICE_1 as not yet rated.
		Singleton<GameSetting>.Instance.rateNotice = rated ? 0 : UIRateBox.RATE_NOTICE_1;
		for (int i = 0; i < 5; i++)
		{
			Singleton<InterstitalController>.Instance.ShowInterstitial();
		}
		Player.Run(1f);
		Assert.Equal(shows, Advertisement.shown.Count);
	}

	[Fact]
	public void RewardedVideosStopAtTheCapAndASkippedVideosCallbackIsNotReused()
	{
		// show_video_times 1 caps rewarded videos at one; menu_video_interval 0 lets a video play
		// on resume.
		BootAds("providers", "u3d", "show_video_times", "1", "menu_video_interval", "0");
		AdSdk sdk = Singleton<AdSdk>.Instance;
		int rewards = 0, broadcasts = 0;
		Messenger.AddListener(AdSdk.MESSAGE_REWARDED_VIDEO_COMPLETE, delegate { broadcasts++; });
		// The first video is skipped, so its callback must not run when the finished video on
		// resume completes, though the broadcast fires once; after the cap, the second request
		// adds nothing, leaving two shown in all.
		Advertisement.result = ShowResult.Skipped;
		sdk.ShowRewardedVideo(delegate { rewards++; });
		Advertisement.result = ShowResult.Finished;
		Do("pause", "resume");
		Assert.Equal(0, rewards);
		Assert.Equal(1, broadcasts);
		Assert.False(sdk.canWatchVideo());
		sdk.ShowRewardedVideo(delegate { rewards++; });
		Do("pause", "resume");
		Assert.Equal(2, Advertisement.shown.Count);
		Assert.Equal(0, rewards);
	}

	[Fact]
	public void TheMenuVideoReadsTheLastVideosTimeAfterTheLanguageChanges()
	{
		BootAds("providers", "u3d", "menu_video_interval", "0");
		CultureInfo language = CultureInfo.CurrentCulture;
		try
		{
			// The resume records the last video's time under a Korean culture and the menu video
			// reads it under an English one; two shown means that time was read across cultures.
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			Do("pause", "resume");
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Singleton<AdSdk>.Instance.ShowSwitchMenuVideo();
		}
		finally
		{
			// The culture is process state, so it is put back even if a step throws.
			CultureInfo.CurrentCulture = language;
		}
		Assert.Equal(2, Advertisement.shown.Count);
	}

	[Theory]
	[InlineData("exe=1;timespan=6;exe=0;timespan=7", "6")]
	public void NotificationTimespansCountOnlyAfterAnExeOfOne(string notification, string hours)
	{
		// The timespan 7 follows exe=0 and is dropped, leaving only 6.
		BootAds("notification", notification);
		Assert.Equal(hours, string.Join(",", Singleton<AdSdk>.Instance.GetNotificationContent()));
	}

	[Fact]
	public void PromotionPicturesArePickedByWeightAmongTheLoadedOnesWithTheirReferrer()
	{
		Boot(RuntimePlatform.LinuxPlayer);
		SelfAd.JsonSelfAdJsonApp app = new SelfAd.JsonSelfAdJsonApp();
		app.url = "market://details?id=com.example.spider";
		// The number after the comma is a weight: 0 is never picked and a missing file never
		// loads, so only spider_1 (weight 3) and spider_2 (no weight, still picked) share the
		// forty picks.
		app.portrait_pic = new List<string> { "spider_1.png,3", "spider_2.png", "freecell_1.png,0", "missing.png,5" };
		SelfAdUnitData unit = new SelfAdUnitData(AdConfig.Resolve("pics/"), app);
		Player.Run(1f);
		List<SelfAdUnit> picks = Enumerable.Range(0, 40).Select(i => unit.GetAdAsset("quit")).ToList();
		Func<string, int> count = name => picks.Count(p => p.assetName == name);
		Assert.True(count("spider_1.png") > count("spider_2.png") && count("spider_2.png") > 0);
		Assert.Equal(40, count("spider_1.png") + count("spider_2.png"));
		Assert.Equal("market://details?id=com.example.spider&referrer=utm_source%3Dcom.example.solitaire%26utm_campaign%3Dspider_2.png%2Cquit", picks.First(p => p.assetName == "spider_2.png").url);
		// Once the promoted app counts as installed, the unit reports not loaded.
		unit.packageInstalled = true;
		Assert.False(unit.IsLoaded());
	}

	[Theory]
	[InlineData("a=1;b=x=y; c = 2", "a:1|b:x=y|c:2")]
	[InlineData("noeq;=v;;e=", "e:")]
	[InlineData("", "")]
	public void ParserParamsSplitsKeyValuePairsInOrder(string value, string pairs)
	{
		// Pairs split on ";" and then on the first "=", keys and values are trimmed, entries with
		// no "=" or an empty key are dropped, and an empty value is kept, e.g. "e=" gives e with
		// "".
		Assert.Equal(pairs, string.Join("|", new AdConfig().ParserParams(value).Select(p => p.Key + ":" + p.Value)));
	}
}
