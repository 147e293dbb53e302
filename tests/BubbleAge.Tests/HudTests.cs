using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameFixture;

public class HudTests
{
	// a scene object as the scene would hold it
	static GameObject Scene(string name)
	{
		GameObject scene = Object.Instantiate(Resources.Load("Scenes/" + name)) as GameObject;
		Driver.Step();
		return scene;
	}

	[Fact]
	public void MapHudShowsTheModelsAndFollowsTheirEvents()
	{
		Boot();
		GameObject hud = Scene("MapHUD");
		Assert.Equal(ConversionUtils.addSeparateCharToValue(User.Coins, ","), Text(hud, "coinsText"));
		Assert.Equal(User.Cash.ToString(), Text(hud, "cashText"));
		Assert.Equal(Game.maxLives.ToString(), Text(hud, "lifeText"));
		Assert.Equal("-", Text(hud, "lifeCounterText"));
		Assert.Equal(Game.GetText("text_totalScore"), Text(hud, "totalText"));

		Tap(BubbleAgeHost.Find<DailyBonusPopup>().gameObject, "collectBtn");
		Driver.Step();
		Assert.NotEqual(ConversionUtils.addSeparateCharToValue(User.Coins, ","), Text(hud, "coinsText"));
		Assert.True(Driver.RunUntil(() => Text(hud, "coinsText") == ConversionUtils.addSeparateCharToValue(User.Coins, ","), 2f));

		Game.lives = Game.maxLives - 1.5;
		Events.DispatchEvent(new LifeEvent());
		Driver.Step();
		Assert.Equal((Game.maxLives - 2).ToString(), Text(hud, "lifeText"));
		Assert.Equal("15:00", Text(hud, "lifeCounterText"));
		Driver.Step(900f);
		Driver.Run(2);
		Assert.Equal((Game.maxLives - 1).ToString(), Text(hud, "lifeText"));
	}
}

public class HudLastLifeTests
{
	[Fact]
	public void TheLastMissingLifeComesBackWhenItsCountdownEnds()
	{
		Boot();
		GameObject hud = Object.Instantiate(Resources.Load("Scenes/MapHUD")) as GameObject;
		Game.lives = Game.maxLives - 0.5;
		Events.DispatchEvent(new LifeEvent());
		Driver.Step();
		Assert.Equal("15:00", Text(hud, "lifeCounterText"));
		Driver.Step(900f);
		Driver.Run(2);
		Assert.Equal(Game.maxLives.ToString(), Text(hud, "lifeText"));
		Assert.Equal("-", Text(hud, "lifeCounterText"));
	}
}
