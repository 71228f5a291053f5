/*
 * Checks that the first start hands over from the login scene to the game scene with a full deal,
 * and that the host reports the table and device events after commands.
 */
using UnityEngine;
using Xunit;

public class StartTests : TestGame
{
	[Fact]
	public void LoginSceneLoadsTheGameSceneWhichDealsATable()
	{
		Boot();
		Assert.NotNull(Player.Find("GameControl"));
		Assert.Null(Player.Find("LoginScene"));
		MoveRule rule = Singleton<MoveRule>.Instance;
		for (int i = 0; i < 7; i++)
		{
			CardAnchor pile = rule.GetCardAnchor()[i];
			Assert.Equal(i + 1, pile.Count());
			// Pile i holds i + 1 cards, and only its top card is face up.
			Assert.All(pile.cardStack, c => Assert.Equal(c == pile.GetTopCard(), c.flip));
		}
		Assert.Equal(24, rule.GetCardDeck().Count());
		Assert.Equal(0, rule.GetCardDraw().Count());
		Assert.All(rule.GetCardSites(), s => Assert.Equal(0, s.Count()));
	}

	[Fact]
	public void AfterEachCommandTheStartShowsTheCardsStylesAndWhatTheDeviceDid()
	{
		Boot();
		// Drains the device output from boot, so the next report holds only these commands.
		Host.Device();
		Do("click UIControl/uiGDPRConfirm/mAgreeBtn", "click UIControl/bottom/uiDailyNotice/uiLaterBtn", "tap CardDeck", "pause");
		Assert.Contains("cards: back Card-Back-BG-01, front Card-Style-01", Host.Table());
		string device = Host.Device();
		Assert.Contains("sound Sound/draw_card1-wav.wav", device);
		Assert.Contains("android com.umeng.analytics.game.UMGameAgent.onPause(com.unity3d.player.UnityPlayer.currentActivity)", device);
		Assert.Contains("notification 999 in 24 h: \"Solitaire\" \"" + UIConstantString.NOTIFICATION_UNFINISH + "\"", device);
		Do("resume");
		Assert.Contains("notification 999 cancelled", Host.Device());
		// Each Device call drains what it reports, so a second call right after is empty.
		Assert.Equal("", Host.Device());
	}
}
