using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using Amf;
using Xunit;
using GameServer = GameServerStub.GameServer;

public class GameServerTests
{
	private static AmfBody post(GameServer game, Amf3Object account, string target, params object[] args)
	{
		AmfPacket packet = new AmfPacket();
		if (account != null)
		{
			packet.Headers.Add(new AmfHeader { Name = "data", Content = account });
		}
		packet.Bodies.Add(new AmfBody { Target = target, Response = "/1", Content = new List<object>(args) });
		HttpClientHandler handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator };
		using (HttpClient client = new HttpClient(handler))
		{
			ByteArrayContent content = new ByteArrayContent(AmfCodec.Encode(packet));
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-amf");
			HttpResponseMessage response = client.PostAsync(game.GatewayUrl, content).Result;
			return AmfCodec.Decode(response.Content.ReadAsByteArrayAsync().Result).Bodies[0];
		}
	}

	private static Amf3Object createAccount(GameServer game)
	{
		string id = (string)Resolver.Resolve(post(game, null, "UserService.createUser").Content, "userId");
		Amf3Object account = new Amf3Object();
		account["fbId"] = id;
		account["password"] = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(id + "YOUR_PASSWORD_SALT"))).ToLowerInvariant();
		return account;
	}

	[Fact]
	public void InitGameAnswersANewAccountInTheTypesTheGameReads()
	{
		using (GameServer game = GameServer.Start())
		{
			AmfBody body = post(game, createAccount(game), "InitService.initGame", new List<object>(), "en");

			Assert.Equal("/1/onResult", body.Target);
			Amf3Array lives = (Amf3Array)Resolver.Resolve(body.Content, "lives");
			Assert.Equal(5.0, (double)Resolver.Resolve(lives, "lives"), 3);
			Assert.Equal(5, (int)Resolver.Resolve(lives, "lifeSlots"));
			Assert.IsType<double>(Resolver.Resolve(body.Content, "timestamp"));
			Amf3Array config = (Amf3Array)Resolver.Resolve(body.Content, "config");
			Assert.IsType<int>(config.AssociativeArray["max_columns"]);
			Assert.IsType<string>(config.AssociativeArray["chests"]);
			Assert.StartsWith(game.BaseUrl, (string)config.AssociativeArray["norsalinXpromoHost"]);
			Amf3Object level = (Amf3Object)((Amf3Array)Resolver.Resolve(body.Content, "levels")).DenseArray[0];
			Assert.Equal("com.torlatec.bubbleShooter.model.vo.LevelVO", level.ClassDef.Name);
			Assert.IsType<int>(((Amf3Array)level["stars"]).DenseArray[0]);
			Assert.Equal(17, ((string)level["layout"]).Split(';')[0].Split(',').Length);
			Assert.True(((Amf3Array)Resolver.Resolve(body.Content, "items")).DenseArray.Count >= 33);
			Assert.Null(Resolver.Resolve(body.Content, "friends"));
			Amf3Object user = (Amf3Object)Resolver.Resolve(body.Content, "userData");
			Assert.Equal(1, (int)user["maxLevel"]);
			Assert.Equal(string.Empty, (string)user["highScores"]);
		}
	}

	[Fact]
	public void SavedCurrencyAndLevelsShowInTheNextInitGame()
	{
		using (GameServer game = GameServer.Start())
		{
			Amf3Object account = createAccount(game);
			post(game, account, "UserService.saveUserCurrency", 100, -20, 1);
			AmfBody saved = post(game, account, "UserService.saveUserData", 1, 2200, 2, true, 0, 0);
			Assert.Equal("levelComplete", Resolver.Resolve(saved.Content, "outcome"));
			int goldWon = (int)Resolver.Resolve(saved.Content, "goldWon");

			Amf3Object user = (Amf3Object)Resolver.Resolve(post(game, account, "InitService.initGame", new List<object>(), "en").Content, "userData");

			Assert.Equal(1000 - 100 + goldWon, (int)user["coins"]);
			Assert.Equal(50 + 20, (int)user["cash"]);
			Assert.Equal(1, (int)user["treasures"]);
			Assert.Equal("2200-2", (string)user["highScores"]);
			Assert.Equal(2, (int)user["maxLevel"]);
			account["password"] = "wrong";
			Assert.Equal("/1/onStatus", post(game, account, "InitService.initGame", new List<object>(), "en").Target);
		}
	}
}
