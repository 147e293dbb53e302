/*
 * Runs the remote calls on a bare main object from GameFixture.Main, queued through its
 * TaskManager, against BubbleAgeHost's server. One test follows a fresh install through config,
 * account check and initGame, spends, then boots again reusing the stored mobile id. The other
 * sends failing requests and checks that each reaches the ConnectionProblemEvent handler. It then
 * runs a few calls and checks only that each completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amf;
using UnityEngine;
using Xunit;

public class RemoteTests
{
	private static void runTasks(GameObject main, params ITask[] tasks)
	{
		TaskManager taskManager = main.GetComponent<TaskManager>();
		for (int i = 0; i < tasks.Length; i++)
		{
			// The loop index is passed as each task's order, so tasks run in the order given, then
			// StartTasks starts them.
			taskManager.AddTask(tasks[i], i);
		}
		taskManager.StartTasks();
	}

	[Fact]
	public void FirstRunCreatesTheAccountInitGameFillsTheModelsLaterRunsReuseIt()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			GameObject main = GameFixture.Main(host);
			PersistentData device = main.GetComponent<PersistentData>();
			ConfigModel config = GameFixture.Config;
			UserModel user = GameFixture.User;
			GameModel game = GameFixture.Game;
			runTasks(main, main.AddComponent<APIConfigRemote>(), main.AddComponent<CheckUserRemote>(), main.AddComponent<InitGameRemote>());

			Assert.True(Driver.RunUntil(() => GameObject.Find("mobileBtn") != null, 10f));
			Driver.Step();
			// The account buttons appear on a first run, and choosing the mobile one lets initGame
			// go on.
			GameObject.Find("mobileBtn").GetComponent<Button>().onTouchEnded(true);
			// InitGameRemote removes its component when finished, which marks the boot as done.
			Assert.True(Driver.RunUntil(() => main.GetComponent<InitGameRemote>() == null, 10f));

			string mobileId = (string)device.GetProperty("mobile_id");
			Assert.NotNull(mobileId);
			Assert.Equal(true, device.GetProperty("installed"));
			Assert.Equal(host.Server.BaseUrl + GameServerStub.GameServer.MOBILE_GATEWAY_PATH, main.GetComponent<RemoteManager>().url);
			Assert.True(config.LevelsNumber > 1);
			Assert.Equal(1, config.GetLevel(1).number);
			Assert.NotNull(config.GetArea(0));
			Assert.NotNull(config.appConfig);
			Assert.NotNull(config.gameConfig);
			Assert.NotNull(config.bubblesConfig);
			Assert.NotNull(config.storeConfig);
			Assert.Equal(mobileId, user.Id);
			Assert.NotNull(game.getItem(32));
			Assert.Equal("Connect", game.GetText("mobile_connect"));
			Assert.Equal(5, game.maxLives);
			Assert.Equal(5.0, game.lives, 3);
			int coins = user.Coins;

			// A nullable flag tells "not called yet" apart from a false result.
			bool? bought = null;
			PurchasePowerUpRemote purchase = main.AddComponent<PurchasePowerUpRemote>();
			purchase.powerUpName = game.getItem(10).name;
			purchase.onComplete = result => bought = result;
			purchase.Execute();
			Assert.True(Driver.RunUntil(() => bought.HasValue, 10f));

			UserCurrencyRemote spend = main.AddComponent<UserCurrencyRemote>();
			spend.coins = 100;
			spend.Execute();
			// Zeroing maxLives shows that the second boot reloads it from the server as 5.
			game.maxLives = 0;
			runTasks(main, main.AddComponent<CheckUserRemote>(), main.AddComponent<GetLivesRemote>(), main.AddComponent<InitGameRemote>());
			Assert.True(Driver.RunUntil(() => main.GetComponent<InitGameRemote>() == null, 10f));

			// With an id stored, the second run shows no account buttons and keeps the same mobile
			// id.
			Assert.Null(GameObject.Find("mobileBtn"));
			Assert.Equal(mobileId, device.GetProperty("mobile_id"));
			Assert.Equal(5, game.maxLives);
			Assert.Equal(coins - 100, user.Coins);

			// the game config as its class comment shows it sent, numbers as text ("20"), reads the same
			Amf3Array sent = (Amf3Array)Resolver.Resolve(host.AskServer("InitService", "initGame", new List<object>(), "en"), "config");
			// Each config value is turned into its text form before FillData. The keys are copied
			// first, so the loop does not enumerate the collection it changes.
			foreach (string key in new List<string>(sent.AssociativeArray.Keys))
				sent.AssociativeArray[key] = sent.AssociativeArray[key].ToString();
			GameConfigData asText = new GameConfigData();
			asText.FillData(sent);
			Assert.Equivalent(config.gameConfig, asText);
		}
	}

	[Fact]
	public void RefusedAndUnreachableCallsReachTheFailHandlerAndConnectionProblemEvent()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			GameObject main = GameFixture.Main(host);
			string problem = null;
			main.GetComponent<EventManager>().AddHandler("ConnectionProblemEvent", evt => problem = ((ConnectionProblemEvent)evt).messageToSend);
			Amf3Object stranger = new Amf3Object();
			stranger["fbId"] = "nobody";
			// A global header naming an unknown player makes the server refuse the call. The
			// refusal's message should contain "Unknown player".
			AMFRequest.addGlobalHeader("data", false, stranger);
			main.GetComponent<RemoteManager>().url = host.Server.BaseUrl + GameServerStub.GameServer.MOBILE_GATEWAY_PATH;
			runTasks(main, main.AddComponent<GetLivesRemote>());

			Assert.True(Driver.RunUntil(() => problem != null, 10f));
			Assert.Contains("Unknown player", problem);

			problem = null;
			// Port 1 on the loopback address is unreachable, so the call fails before any reply.
			main.GetComponent<RemoteManager>().url = "https://127.0.0.1:1/gateway.php";
			runTasks(main, main.AddComponent<GetLivesRemote>());
			Assert.True(Driver.RunUntil(() => problem != null, 10f));

			problem = null;
			// The environment variable points the config call at the same unreachable port. After
			// a step, the queued GetLivesRemote is gone.
			Environment.SetEnvironmentVariable("BUBBLE_AGE_API_CONFIG_URL", "https://127.0.0.1:1/bubbleage_json.php");
			runTasks(main, main.AddComponent<APIConfigRemote>(), main.AddComponent<GetLivesRemote>());
			Assert.True(Driver.RunUntil(() => problem != null, 10f));
			Driver.Step();
			Assert.Null(main.GetComponent<GetLivesRemote>());

			// a power-up spent in a level tells its caller; the merge and the random friends' fetch end
			bool? updated = null;
			UpdatePowerUpInGame powerUp = main.AddComponent<UpdatePowerUpInGame>();
			// An empty power-up array is sent, and the caller is told false.
			powerUp.powerUp = new Amf3Array();
			powerUp.onComplete = result => updated = result;
			powerUp.Execute();
			Assert.True(Driver.RunUntil(() => updated.HasValue, 10f));
			Assert.False(updated.Value);

			main.GetComponent<BubbleAgeManager>().apiConfig = new BubbleApiConfig { Data = new Hashtable {
				{ "MOBILE_API_URL", "https://127.0.0.1:1/gateway.php" }, { "FACEBOOK_RANDOM_FRIENDS_URL", "https://127.0.0.1:1/friends" } } };
			// A stored mobile id and password are saved before the merge runs against the
			// unreachable gateway.
			main.GetComponent<PersistentData>().SaveProperty("mobile_id", "1", true);
			main.GetComponent<PersistentData>().SaveProperty("mobile_pass", "1", true);
			MergeUserRemote merge = main.AddComponent<MergeUserRemote>();
			merge.fbResponseData = new FacebookMeResult { id = "100000000000001", name = "Local Player" };
			merge.Execute();
			Assert.True(Driver.RunUntil(() => merge == null, 10f));

			FacebookAndroid.loginWithReadPermissions(new string[] { "email" });
			// A valid session is waited for before the random friends' fetch. The fetch must
			// remove its own component to pass.
			Assert.True(Driver.RunUntil(() => FacebookAndroid.isSessionValid()));
			runTasks(main, main.AddComponent<UpdateRandomFriends>());
			Assert.True(Driver.RunUntil(() => main.GetComponent<UpdateRandomFriends>() == null, 10f));
		}
	}
}
