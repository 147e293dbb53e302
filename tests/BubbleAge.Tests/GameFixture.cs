// The game as a player finds it: the example's host set-up (server stand-in, main camera, main object, Bootstrap)
// booted through its chain to the map, for the tests that open popups and the HUD.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Amf;
using UnityEngine;
using Xunit;

public static class GameFixture
{
	static BubbleAgeHost _shared, _host;

	// The host the game last started on.
	public static BubbleAgeHost Host { get { return _host; } }

	// The program started anew on a host (the shared one unless given): the engine's objects and saved data gone, the game's one-instance flag down.
	static BubbleAgeHost Restart(BubbleAgeHost host)
	{
		Driver.Reset();
		// The field name must match ApplicationManager's private static. If it is renamed there,
		// GetField gives null and SetValue throws.
		typeof(ApplicationManager).GetField("_existance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// A given host is used as it is. Otherwise one shared host is made once and reused by
		// every later start.
		_host = host ?? _shared ?? (_shared = new BubbleAgeHost());
		_host.LoadedScenes.Clear();
		return _host;
	}

	// The first scene without Bootstrap: the main object and its camera, for tasks run by hand.
	public static GameObject Main(BubbleAgeHost host = null)
	{
		Restart(host).StartMain();
		return _host.MainObject;
	}

	// A new player (maybe with a language saved by an earlier run), who chooses an account (mobileBtn or facebookBtn) on the
	// first run, as the example's player does; the boot chain runs to the map.
	public static BubbleAgeHost Boot(string account = "mobileBtn", BubbleAgeHost host = null, string language = null)
	{
		Restart(host);
		// The language is saved through a separate PersistentData before the game starts, as an
		// earlier run would have left it.
		if (language != null) new GameObject("an earlier run").AddComponent<PersistentData>().SaveProperty("language", language, true);
		_host.StartGame();
		// A new player is asked for an account type first, so the test waits for UserTypeChoose
		// before tapping.
		Assert.True(Driver.RunUntil(() => BubbleAgeHost.Find<UserTypeChoose>() != null, 30f));
		_host.Tap(BubbleAgeHost.Find<UserTypeChoose>().transform.FindChild(account).gameObject);
		Assert.True(_host.RunBootChain(60f));
		return _host;
	}

	// Booted, and the daily bonus the first day brings closed.
	public static BubbleAgeHost ToMap()
	{
		Boot();
		// The first day always opens the daily bonus, which is closed here.
		Popups.HideLastPopup();
		Driver.Step();
		return _host;
	}

	/// <summary>
	/// These give null when the model is missing or of another type.
	/// </summary>
	public static GameModel Game { get { return Model("Game") as GameModel; } }
	public static UserModel User { get { return Model("User") as UserModel; } }
	public static ConfigModel Config { get { return Model("Config") as ConfigModel; } }
	public static PopupManager Popups { get { return _host.MainObject.GetComponent<PopupManager>(); } }
	public static EventManager Events { get { return _host.MainObject.GetComponent<EventManager>(); } }

	static BaseModel Model(string name)
	{
		return _host.MainObject.GetComponent<BubbleAgeManager>().GetModel(name);
	}

	// A popup opened as its callers open it: created, given its data, shown.
	public static GameObject Show(string name, object data = null)
	{
		GameObject popup = Popups.CreatePopup(name);
		// PopupData is added only when there is data, so popups that take none get no such
		// component.
		if (data != null) popup.AddComponent<PopupData>().data = data;
		Popups.ShowPopup(popup);
		Driver.Step();
		return popup;
	}

	// The data the booster bar and the daily bonus give the booster popup.
	public static Hashtable Booster(string name, bool bought)
	{
		Hashtable data = new Hashtable();
		data.Add("booster", name);
		data.Add("bought", bought);
		return data;
	}

	// A scene object as the scene would hold it (scenes are not written: the tests' layouts stand for them).
	public static GameObject Scene(string name)
	{
		GameObject scene = Object.Instantiate(Resources.Load("Scenes/" + name)) as GameObject;
		Driver.Step();
		return scene;
	}

	public static void Tap(GameObject root, string path)
	{
		_host.Tap(root.transform.Find(path).gameObject);
	}

	public static string Text(GameObject root, string path)
	{
		return root.transform.Find(path).GetComponent<TextMesh>().text;
	}

	// The events of these names that went out, as a handler of the game sees them.
	public static List<IEvent> Listen(params string[] names)
	{
		List<IEvent> heard = new List<IEvent>();
		foreach (string name in names) Events.AddHandler(name, evt => heard.Add(evt));
		return heard;
	}

	// What the server holds of the player's coins and cash (a zero change answers them).
	public static int[] ServerCurrency()
	{
		object reply = _host.AskServer("UserService", "saveUserCurrency", 0, 0, 0);
		// These unboxing casts need the reply's values to be boxed ints. A double there throws
		// InvalidCastException.
		return new int[] { (int)Resolver.Resolve(reply, "coins"), (int)Resolver.Resolve(reply, "cash") };
	}

	// The server's cash once it is the figure expected, or after a time limit: the game sends its saves without
	// waiting for their answer, so they may land after a probe sent later.
	public static int ServerCash(int expected)
	{
		int cash = 0;
		// RunUntil's result is ignored. On timeout the last figure read is returned, for the
		// caller's assertion to report.
		Driver.RunUntil(() => (cash = ServerCurrency()[1]) == expected, 10f);
		return cash;
	}
}
