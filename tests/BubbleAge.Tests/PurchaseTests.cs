/*
 * Tests the store popups and spending in a level against BubbleAgeHost. Each test checks the local
 * user model, the server's balances and the events raised. Each test instance boots a player, then
 * subscribes handlers that append one short text per currency, life, booster or bubbles event to
 * seen. Tests can then assert both the order of credits and that none arrived. Money purchases go
 * through GoogleIAB and credit only once testPurchasesPaid is set. Booster, helper and in-level
 * purchases charge cash, read back through ServerCurrency, ServerCash and ServerItem.
 */
using System;
using System.Collections.Generic;
using Amf;
using UnityEngine;
using Xunit;
using static GameFixture;

// Purchases on the example's own set-up (BubbleAgeHost): money through the billing stand-in, cash through the server stand-in.
public class PurchaseTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance per test, so each test has its own host and an empty seen list.
	/// </summary>
	readonly BubbleAgeHost host = new BubbleAgeHost();
	// what the HUD and the level follow: the events they handle, by name, with what they add
	readonly List<string> seen = new List<string>();

	/// <summary>
	/// xUnit calls this after each test, closing that test's host.
	/// </summary>
	public void Dispose()
	{
		host.Dispose();
	}

	// A new player, tried as a new user would: the account chosen, the boot chain to the map, the store's products in.
	void Boot(string account = "mobileBtn")
	{
		GameFixture.Boot(account, host);
		// Waits for the store's products, then clears popups left by boot and steps so the removal
		// takes effect.
		Assert.True(Driver.RunUntil(() => Config.mobileProducts.Count > 0, 10f));
		Popups.RemoveAll();
		Driver.Step();
		// Handlers are added only after boot, so boot's own events never land in seen.
		Events.AddHandler("CoinsUpdateEvent", evt => seen.Add("coins " + ((CoinsEvent)evt).coinsToAdd));
		Events.AddHandler("CashUpdateEvent", evt => seen.Add("cash " + ((CashEvent)evt).cashToAdd));
		Events.AddHandler("LifeUpdateEvent", evt => seen.Add("life"));
		Events.AddHandler("PernamenetBoosterBoughtEvent", evt => seen.Add(((PernamentBoosterEvent)evt).boosterName));
		Events.AddHandler("ExtraBubblesEvent", evt => seen.Add("bubbles " + ((ExtraBubblesEvent)evt).bubblesToAdd));
	}

	[Fact]
	public void BuyingCoinsCashAndLivesWithMoneyCreditsOnlyWhatIsPaid()
	{
		Boot("facebookBtn");
		int coins = User.Coins, cash = User.Cash;
		double lives = Game.lives;

		GameObject popup = Show("BuyCoins_popup");
		Tap(popup, "slot_2");
		Tap(popup, "buyBtn");
		// The loader shows while the purchase runs. Unpaid, it goes away within 30 frames and
		// credits nothing locally or on the server, raising no event.
		Assert.NotNull(popup.transform.FindChild("loader(Clone)"));
		Driver.Run(30);
		Assert.Null(popup.transform.FindChild("loader(Clone)"));
		Assert.Equal(coins, User.Coins);
		Assert.Equal(cash, User.Cash);
		Assert.Equal(lives, Game.lives, 3);
		Assert.Equal(coins, ServerCurrency()[0]);
		Assert.Empty(seen);

		// From here on, purchases in this test are reported paid.
		GoogleIAB.testPurchasesPaid = true;
		Tap(popup, "buyBtn");
		Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
		Driver.Run(2);
		// After the purchase the local coins match the server. Exactly one event arrives, carrying
		// the added amount.
		Assert.Equal(ServerCurrency()[0], User.Coins);
		Assert.Equal(cash, User.Cash);
		Assert.Equal(new[] { "coins " + (User.Coins - coins) }, seen);

		Tap(popup, "closeBtn");
		popup = Show("BuyCash_popup");
		Tap(popup, "buyBtn");
		Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
		Driver.Run(2);
		Assert.Equal(ServerCurrency()[1], User.Cash);
		Assert.Equal("cash " + (User.Cash - cash), seen[1]);

		Tap(popup, "closeBtn");
		popup = Show("BuyLives_popup");
		int slots = Game.maxLives;
		Tap(popup, "slot_3");
		Tap(popup, "buyBtn");
		Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
		Driver.Run(2);
		// Lives slot_3 raises maxLives by one and raises one life event.
		Assert.Equal(slots + 1, Game.maxLives);
		Assert.Equal("life", seen[2]);
		Tap(popup, "buyBtn");
		// The second buy closes the popup. It leaves more than six days of free lives (6 × 86400 =
		// 518400 seconds) and one more event, four in all.
		Assert.True(Driver.RunUntil(() => popup == null, 10f));
		Driver.Run(2);
		Assert.True(Game.freeLives > 6 * 86400);
		Assert.Equal(4, seen.Count);
	}

	[Fact]
	public void TheStoresProductsPriceTheSlotsAndASlotWithoutItsProductIsHidden()
	{
		Boot();
		Dictionary<string, GoogleSkuInfo> products = Config.mobileProducts;
		// Assert.Equal compares the keys as a sequence, so products must arrive in the constant's
		// order.
		Assert.Equal(BubbleConsts.ANDROID_PRODUCTS_IDS, products.Keys);
		products.Remove("com.norsalin.bubbleage.cash4");

		GameObject popup = Show("BuyCash_popup");
		Transform slot = popup.transform.FindChild("slot_2");
		Assert.Equal(products["com.norsalin.bubbleage.cash1"].price, slot.FindChild("priceText").GetComponent<TextMesh>().text);
		Assert.Equal("120", slot.FindChild("cashText").GetComponent<TextMesh>().text);
		Assert.True(slot.gameObject.activeSelf);
		// Slot 2 takes its price from the cash1 product and shows 120 cash. Slot 5 is hidden once
		// its product is removed.
		Assert.False(popup.transform.FindChild("slot_5").gameObject.activeSelf);
	}

	[Fact]
	public void ABoosterIsBoughtWithCashOnTheServerAndShortOfCashLeadsToBuyingCash()
	{
		Boot();
		int cash = User.Cash;
		ItemData booster = Game.getItem("rotateStone");

		GameObject popup = Show("BuyBooster_popup", Booster("rotateStone", false));
		Tap(popup, "buyBtn");
		// A loader shows while the cash purchase runs, then the popup closes itself.
		Assert.NotNull(popup.transform.Find("loader(Clone)"));
		Assert.True(Driver.RunUntil(() => popup == null, 10f));
		Driver.Run(2);
		Assert.Equal(1, booster.quantity);
		Assert.Equal(cash - booster.price, User.Cash);
		Assert.Equal(User.Cash, ServerCurrency()[1]);
		// Events come in order: the cash spent as a negative amount, then the booster's name.
		Assert.Equal(new[] { "cash " + -booster.price, "rotateStone" }, seen);

		popup = Show("BuyBooster_popup", Booster("dinoStone", false));
		Tap(popup, "buyBtn");
		// The test expects this booster to cost more than the cash left. The popup closes and a
		// no-cash info popup opens instead.
		Driver.Run(2);
		Assert.True(popup == null);
		GameObject info = BubbleAgeHost.Find<AddItemInfoPopup>().gameObject;
		Assert.Equal(Game.GetText("label_noCash"), Text(info, "popupNameText"));
		Tap(info, "showBtn");
		Driver.Run(2);
		Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
		// Following the offer opens the cash store but buys nothing, and the server's cash is
		// unchanged.
		Assert.Equal(0, Game.getItem("dinoStone").quantity);
		Assert.Equal(User.Cash, ServerCurrency()[1]);
	}

	[Fact]
	public void SpendingInALevelUsesAnOwnedItemElsePaysCashOnTheServerEveryTime()
	{
		Boot();
		int cash = User.Cash;
		// a bomb from a chest, as the map hands it on
		Game.getItem("bomb").quantity = 1;
		AddItemRemote chest = host.MainObject.AddComponent<AddItemRemote>();
		chest.itemsDataToSend = new Dictionary<string, int> { { "bomb", 1 } };
		chest.Execute();
		Driver.RunUntil(() => chest == null, 10f);

		// the level's booster buttons, as the game scene holds them
		SimplePurchasableManager bomb = InLevel<SimplePurchasableManager>("bomb", typeof(UpdatePowerUpInGame));
		SimplePurchasableManager paint = InLevel<SimplePurchasableManager>("paint", typeof(UpdatePowerUpInGame));
		BuyExtraBubbles extra = InLevel<BuyExtraBubbles>("extraBubbles", typeof(Button));
		Driver.Run(2);

		Assert.Equal(1, ServerItem("bomb"));
		// The first bomb uses the owned one, so quantity drops to 0 and no cash is spent.
		Assert.True(bomb.checkUserMoney());
		Assert.Equal(0, Game.getItem("bomb").quantity);
		Assert.True(paint.checkUserMoney());
		Assert.True(paint.checkUserMoney());
		Assert.True(bomb.checkUserMoney());
		Driver.Run(2);
		// The two paints and the second bomb are each paid at paint.objectPrice, so a price of 5
		// gives 15 spent.
		int spent = 3 * paint.objectPrice;
		Assert.Equal(cash - spent, User.Cash);
		// ServerCash is given the expected value, and the server balance must equal it.
		Assert.Equal(User.Cash, ServerCash(User.Cash));
		Assert.Equal(0, ServerItem("bomb"));

		// The tap is sent straight to the button's handler, without a mouse click. The button then
		// hides itself.
		extra.gameObject.GetComponent<Button>().onTapEnd(extra.gameObject);
		Driver.Run(2);
		spent += extra.extraBubblesPrice;
		Assert.False(extra.gameObject.activeSelf);
		Assert.Equal(cash - spent, ServerCash(cash - spent));
		string paid = "cash " + -paint.objectPrice;
		Assert.Equal(new[] { paid, paid, paid, "cash " + -extra.extraBubblesPrice, "bubbles " + extra.extraBubblesQuantity }, seen);

		// a paid helper takes its price on each click; short of cash, it and the boosters offer cash instead
		Vector3 immortal = Helper<Immortal>(-3f), diffuse = Helper<Diffuse>(3f);
		Click(diffuse);
		Click(diffuse);
		// Each click on the diffuse helper costs 7 cash.
		spent += 7 + 7;
		Assert.Equal(cash - spent, User.Cash);
		Assert.Equal(cash - spent, ServerCash(cash - spent));

		// The immortal helper is expected to cost more than the cash left, so it opens the cash
		// store and charges nothing.
		Click(immortal);
		BuyCashPopup offer = BubbleAgeHost.Find<BuyCashPopup>();
		Assert.NotNull(offer);
		Popups.HideLastPopup();
		Assert.True(Driver.RunUntil(() => offer == null, 5f));
		// Paint now fails the check and, after a couple of frames, offers the cash store again.
		// Balances stay unchanged.
		Assert.False(paint.checkUserMoney());
		Driver.Run(2);
		Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
		Assert.Equal(cash - spent, User.Cash);
		Assert.Equal(cash - spent, ServerCash(cash - spent));
	}

	// A script of the game scene on its own object, with the cash remote beside it.
	static T InLevel<T>(string item, Type other) where T : BaseBehaviour
	{
		GameObject go = new GameObject(item);
		// The object stays inactive while parts are added, so Unity defers the scripts' Awake and
		// OnEnable until every field below is set.
		go.SetActive(false);
		go.AddComponent<TextMesh>();
		go.AddComponent(other);
		go.AddComponent<UserCurrencyRemote>();
		T script = go.AddComponent<T>();
		SimplePurchasableManager booster = script as SimplePurchasableManager;
		if (booster != null)
		{
			booster.objectName = item;
			// One TextMesh serves all of a script's text fields.
			booster.priceTxt = booster.quantityText = go.GetComponent<TextMesh>();
		}
		else
		{
			(script as BuyExtraBubbles).headText = (script as BuyExtraBubbles).priceText = go.GetComponent<TextMesh>();
		}
		go.SetActive(true);
		return script;
	}

	// A helper's icon of the game scene; where it is seen on the screen.
	static Vector3 Helper<T>(float x) where T : BaseBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, 0f, 0f);
		// The collider lets the mouse click below hit the icon.
		go.AddComponent<BoxCollider>();
		go.AddComponent<UserCurrencyRemote>();
		go.AddComponent<T>();
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	static void Click(Vector3 at)
	{
		// Press and release each get their own frame.
		Driver.Mouse(0, true, at);
		Driver.Step();
		Driver.Mouse(0, false, at);
		Driver.Step();
	}

	int ServerItem(string name)
	{
		// Reads the items list from a fresh initGame reply. A missing quantity counts as 0, and -1
		// means the item is not listed.
		object items = Resolver.Resolve(host.AskServer("InitService", "initGame", new List<object>(), "en"), "items");
		foreach (object item in ((Amf3Array)items).DenseArray)
		{
			if ((string)((Amf3Object)item)["name"] == name) return (int)(((Amf3Object)item)["quantity"] ?? 0);
		}
		return -1;
	}
}
