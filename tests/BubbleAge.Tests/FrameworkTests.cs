/*
 * Checks the game's framework pieces on a bare main object from GameFixture.Main, without the boot
 * chain. Covered are the task manager's order and its stop on failure, events delivered on the
 * next frame, the language choice, saved properties, BaseBehaviour's Init and Clean, and the popup
 * queue. Each test steps the engine by hand with Driver, to tell what happens within a call from
 * what waits for a later frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// A task that fails as soon as it runs, to stop the chain; it never raises complete.
	/// </summary>
	class FailingTask : ITask
	{
		public event OnTaskDelegate complete;
		public event OnTaskDelegate fail;
		public void Execute() { fail(this); }
	}

	/// <summary>
	/// Records each Init and Clean in a static list. Init also names the main object and the Game
	/// model it can reach, which shows those fields are set before Init runs.
	/// </summary>
	class Probe : BaseBehaviour
	{
		public static List<string> calls = new List<string>();
		protected override void Init() { calls.Add("Init " + _mainObject.name + " " + _mainController.GetModel("Game").name); }
		protected override void Clean() { calls.Add("Clean"); }
	}

	[Fact]
	public void TasksRunInTheirOrderEachWhenTheOneBeforeCompletes()
	{
		GameObject main = GameFixture.Main();
		TaskManager tasks = main.GetComponent<TaskManager>();
		SceneChange loader = main.AddComponent<SceneChange>();
		loader.newScene = "Loader";
		SceneChange map = main.AddComponent<SceneChange>();
		map.newScene = "Map";
		map.additively = true;
		// Tasks are added out of order and the numbers set the order, so they run as
		// LangDetermination, Loader, Map, StartPopups.
		tasks.AddTask(main.AddComponent<StartPopups>(), 3);
		tasks.AddTask(map, 2);
		tasks.AddTask(main.AddComponent<LangDetermination>(), 0);
		tasks.AddTask(loader, 1);
		tasks.StartTasks();

		// LangDetermination finishes inside StartTasks, and the Loader change has begun with the
		// buttons off, but no scene has loaded yet.
		Assert.Equal("en", GameFixture.Game.currentLang);
		Assert.False(main.GetComponent<ButtonManager>().enabled);
		Assert.Equal(new[] { "Bootstrap" }, GameFixture.Host.LoadedScenes);

		// a popup queued in the new scene waits for StartPopups, after the Map has come in
		Assert.True(Driver.RunUntil(() => GameFixture.Host.LoadedScenes.Count == 2, 5f));
		GameObject popup = new GameObject("popup");
		main.GetComponent<PopupManager>().AddPopup(popup);
		Assert.True(Driver.RunUntil(() => popup.activeSelf, 5f));
		Assert.Equal(new[] { "Bootstrap", "Loader", "Map" }, GameFixture.Host.LoadedScenes);
		Assert.True(main.GetComponent<ButtonManager>().enabled);
		Driver.Step();
		// One frame later the scene changes and their fade components have removed themselves.
		Assert.Null(main.GetComponent<SceneChange>());
		Assert.Null(main.GetComponent<SceneFadeTranstion>());
		Assert.Null(main.GetComponent<FadeTransition>());
	}

	[Fact]
	public void AFailedTaskDropsTheTasksAfterIt()
	{
		GameObject main = GameFixture.Main();
		TaskManager tasks = main.GetComponent<TaskManager>();
		GameObject popup = new GameObject("popup");
		main.GetComponent<PopupManager>().AddPopup(popup);
		StartPopups dropped = main.AddComponent<StartPopups>();

		// The failing task at 0 ends the run. The StartPopups at 1 never runs, the popup stays
		// hidden, and the dropped component is destroyed (== null holds for destroyed objects).
		tasks.AddTask(new FailingTask(), 0);
		tasks.AddTask(dropped, 1);
		tasks.StartTasks();
		Driver.Step();
		Assert.False(popup.activeSelf);
		Assert.True(dropped == null);

		// The manager accepts a new list afterwards, and this StartPopups shows the queued popup
		// within StartTasks.
		tasks.AddTask(main.AddComponent<StartPopups>(), 0);
		tasks.StartTasks();
		Assert.True(popup.activeSelf);
	}

	[Fact]
	public void EventsReachTheirHandlersOnTheNextUpdate()
	{
		GameObject main = GameFixture.Main();
		List<int> cash = new List<int>();
		System.Action<IEvent> handler = evt => cash.Add(((CashEvent)evt).cashToAdd);
		main.GetComponent<EventManager>().AddHandler("CashUpdateEvent", handler);

		EventManager.Instance.DispatchEvent(new CashEvent(5));
		EventManager.Instance.DispatchEvent(new CashEvent(-2));
		// Dispatch only queues; handlers run on the next Step, in dispatch order.
		Assert.Empty(cash);
		Driver.Step();
		Assert.Equal(new[] { 5, -2 }, cash);

		// RemoveHandler returns true for a handler it held. After that the dispatched 1 reaches
		// nobody and the count stays 2.
		Assert.True(main.GetComponent<EventManager>().RemoveHandler("CashUpdateEvent", handler));
		EventManager.Instance.DispatchEvent(new CashEvent(1));
		Driver.Step();
		Assert.Equal(2, cash.Count);
	}

	[Fact]
	public void ALanguageChosenByItsFlagIsKeptOnTheNextStart()
	{
		GameObject main = GameFixture.Main();
		// A language saved by an earlier run is used instead of the detected one.
		main.GetComponent<PersistentData>().SaveProperty("language", "it", true);
		TaskManager tasks = main.GetComponent<TaskManager>();
		tasks.AddTask(main.AddComponent<LangDetermination>(), 0);
		tasks.StartTasks();
		Assert.Equal("it", GameFixture.Game.currentLang);
	}

	[Fact]
	public void PersistentDataKeepsEachValueWithItsType()
	{
		GameObject main = GameFixture.Main();
		PersistentData data = main.GetComponent<BubbleAgeManager>().dataSaver;
		// Defaults: sounds on, and no Facebook id yet.
		Assert.Equal(true, data.GetProperty("sounds_status"));
		Assert.Null(data.GetProperty("facebook_id"));

		data.SaveProperty("sounds_status", false, true);
		data.SaveProperty("sensivityType", 2);
		data.SaveProperty("language", "de", true);
		// A second PersistentData reads what the first saved, with bool, int and string kept as
		// such. Both share one store, so a delete through either is seen by the other.
		PersistentData again = new GameObject("again").AddComponent<PersistentData>();
		Assert.Equal(false, again.GetProperty("sounds_status"));
		Assert.Equal(2, again.GetProperty("sensivityType"));
		Assert.Equal("de", again.GetProperty("language"));

		again.DeleteProperty("language");
		Assert.Null(data.GetProperty("language"));
	}

	[Fact]
	public void BaseBehaviourInitsOnAwakeAndCleansOnDestroy()
	{
		GameFixture.Main();
		Probe.calls.Clear();
		GameObject holder = new GameObject("holder");
		holder.AddComponent<Probe>();
		// Init runs within AddComponent, before the next frame.
		Assert.Equal(new[] { "Init MainObject Game" }, Probe.calls);

		Object.Destroy(holder);
		Driver.Step();
		// Destroy waits for the frame to end, so Clean only appears after the Step.
		Assert.Equal(new[] { "Init MainObject Game", "Clean" }, Probe.calls);
	}

	[Fact]
	public void PopupsWaitForTheStartThenShowOneAfterAnother()
	{
		GameObject main = GameFixture.Main();
		PopupManager popups = main.GetComponent<PopupManager>();
		GameObject first = new GameObject("first");
		first.AddComponent<TweenCenter>();
		bool firstEnded = false;
		first.AddComponent<PopupDelegate>().onPopupFinishEnd += () => firstEnded = true;
		GameObject second = new GameObject("second");
		GameObject third = new GameObject("third");

		popups.AddPopup(first);
		popups.AddPopup(second);
		// Added popups stay hidden until StartPopups; then only the first shows and the rest wait
		// in order.
		Assert.False(first.activeSelf || second.activeSelf);
		popups.StartPopups();
		Assert.True(first.activeSelf);
		Assert.False(second.activeSelf);

		// asked for while another is on the screen, it shows when that one hides
		popups.ShowPopup(third);
		// A popup shown while another is up waits, and hiding the last shown popup brings it up.
		Assert.False(third.activeSelf);
		popups.HideLastPopup();
		Assert.True(third.activeSelf);
		// The hidden first popup is destroyed after its TweenCenter exit, and its PopupDelegate
		// reports the end.
		Assert.True(Driver.RunUntil(() => first == null, 2f));
		Assert.True(firstEnded);

		// Hiding third brings the queued second up. Hiding second empties the screen, and 20
		// frames let both be destroyed.
		popups.HideLastPopup();
		Assert.True(second.activeSelf);
		popups.HideLastPopup();
		Driver.Run(20);
		Assert.True(second == null && third == null);
	}
}
