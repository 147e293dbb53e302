using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;

public class PluginTests
{
	class FadeReceiver : MonoBehaviour
	{
		public GameObject got;
		void done(GameObject faded) { got = faded; }
	}

	[Fact]
	public void MiniJsonGivesTheTypesTheGameCastsTo()
	{
		var atlas = new Hashtable(MiniJSON.Json.Deserialize("{\"frames\":{\"a\":{\"x\":2,\"w\":1.5,\"on\":true,\"n\":null}},\"list\":[\"s\"]}") as IDictionary);
		var frame = (Dictionary<string, object>)((Dictionary<string, object>)atlas["frames"])["a"];
		Assert.Equal(2L, frame["x"]);
		Assert.Equal(1.5, frame["w"]);
		Assert.Equal(true, frame["on"]);
		Assert.Null(frame["n"]);
		Assert.Equal("s", ((List<object>)atlas["list"])[0]);
		Assert.Equal("{\"a\":[1,2.5,\"\\\"é\"]}", MiniJSON.Json.Serialize(new Dictionary<string, object> { { "a", new List<object> { 1, 2.5, "\"é" } } }));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MiniMD5Extensions.toMD5("abc"));
	}

	[Fact]
	public void BillingAnswersUnpaidOnALaterFrameUnlessATestPays()
	{
		Driver.Reset();
		string failed = null;
		GooglePurchase consumed = null;
		System.Action<string, int> onFail = (error, response) => failed = error;
		System.Action<GooglePurchase> onConsume = purchase => consumed = purchase;
		GoogleIABManager.purchaseFailedEvent += onFail;
		GoogleIABManager.consumePurchaseSucceededEvent += onConsume;
		try
		{
			GoogleIAB.purchaseProduct("com.norsalin.bubbleage.cash1");
			Assert.Null(failed);
			Driver.Step();
			Assert.NotNull(failed);

			GoogleIAB.testPurchasesPaid = true;
			GooglePurchase paid = null;
			System.Action<GooglePurchase> onPaid = purchase => paid = purchase;
			GoogleIABManager.purchaseSucceededEvent += onPaid;
			GoogleIAB.purchaseProduct("com.norsalin.bubbleage.cash1");
			Driver.Step();
			GoogleIABManager.purchaseSucceededEvent -= onPaid;
			Assert.Equal("com.norsalin.bubbleage.cash1", paid.productId);
			GoogleIAB.consumeProducts(new[] { paid.productId });
			Driver.Step();
			Assert.Same(paid, consumed);

			Driver.Reset();
			Assert.False(GoogleIAB.testPurchasesPaid);
		}
		finally
		{
			GoogleIABManager.purchaseFailedEvent -= onFail;
			GoogleIABManager.consumePurchaseSucceededEvent -= onConsume;
		}
	}

	[Fact]
	public void FacebookSignsInOneLocalIdentityAndAnswersFromIt()
	{
		Driver.Reset();
		Assert.False(FacebookAndroid.isSessionValid());
		bool opened = false;
		System.Action onOpen = () => opened = true;
		FacebookAndroid.loginWithReadPermissions(new[] { "public_profile", "email", "user_friends" });
		FacebookManager.sessionOpenedEvent += onOpen;
		Driver.Step();
		FacebookManager.sessionOpenedEvent -= onOpen;
		Assert.True(opened && FacebookAndroid.isSessionValid());

		FacebookMeResult me = null;
		object friends = null;
		Facebook.instance.getMe((error, result) => me = Json.decodeObject<FacebookMeResult>(result));
		Facebook.instance.graphRequest("me/friends?fields=id", (error, result) => friends = result);
		Driver.Step();
		Assert.False(string.IsNullOrEmpty(me.id));
		var data = (JsonArray)((Dictionary<string, object>)friends)["data"];
		Assert.NotEqual(me.id, ((JsonObject)data[0])["id"]);

		FacebookAndroid.logout();
		Assert.False(FacebookAndroid.isSessionValid());
	}

	[Fact]
	public void iTweenFadesOverFramesThenCallsBack()
	{
		Driver.Reset();
		var target = new GameObject("faded");
		target.AddComponent<MeshRenderer>();
		var receiver = new GameObject("receiver").AddComponent<FadeReceiver>();
		iTween.FadeTo(target, iTween.Hash("time", 0.5f, "alpha", 0f, "oncomplete", "done", "oncompleteparams", target, "oncompletetarget", receiver.gameObject));
		Driver.Run(5);
		Assert.Null(receiver.got);
		Assert.InRange(target.renderer.material.color.a, 0.01f, 0.99f);
		Driver.Run(20);
		Assert.Same(target, receiver.got);
		Assert.Equal(0f, target.renderer.material.color.a);
	}
}
