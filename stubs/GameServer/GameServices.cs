// The game server stand-in, not the real server: answers the game's AMF service calls from data.json and keeps
// each player's state (coins, cash, lives, levels, items, areas, gifts) in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Amf;

namespace GameServerStub
{
	public class Player
	{
		public string Id, Name;
		public bool Facebook;
		public int Coins, Cash, MaxLevel = 1, CurrentLevel = 1, Treasures, Value, LifeSlots, BonusDay, ConsecutiveDays;
		public double Lives, LivesTime, FreeLivesUntil;
		public List<int[]> Scores = new List<int[]>();
		public Dictionary<string, int> Items = new Dictionary<string, int>();
		public HashSet<int> Areas = new HashSet<int> { 1 };
		public Dictionary<string, double> Gifts = new Dictionary<string, double>();
		public List<string> Friends = new List<string>();
		public HashSet<string> Orders = new HashSet<string>();
	}

	public class GameServices
	{
		private const string VO = "com.torlatec.bubbleShooter.model.vo.";

		private JsonElement _data;
		private JsonElement _rules;
		private string _baseUrl;
		private Dictionary<string, Player> _players = new Dictionary<string, Player>();
		private Random _random = new Random();

		public GameServices(string dataFile, string baseUrl)
		{
			_data = JsonDocument.Parse(File.ReadAllText(dataFile)).RootElement;
			_rules = _data.GetProperty("server");
			_baseUrl = baseUrl;
			foreach (JsonElement seed in _data.GetProperty("players").EnumerateArray())
			{
				Player player = newPlayer(seed.GetProperty("id").GetString());
				player.Facebook = true;
				player.Name = seed.GetProperty("name").GetString();
				player.MaxLevel = player.CurrentLevel = seed.GetProperty("maxLevel").GetInt32();
				player.Scores = seed.GetProperty("scores").EnumerateArray().Select(s => new int[] { s[0].GetInt32(), s[1].GetInt32() }).ToList();
			}
		}

		public static double Now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; }
		}

		public string ApiConfigJson()
		{
			return JsonSerializer.Serialize(new Dictionary<string, string> {
				{ "MOBILE_API_URL", _baseUrl + GameServer.MOBILE_GATEWAY_PATH },
				{ "FACEBOOK_API_URL", _baseUrl + GameServer.FACEBOOK_GATEWAY_PATH },
				{ "FACEBOOK_RANDOM_FRIENDS_URL", _baseUrl + GameServer.RANDOM_FRIENDS_PATH },
				{ "FACEBOOK_FRIENDS_URL", _baseUrl + GameServer.RANDOM_FRIENDS_PATH },
				{ "FACEBOOK_APPREQUESTS_URL", _baseUrl + "/appreqi.php" },
				{ "FACEBOOK_GRAPH_URL", _baseUrl + "/" } });
		}

		// Up to five Facebook players in random order, as "name|photo|id#...", but the asking one, whose id the
		// Facebook stand-in's access token starts with.
		public string RandomFriendsXml(string accessToken)
		{
			lock (this)
			{
				string asking = (accessToken ?? string.Empty).Split('-')[0];
				IEnumerable<Player> players = _players.Values.Where(p => p.Facebook && p.Id != asking).OrderBy(p => _random.Next()).Take(5);
				string friends = string.Join("#", players.Select(p => p.Name + "|" + photo(p.Id) + "|" + p.Id));
				return "<friends friendString=\"" + System.Security.SecurityElement.Escape(friends) + "\"/>";
			}
		}

		public AmfPacket Handle(AmfPacket request)
		{
			AmfPacket reply = new AmfPacket();
			AmfHeader header = request.Headers.LastOrDefault(h => h.Name == "data");
			foreach (AmfBody body in request.Bodies)
			{
				AmfBody answer = new AmfBody { Response = "null" };
				try
				{
					lock (this)
					{
						answer.Content = call(body.Target, unwrap(header == null ? null : header.Content) as Amf3Object, parameters(body.Content));
					}
					answer.Target = body.Response + "/onResult";
				}
				catch (Exception e)
				{
					answer.Target = body.Response + "/onStatus";
					answer.Content = assoc("faultCode", "SERVER_ERROR", "faultString", e.Message, "faultDetail", body.Target);
				}
				reply.Bodies.Add(answer);
			}
			return reply;
		}

		private object call(string target, Amf3Object auth, List<object> args)
		{
			switch (target)
			{
			case "UserService.createUser":
				return assoc("userId", newPlayer("m" + Guid.NewGuid().ToString("N").Substring(0, 12)).Id);
			case "UserService.createFbUser":
				return assoc("userId", facebookPlayer((Amf3Object)args[0]).Id);
			}
			Player player = find(auth);
			switch (target)
			{
			case "InitService.initGame":
				return initGame(player, args.Count > 1 ? args[1] as string : null);
			case "InitService.setup":
				int today = (int)(Now / 86400);
				if (player.BonusDay == today)
				{
					return assoc("consecutiveDays", 0);
				}
				player.ConsecutiveDays = (player.BonusDay == today - 1) ? Math.Min(player.ConsecutiveDays + 1, 5) : 1;
				player.BonusDay = today;
				return assoc("consecutiveDays", player.ConsecutiveDays);
			case "UserService.saveUserData":
				return saveUserData(player, (int)args[0], (int)args[1], (int)args[2], (bool)args[3], (int)args[4], (int)args[5]);
			case "UserService.saveUserCurrency":
				// Positive values are spent, negative ones granted; the third value counts opened chests.
				player.Coins -= (int)args[0];
				player.Cash -= (int)args[1];
				player.Treasures += (int)args[2];
				return assoc("coins", player.Coins, "cash", player.Cash);
			case "UserService.fbMerge":
				return fbMerge(player, (Amf3Object)args[0]);
			case "LivesService.getLives":
				return livesReply(player);
			case "LivesService.removeLife":
				double lives = currentLives(player);
				if (player.FreeLivesUntil <= Now && lives >= 1)
				{
					player.Lives = lives - 1;
				}
				return livesReply(player);
			case "StoreService.updatePreLevelPowerups":
			case "StoreService.updateInLevelPowerups":
				// {name: 2} bought three and used one, {name: -1} used one; cost is paid in coins.
				addItems(player, args[0]);
				player.Coins -= (int)args[1];
				return true;
			case "StoreService.purchasePowerUp":
				string name = (string)args[0];
				JsonElement item = _data.GetProperty("items").EnumerateArray().FirstOrDefault(i => i.GetProperty("name").GetString() == name);
				if (item.ValueKind == JsonValueKind.Undefined || player.Cash < item.GetProperty("price").GetInt32())
				{
					return false;
				}
				player.Cash -= item.GetProperty("price").GetInt32();
				player.Items[name] = 1;
				return true;
			case "StoreService.purchaseValue":
				if (player.Cash < rule<int>("valueStepPrice"))
				{
					return false;
				}
				player.Cash -= rule<int>("valueStepPrice");
				player.Value += rule<int>("valueStep");
				return true;
			case "StoreService.buyArea":
				return buyArea(player, (int)args[0]);
			case "StoreService.claimArea":
				return claimArea(player, (int)args[0]);
			case "StoreService.addItem":
				addItems(player, args[0]);
				return true;
			case "GiftsService.acceptGift":
				string gift = (string)args[0];
				if (gift == "life")
				{
					player.Lives = currentLives(player) + 1;
				}
				else
				{
					addItem(player, gift, 1);
				}
				player.Gifts[gift] = Now;
				return true;
			case "MobileService.androidPayment":
				return assoc("status", androidPayment(player, (Amf3Object)args[0]) ? 1 : 0);
			}
			throw new InvalidOperationException("Unknown call " + target);
		}

		private Amf3Array initGame(Player player, string lang)
		{
			JsonElement locales = _data.GetProperty("locale");
			JsonElement locale;
			if (lang == null || !locales.TryGetProperty(lang, out locale))
			{
				locale = locales.GetProperty("en");
			}
			Amf3Array config = (Amf3Array)amf(_data.GetProperty("config"));
			foreach (KeyValuePair<string, object> pair in config.AssociativeArray.ToList())
			{
				if (pair.Value is string)
				{
					config.AssociativeArray[pair.Key] = ((string)pair.Value).Replace("{base}", _baseUrl);
				}
			}
			Amf3Array levels = new Amf3Array();
			foreach (JsonElement level in _data.GetProperty("levels").EnumerateArray())
			{
				Amf3Object vo = typed("LevelVO", level);
				vo["layout"] = string.Join(";", level.GetProperty("layout").EnumerateArray().Select(row => row.GetString()));
				levels.DenseArray.Add(vo);
			}
			Amf3Array areas = new Amf3Array();
			foreach (JsonElement area in _data.GetProperty("areas").EnumerateArray())
			{
				areas.DenseArray.Add(typed("AreaVO", area, "owned", player.Areas.Contains(area.GetProperty("number").GetInt32())));
			}
			Amf3Array items = new Amf3Array();
			foreach (JsonElement item in _data.GetProperty("items").EnumerateArray())
			{
				int quantity;
				bool owned = player.Items.TryGetValue(item.GetProperty("name").GetString(), out quantity);
				items.DenseArray.Add(typed("ItemVO", item, "quantity", owned ? (object)quantity : null));
			}
			Amf3Array gifts = new Amf3Array();
			foreach (JsonElement gift in _data.GetProperty("gifts").EnumerateArray())
			{
				string label = gift.GetProperty("label").GetString();
				double time;
				gifts.DenseArray.Add(typed("GiftVO", gift, "timestamp", player.Gifts.TryGetValue(label, out time) ? time : 0,
					"quantity", config.AssociativeArray["gift_" + label + "_qty"]));
			}
			Amf3Array friends = null;
			if (player.Facebook)
			{
				friends = new Amf3Array(player.Friends.Where(_players.ContainsKey).Select(id => (object)friendVO(_players[id])));
			}
			Amf3Array reply = livesReply(player);
			reply.AssociativeArray["config"] = config;
			reply.AssociativeArray["locale"] = amf(locale);
			reply.AssociativeArray["levels"] = levels;
			reply.AssociativeArray["areas"] = areas;
			reply.AssociativeArray["items"] = items;
			reply.AssociativeArray["gifts"] = gifts;
			reply.AssociativeArray["friends"] = friends;
			reply.AssociativeArray["userData"] = userVO(player);
			return reply;
		}

		private Amf3Array saveUserData(Player player, int level, int score, int stars, bool isCompleted, int coinsSpent, int cashSpent)
		{
			player.Coins -= coinsSpent;
			player.Cash -= cashSpent;
			if (!isCompleted || stars <= 0 || level < 1 || level > player.Scores.Count + 1)
			{
				return assoc("goldWon", 0);
			}
			if (level <= player.Scores.Count)
			{
				int[] best = player.Scores[level - 1];
				best[0] = Math.Max(best[0], score);
				best[1] = Math.Max(best[1], stars);
			}
			else
			{
				player.Scores.Add(new int[] { score, stars });
			}
			int goldWon = stars * rule<int>("goldPerStar");
			player.Coins += goldWon;
			Amf3Array reply = assoc("goldWon", goldWon);
			JsonElement[] levels = _data.GetProperty("levels").EnumerateArray().ToArray();
			if (level == player.MaxLevel && level < levels.Length)
			{
				if (player.Areas.Contains(levels[level].GetProperty("area").GetInt32()))
				{
					player.MaxLevel = player.CurrentLevel = level + 1;
					reply.AssociativeArray["outcome"] = "levelComplete";
				}
				else
				{
					reply.AssociativeArray["outcome"] = "areaComplete";
				}
			}
			return reply;
		}

		private Amf3Array fbMerge(Player player, Amf3Object fbUser)
		{
			string fbId = (string)fbUser["userFbId"];
			Player merged;
			if (!_players.TryGetValue(fbId, out merged))
			{
				_players.Remove(player.Id);
				merged = player;
				merged.Id = fbId;
				merged.Facebook = true;
				_players.Add(fbId, merged);
			}
			merged.Name = (string)fbUser["name"];
			merged.Friends = ((string)fbUser["friends"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
			return assoc("redirect", 1, "userId", fbId);
		}

		// Buys the area at the price of one invite per step of social value still missing; the value stays as it is, as on the client.
		private bool buyArea(Player player, int areaId)
		{
			int value = areaSpec(areaId).GetProperty("value").GetInt32();
			int price = Math.Max(0, (value - player.Value) / rule<int>("valueStep")) * rule<int>("valueStepPrice");
			if (player.Cash < price)
			{
				return false;
			}
			player.Cash -= price;
			return claimArea(player, areaId, true);
		}

		private bool claimArea(Player player, int areaId, bool bought = false)
		{
			JsonElement area = areaSpec(areaId);
			if (player.Areas.Contains(areaId))
			{
				return true;
			}
			if (!bought && player.Value < area.GetProperty("value").GetInt32())
			{
				return false;
			}
			player.Areas.Add(areaId);
			player.Coins += area.GetProperty("coinPrize").GetInt32();
			player.Cash += area.GetProperty("cashPrize").GetInt32();
			JsonElement[] levels = _data.GetProperty("levels").EnumerateArray().ToArray();
			if (player.MaxLevel == player.Scores.Count && player.MaxLevel < levels.Length && levels[player.MaxLevel].GetProperty("area").GetInt32() == areaId)
			{
				player.MaxLevel = player.CurrentLevel = player.MaxLevel + 1;
			}
			return true;
		}

		private bool androidPayment(Player player, Amf3Object purchase)
		{
			string orderId = (string)purchase["orderId"];
			string productId = (string)purchase["productId"];
			string signature = md5((string)purchase["purchaseToken"] + orderId + productId + (string)purchase["purchaseTime"] + rule<string>("paymentSalt"));
			if (!string.Equals(signature, (string)purchase["signature"], StringComparison.OrdinalIgnoreCase) || !player.Orders.Add(orderId))
			{
				return false;
			}
			string product = productId.Substring(productId.LastIndexOf('.') + 1);
			int offer = product[product.Length - 1] - '0';
			string kind = product.Substring(0, product.Length - 1);
			JsonElement config = _data.GetProperty("config");
			if (kind == "coins" || kind == "cash")
			{
				int amount = int.Parse(config.GetProperty(kind + "_packages").GetString().Split(',')[offer].Split('-')[0]);
				if (kind == "coins")
				{
					player.Coins += amount;
				}
				else
				{
					player.Cash += amount;
				}
			}
			else if (offer < 2)
			{
				player.FreeLivesUntil = Math.Max(player.FreeLivesUntil, Now) + (offer == 0 ? 7 : 1) * 86400;
			}
			else
			{
				player.Lives = currentLives(player);
				player.LifeSlots += (offer == 2) ? 1 : 0;
				player.Lives = (offer == 3) ? player.LifeSlots : player.Lives;
			}
			return true;
		}

		// The player of the "data" header, whose password is md5(id + salt) as the game makes it.
		private Player find(Amf3Object auth)
		{
			Player player;
			string id = (auth == null) ? null : auth["fbId"] as string;
			if (id == null || !_players.TryGetValue(id, out player) || md5(id + rule<string>("passwordSalt")) != auth["password"] as string)
			{
				throw new UnauthorizedAccessException("Unknown player or wrong password");
			}
			return player;
		}

		private Player newPlayer(string id)
		{
			Player player = new Player { Id = id, Coins = rule<int>("startCoins"), Cash = rule<int>("startCash") };
			player.LifeSlots = rule<int>("lifeSlots");
			player.Lives = player.LifeSlots;
			player.LivesTime = Now;
			_players.Add(id, player);
			return player;
		}

		private Player facebookPlayer(Amf3Object fbUser)
		{
			string id = (string)fbUser["userFbId"];
			Player player;
			if (!_players.TryGetValue(id, out player))
			{
				player = newPlayer(id);
				player.Facebook = true;
				player.Name = (string)fbUser["name"];
			}
			player.Friends = ((string)fbUser["friends"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
			return player;
		}

		// Lives refill one per free_life_time seconds up to the slots; the fraction tells the time to the next one.
		private double currentLives(Player player)
		{
			double now = Now;
			int refill = _data.GetProperty("config").GetProperty("free_life_time").GetInt32();
			if (player.Lives < player.LifeSlots)
			{
				player.Lives = Math.Min(player.LifeSlots, player.Lives + (now - player.LivesTime) / refill);
			}
			player.LivesTime = now;
			return player.Lives;
		}

		private Amf3Array livesReply(Player player)
		{
			double now = Now;
			Amf3Array lives = assoc("lives", currentLives(player), "lifeSlots", player.LifeSlots,
				"freeLives", Math.Max(0, player.FreeLivesUntil - now));
			return assoc("lives", lives, "timestamp", now);
		}

		private static void addItem(Player player, string name, int amount)
		{
			int quantity;
			player.Items.TryGetValue(name, out quantity);
			player.Items[name] = Math.Max(0, quantity + amount);
		}

		private Amf3Object userVO(Player player)
		{
			return vo("UserVO", "userId", player.Id, "username", player.Name, "photoPath", player.Facebook ? photo(player.Id) : null,
				"currentLevel", player.CurrentLevel, "maxLevel", player.MaxLevel, "overallScore", player.Scores.Sum(s => s[0]),
				"coins", player.Coins, "cash", player.Cash, "highScores", highScores(player), "treasures", player.Treasures, "value", player.Value);
		}

		private Amf3Object friendVO(Player player)
		{
			return vo("FriendVO", "userId", player.Id, "username", player.Name, "photoPath", photo(player.Id),
				"overallScore", (double)player.Scores.Sum(s => s[0]), "highScores", highScores(player), "maxLevel", player.MaxLevel, "isFriend", true);
		}

		private string highScores(Player player)
		{
			return string.Join(",", player.Scores.Select(s => s[0] + "-" + s[1]));
		}

		private string photo(string id)
		{
			return _baseUrl + "/" + id + "/picture";
		}

		private JsonElement areaSpec(int areaId)
		{
			return _data.GetProperty("areas").EnumerateArray().First(a => a.GetProperty("number").GetInt32() == areaId);
		}

		private T rule<T>(string name)
		{
			return _rules.GetProperty(name).Deserialize<T>();
		}

		private static string md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		private static object unwrap(object value)
		{
			return value is Amf3Wrapper ? ((Amf3Wrapper)value).Content : value;
		}

		private static List<object> parameters(object content)
		{
			content = unwrap(content);
			return content is Amf3Array ? ((Amf3Array)content).DenseArray.ToList() : new List<object>();
		}

		// Adds the counts of {name: count}, an associative array.
		private static void addItems(Player player, object counts)
		{
			foreach (KeyValuePair<string, object> pair in ((Amf3Array)counts).AssociativeArray)
			{
				addItem(player, pair.Key, (int)pair.Value);
			}
		}

		private static Amf3Array assoc(params object[] pairs)
		{
			Amf3Array array = new Amf3Array();
			for (int i = 0; i < pairs.Length; i += 2)
			{
				array.AssociativeArray[(string)pairs[i]] = pairs[i + 1];
			}
			return array;
		}

		private static Amf3Object vo(string type, params object[] pairs)
		{
			List<string> names = new List<string>();
			for (int i = 0; i < pairs.Length; i += 2)
			{
				names.Add((string)pairs[i]);
			}
			Amf3Object value = new Amf3Object(new Amf3ClassDef(VO + type, names, false, false));
			for (int i = 0; i < pairs.Length; i += 2)
			{
				value[(string)pairs[i]] = pairs[i + 1];
			}
			return value;
		}

		// A typed object with the data file's fields plus the player's own.
		private static Amf3Object typed(string type, JsonElement source, params object[] extra)
		{
			List<object> pairs = new List<object>();
			foreach (JsonProperty property in source.EnumerateObject())
			{
				pairs.Add(property.Name);
				pairs.Add(amf(property.Value));
			}
			pairs.AddRange(extra);
			return vo(type, pairs.ToArray());
		}

		// JSON to AMF: whole numbers become int, other numbers double, objects associative arrays.
		private static object amf(JsonElement value)
		{
			switch (value.ValueKind)
			{
			case JsonValueKind.Number:
				int number;
				return value.TryGetInt32(out number) ? (object)number : value.GetDouble();
			case JsonValueKind.String:
				return value.GetString();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return value.GetBoolean();
			case JsonValueKind.Array:
				return new Amf3Array(value.EnumerateArray().Select(amf));
			case JsonValueKind.Object:
				Amf3Array array = new Amf3Array();
				foreach (JsonProperty property in value.EnumerateObject())
				{
					array.AssociativeArray[property.Name] = amf(property.Value);
				}
				return array;
			}
			return null;
		}
	}
}
