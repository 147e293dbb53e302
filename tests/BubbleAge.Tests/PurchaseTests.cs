using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Amf;
using UnityEngine;
using Xunit;

// Purchases on the example's own set-up (BubbleAgeHost): money through the billing stand-in, cash through the server stand-in.
public class PurchaseTests : IDisposable
{
	readonly BubbleAgeHost host = new BubbleAgeHost();
	UserModel user;
	GameModel game;
	// what the HUD and the level follow: the events they handle, by name, with what they add
	readonly List<string> seen = new List<string>();

	public void Dispose()
	{
		host.Dispose();
	}

	// A new player, tried as a new user would: the account chosen, the boot chain to the map, the store's products in.
	void Boot(string account = "mobileBtn")
	{
		Driver.Reset();
		typeof(ApplicationManager).GetField("_existance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		host.StartGame();
		Assert.True(Driver.RunUntil(() => GameObject.Find(account) != null, 10f));
		host.Tap(GameObject.Find(account));
		Assert.True(host.RunBootChain(30f));
		Assert.True(Driver.RunUntil(() => Config().mobileProducts.Count > 0, 10f));
		host.MainObject.GetComponent<PopupManager>().RemoveAll();
		Driver.Step();
		user = Model<UserModel>("User");
		game = Model<GameModel>("Game");
		EventManager events = host.MainObject.GetComponent<EventManager>();
		events.AddHandler("CoinsUpdateEvent", evt => seen.Add("coins " + ((CoinsEvent)evt).coinsToAdd));
		events.AddHandler("CashUpdateEvent", evt => seen.Add("cash " + ((CashEvent)evt).cashToAdd));
		events.AddHandler("LifeUpdateEvent", evt => seen.Add("life"));
		events.AddHandler("PernamenetBoosterBoughtEvent", evt => seen.Add(((PernamentBoosterEvent)evt).boosterName));
		events.AddHandler("ExtraBubblesEvent", evt => seen.Add("bubbles " + ((ExtraBubblesEvent)evt).bubblesToAdd));
	}

	ConfigModel Config()
	{
		return host.MainObject.GetComponent<BubbleAgeManager>().GetModel("Config") as ConfigModel;
	}

	T Model<T>(string name) where T : BaseModel
	{
		return host.MainObject.GetComponent<BubbleAgeManager>().GetModel(name) as T;
	}

	// The popup as the HUD opens it.
	GameObject Open(string name)
	{
		PopupManager popups = host.MainObject.GetComponent<PopupManager>();
		GameObject popup = popups.CreatePopup(name);
		popups.ShowPopup(popup);
		Driver.Run(2);
		return popup;
	}

	int Balance(string what)
	{
		return (int)Resolver.Resolve(host.AskServer("UserService", "saveUserCurrency", 0, 0, 0), what);
	}

	[Fact]
	public void BuyingCoinsCashAndLivesWithMoneyCreditsOnlyWhatIsPaid()
	{
		Boot("facebookBtn");
		int coins = user.Coins, cash = user.Cash;
		double lives = game.lives;

		GameObject popup = Open("BuyCoins_popup");
		host.Tap(popup.transform.FindChild("slot_2").gameObject);
		host.Tap(popup.transform.FindChild("buyBtn").gameObject);
		Assert.NotNull(popup.transform.FindChild("loader(Clone)"));
		Driver.Run(30);
		Assert.Null(popup.transform.FindChild("loader(Clone)"));
		Assert.Equal(coins, user.Coins);
		Assert.Equal(cash, user.Cash);
		Assert.Equal(lives, game.lives, 3);
		Assert.Equal(coins, Balance("coins"));
		Assert.Empty(seen);

		GoogleIAB.testPurchasesPaid = true;
		host.Tap(popup.transform.FindChild("buyBtn").gameObject);
		Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
		Driver.Run(2);
		Assert.Equal(Balance("coins"), user.Coins);
		Assert.Equal(cash, user.Cash);
		Assert.Equal(new[] { "coins " + (user.Coins - coins) }, seen);

		host.Tap(popup.transform.FindChild("closeBtn").gameObject);
		popup = Open("BuyCash_popup");
		host.Tap(popup.transform.FindChild("buyBtn").gameObject);
		Assert.True(Driver.RunUntil(() => popup.transform.FindChild("loader(Clone)") == null, 10f));
		Driver.Run(2);
		Assert.Equal(Balance("cash"), user.Cash);
		Assert.Equal("cash " + (user.Cash - cash), seen[1]);

		host.Tap(popup.transform.FindChild("closeBtn").gameObject);
		popup = Open("BuyLives_popup");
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

	[Fact]
	public void TheStoresProductsPriceTheSlotsAndASlotWithoutItsProductIsHidden()
	{
		Boot();
		Dictionary<string, GoogleSkuInfo> products = Config().mobileProducts;
		Assert.Equal(BubbleConsts.ANDROID_PRODUCTS_IDS, products.Keys);
		products.Remove("com.norsalin.bubbleage.cash4");

		GameObject popup = Open("BuyCash_popup");
		Transform slot = popup.transform.FindChild("slot_2");
		Assert.Equal(products["com.norsalin.bubbleage.cash1"].price, slot.FindChild("priceText").GetComponent<TextMesh>().text);
		Assert.Equal("120", slot.FindChild("cashText").GetComponent<TextMesh>().text);
		Assert.True(slot.gameObject.activeSelf);
		Assert.False(popup.transform.FindChild("slot_5").gameObject.activeSelf);
	}

	[Fact]
	public void ABoosterIsBoughtWithCashOnTheServerAndShortOfCashLeadsToBuyingCash()
	{
		Boot();
		int cash = user.Cash;
		ItemData booster = game.getItem("rotateStone");

		GameObject popup = Booster("rotateStone");
		host.Tap(popup.transform.FindChild("buyBtn").gameObject);
		Assert.True(Driver.RunUntil(() => popup == null, 10f));
		Driver.Run(2);
		Assert.Equal(1, booster.quantity);
		Assert.Equal(cash - booster.price, user.Cash);
		Assert.Equal(user.Cash, Balance("cash"));
		Assert.Equal(new[] { "cash " + -booster.price, "rotateStone" }, seen);

		popup = Booster("dinoStone");
		host.Tap(popup.transform.FindChild("buyBtn").gameObject);
		Driver.Run(2);
		Assert.True(popup == null);
		GameObject info = BubbleAgeHost.Find<AddItemInfoPopup>().gameObject;
		host.Tap(info.transform.FindChild("showBtn").gameObject);
		Driver.Run(2);
		Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
		Assert.Equal(0, game.getItem("dinoStone").quantity);
		Assert.Equal(user.Cash, Balance("cash"));
	}

	// The booster popup as the map's booster buttons open it.
	GameObject Booster(string name)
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

	[Fact]
	public void SpendingInALevelUsesAnOwnedItemElsePaysCashOnTheServerEveryTime()
	{
		Boot();
		int cash = user.Cash;
		// a bomb from a chest, as the map hands it on
		game.getItem("bomb").quantity = 1;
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
		Assert.True(bomb.checkUserMoney());
		Assert.Equal(0, game.getItem("bomb").quantity);
		Assert.True(paint.checkUserMoney());
		Assert.True(paint.checkUserMoney());
		Assert.True(bomb.checkUserMoney());
		Driver.Run(2);
		int spent = 3 * paint.objectPrice;
		Assert.Equal(cash - spent, user.Cash);
		Assert.Equal(user.Cash, Balance("cash"));
		Assert.Equal(0, ServerItem("bomb"));

		extra.gameObject.GetComponent<Button>().onTapEnd(extra.gameObject);
		Driver.Run(2);
		spent += extra.extraBubblesPrice;
		Assert.False(extra.gameObject.activeSelf);
		Assert.Equal(cash - spent, Balance("cash"));
		string paid = "cash " + -paint.objectPrice;
		Assert.Equal(new[] { paid, paid, paid, "cash " + -extra.extraBubblesPrice, "bubbles " + extra.extraBubblesQuantity }, seen);

		// a paid helper takes its price on each click; short of cash, it and the boosters offer cash instead
		Vector3 immortal = Helper<Immortal>(-3f), diffuse = Helper<Diffuse>(3f);
		Click(diffuse);
		Click(diffuse);
		spent += 7 + 7;
		Assert.Equal(cash - spent, user.Cash);
		Assert.Equal(cash - spent, Balance("cash"));

		Click(immortal);
		BuyCashPopup offer = BubbleAgeHost.Find<BuyCashPopup>();
		Assert.NotNull(offer);
		host.MainObject.GetComponent<PopupManager>().HideLastPopup();
		Assert.True(Driver.RunUntil(() => offer == null, 5f));
		Assert.False(paint.checkUserMoney());
		Driver.Run(2);
		Assert.NotNull(BubbleAgeHost.Find<BuyCashPopup>());
		Assert.Equal(cash - spent, user.Cash);
		Assert.Equal(cash - spent, Balance("cash"));
	}

	// A script of the game scene on its own object, with the cash remote beside it.
	static T InLevel<T>(string item, Type other) where T : BaseBehaviour
	{
		GameObject go = new GameObject(item);
		go.SetActive(false);
		go.AddComponent<TextMesh>();
		go.AddComponent(other);
		go.AddComponent<UserCurrencyRemote>();
		T script = go.AddComponent<T>();
		SimplePurchasableManager booster = script as SimplePurchasableManager;
		if (booster != null)
		{
			booster.objectName = item;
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
		go.AddComponent<BoxCollider>();
		go.AddComponent<UserCurrencyRemote>();
		go.AddComponent<T>();
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	static void Click(Vector3 at)
	{
		Driver.Mouse(0, true, at);
		Driver.Step();
		Driver.Mouse(0, false, at);
		Driver.Step();
	}

	int ServerItem(string name)
	{
		object items = Resolver.Resolve(host.AskServer("InitService", "initGame", new List<object>(), "en"), "items");
		foreach (object item in ((Amf3Array)items).DenseArray)
		{
			if ((string)((Amf3Object)item)["name"] == name) return (int)(((Amf3Object)item)["quantity"] ?? 0);
		}
		return -1;
	}
}
