using System.Collections;
using UnityEngine;
using Xunit;
using static GameFixture;

public class PopupTests
{
	static Hashtable Booster(string name, bool bought)
	{
		Hashtable data = new Hashtable();
		data.Add("booster", name);
		data.Add("bought", bought);
		return data;
	}

	[Fact]
	public void DailyBonusBuyBoosterCollectsTheBonusThenOffersTheCoinsBooster()
	{
		Boot();
		int coins = User.Coins;
		GameObject bonus = BubbleAgeHost.Find<DailyBonusPopup>().gameObject;
		Tap(bonus, "buyBtn");
		Driver.Step();

		BuyBoosterPopup offer = BubbleAgeHost.Find<BuyBoosterPopup>();
		Assert.True(bonus == null);
		Assert.Equal(coins + Config.appConfig.DailyBonus + Config.appConfig.CoinsForDay, User.Coins);
		Assert.Equal(Game.GetText("powerup_coins"), Text(offer.gameObject, "boosterNameText"));
		Assert.Equal(Game.getItem("coins").price.ToString(), Text(offer.gameObject, "boosterPrizeText"));
	}

	[Fact]
	public void BuyBoosterPaysItsPriceInCashOnTheServerAndOwnsTheBooster()
	{
		ToMap();
		int cash = User.Cash;
		ItemData coins = Game.getItem("coins");
		var heard = Listen("CashUpdateEvent", "PernamenetBoosterBoughtEvent");
		GameObject popup = Show("BuyBooster_popup", Booster("coins", false));
		Tap(popup, "buyBtn");
		Assert.NotNull(popup.transform.Find("loader(Clone)"));

		Assert.True(Driver.RunUntil(() => popup == null, 10f));
		Driver.Step();
		Assert.Equal(1, coins.quantity);
		Assert.Equal(cash - coins.price, User.Cash);
		Assert.Equal(-coins.price, ((CashEvent)heard[0]).cashToAdd);
		Assert.Equal("coins", ((PernamentBoosterEvent)heard[1]).boosterName);
		Assert.Equal(User.Cash, ServerCurrency()[1]);
	}

	[Fact]
	public void BuyBoosterShortOfCashTellsWhatIsMissingAndOffersCash()
	{
		ToMap();
		GameObject popup = Show("BuyBooster_popup", Booster("disasterStone", false));
		Tap(popup, "buyBtn");
		Driver.Step();

		GameObject info = BubbleAgeHost.Find<AddItemInfoPopup>().gameObject;
		Assert.True(popup == null);
		Assert.Equal(Game.GetText("label_noCash"), Text(info, "popupNameText"));
		Tap(info, "showBtn");
		Driver.Step();
		Assert.True(info == null);
		Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
	}
}
