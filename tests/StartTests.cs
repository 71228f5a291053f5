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
			Assert.All(pile.cardStack, c => Assert.Equal(c == pile.GetTopCard(), c.flip));
		}
		Assert.Equal(24, rule.GetCardDeck().Count());
		Assert.Equal(0, rule.GetCardDraw().Count());
		Assert.All(rule.GetCardSites(), s => Assert.Equal(0, s.Count()));
	}
}
