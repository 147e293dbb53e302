using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Amf;
using UnityEngine;
using Xunit;

// Purchases on the example's own set-up (BubbleAgeHost): money through the billing stand-in, cash through the server stand-in.
public class PurchaseTests
{
	// A new player, tried as a new user would: a mobile account, the boot chain to the map, the store's products in.
	static void Boot(BubbleAgeHost host)
	{
		Driver.Reset();
		typeof(ApplicationManager).GetField("_existance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		host.StartGame();
		Assert.True(Driver.RunUntil(() => GameObject.Find("mobileBtn") != null, 10f));
		host.Tap(GameObject.Find("mobileBtn"));
		Assert.True(host.RunBootChain(30f));
		Assert.True(Driver.RunUntil(() => Config(host).mobileProducts.Count > 0, 10f));
		host.MainObject.GetComponent<PopupManager>().RemoveAll();
		Driver.Step();
	}

	static ConfigModel Config(BubbleAgeHost host)
	{
		return host.MainObject.GetComponent<BubbleAgeManager>().GetModel("Config") as ConfigModel;
	}

	static T Model<T>(BubbleAgeHost host, string name) where T : BaseModel
	{
		return host.MainObject.GetComponent<BubbleAgeManager>().GetModel(name) as T;
	}

	// The popup as the HUD opens it.
	static GameObject Open(BubbleAgeHost host, string name)
	{
		PopupManager popups = host.MainObject.GetComponent<PopupManager>();
		GameObject popup = popups.CreatePopup(name);
		popups.ShowPopup(popup);
		Driver.Run(2);
		return popup;
	}

	// What the HUD follows: the events it handles, by name, with what they add.
	static List<string> Follow(BubbleAgeHost host)
	{
		List<string> seen = new List<string>();
		EventManager events = host.MainObject.GetComponent<EventManager>();
		events.AddHandler("CoinsUpdateEvent", evt => seen.Add("coins " + ((CoinsEvent)evt).coinsToAdd));
		events.AddHandler("CashUpdateEvent", evt => seen.Add("cash " + ((CashEvent)evt).cashToAdd));
		events.AddHandler("LifeUpdateEvent", evt => seen.Add("life"));
		return seen;
	}

	static int ServerCash(BubbleAgeHost host, string what)
	{
		return (int)Resolver.Resolve(host.AskServer("UserService", "saveUserCurrency", 0, 0, 0), what);
	}

	[Fact]
	public void BuyingCoinsCashAndLivesWithMoneyCreditsOnlyWhatIsPaid()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			Boot(host);
			UserModel user = Model<UserModel>(host, "User");
			GameModel game = Model<GameModel>(host, "Game");
			List<string> seen = Follow(host);
			int coins = user.Coins, cash = user.Cash;
			double lives = game.lives;

			GameObject popup = Open(host, "BuyCoins_popup");
			host.Tap(popup.transform.FindChild("slot_2").gameObject);
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.NotNull(popup.transform.FindChild("loader(Clone)"));
			Driver.Run(30);
			Assert.Null(popup.transform.FindChild("loader(Clone)"));
			Assert.Equal(coins, user.Coins);
			Assert.Equal(coins, ServerCash(host, "coins"));

			GoogleIAB.testPurchasesPaid = true;
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
			Driver.Run(2);
			Assert.Equal(ServerCash(host, "coins"), user.Coins);
			Assert.Equal(cash, user.Cash);
			Assert.Equal(new[] { "coins " + (user.Coins - coins) }, seen);

			host.Tap(popup.transform.FindChild("closeBtn").gameObject);
			popup = Open(host, "BuyCash_popup");
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
			Driver.Run(2);
			Assert.Equal(ServerCash(host, "cash"), user.Cash);
			Assert.Equal("cash " + (user.Cash - cash), seen[1]);

			host.Tap(popup.transform.FindChild("closeBtn").gameObject);
			popup = Open(host, "BuyLives_popup");
			int slots = game.maxLives;
			host.Tap(popup.transform.FindChild("slot_3").gameObject);
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
			Driver.Run(2);
			Assert.Equal(slots + 1, game.maxLives);
			Assert.Equal("life", seen[2]);
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.True(Driver.RunUntil(() => popup == null, 10f));
			Driver.Run(2);
			Assert.True(game.freeLives > 6 * 86400);
			Assert.Equal(4, seen.Count);
		}
	}

	[Fact]
	public void TheStoresProductsPriceTheSlotsAndASlotWithoutItsProductIsHidden()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			Boot(host);
			Dictionary<string, GoogleSkuInfo> products = Config(host).mobileProducts;
			Assert.Equal(BubbleConsts.ANDROID_PRODUCTS_IDS, products.Keys);
			products.Remove("com.norsalin.bubbleage.cash4");

			GameObject popup = Open(host, "BuyCash_popup");
			Transform slot = popup.transform.FindChild("slot_2");
			Assert.Equal(products["com.norsalin.bubbleage.cash1"].price, slot.FindChild("priceText").GetComponent<TextMesh>().text);
			Assert.Equal("120", slot.FindChild("cashText").GetComponent<TextMesh>().text);
			Assert.True(slot.gameObject.activeSelf);
			Assert.False(popup.transform.FindChild("slot_5").gameObject.activeSelf);
		}
	}

	[Fact]
	public void ABoosterIsBoughtWithCashOnTheServerAndShortOfCashLeadsToBuyingCash()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			Boot(host);
			UserModel user = Model<UserModel>(host, "User");
			GameModel game = Model<GameModel>(host, "Game");
			List<string> seen = Follow(host);
			host.MainObject.GetComponent<EventManager>().AddHandler("PernamenetBoosterBoughtEvent", evt => seen.Add(((PernamentBoosterEvent)evt).boosterName));
			int cash = user.Cash;
			ItemData booster = game.getItem("rotateStone");

			GameObject popup = Booster(host, "rotateStone");
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Assert.True(Driver.RunUntil(() => popup == null, 10f));
			Driver.Run(2);
			Assert.Equal(1, booster.quantity);
			Assert.Equal(cash - booster.price, user.Cash);
			Assert.Equal(user.Cash, ServerCash(host, "cash"));
			Assert.Equal(new[] { "cash " + -booster.price, "rotateStone" }, seen);

			popup = Booster(host, "dinoStone");
			host.Tap(popup.transform.FindChild("buyBtn").gameObject);
			Driver.Run(2);
			Assert.True(popup == null);
			GameObject info = BubbleAgeHost.Find<AddItemInfoPopup>().gameObject;
			host.Tap(info.transform.FindChild("showBtn").gameObject);
			Driver.Run(2);
			Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
			Assert.Equal(0, game.getItem("dinoStone").quantity);
			Assert.Equal(user.Cash, ServerCash(host, "cash"));
		}
	}

	// The booster popup as the map's booster buttons open it.
	static GameObject Booster(BubbleAgeHost host, string name)
	{
		PopupManager popups = host.MainObject.GetComponent<PopupManager>();
		GameObject popup = popups.CreatePopup("BuyBooster_popup");
		Hashtable data = new Hashtable();
		data.Add("booster", name);
		data.Add("bought", false);
		popup.AddComponent<PopupData>().data = data;
		popups.ShowPopup(popup);
		Driver.Run(2);
		return popup;
	}
}
