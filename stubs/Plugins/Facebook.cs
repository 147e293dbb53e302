// Stands in for the Prime31 Facebook plug-in for Android (FacebookAndroid, FacebookManager, Facebook, FacebookMeResult): a local Facebook of one player and friends, no session at start; answers arrive on a later frame.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public enum HTTPVerb
{
	GET,
	DELETE
}

public class FacebookMeResult
{
	public string id;
	public string name;
	public string username;
	public string email;
	public string gender;

	public override string ToString()
	{
		return "{id: " + id + ", name: " + name + ", username: " + username + ", email: " + email + ", gender: " + gender + "}";
	}
}

public static class FacebookAndroid
{
	// for tests only: while true, a login is declined by the player (until the engine is reset)
	public static bool testLoginDeclined
	{
		get
		{
			FacebookManager manager = AbstractManager.find<FacebookManager>();
			return manager != null && manager.testLoginDeclined;
		}
		set { AbstractManager.get<FacebookManager>().testLoginDeclined = value; }
	}

	public static void init()
	{
		AbstractManager.get<FacebookManager>();
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		AbstractManager.get<FacebookManager>().login(permissions);
	}

	public static bool isSessionValid()
	{
		return getAccessToken() != string.Empty;
	}

	public static string getAccessToken()
	{
		FacebookManager manager = AbstractManager.find<FacebookManager>();
		return manager != null && manager.accessToken != null ? manager.accessToken : string.Empty;
	}

	public static void logout()
	{
		FacebookManager manager = AbstractManager.find<FacebookManager>();
		if (manager != null)
		{
			manager.accessToken = null;
		}
	}

	// "apprequests" with message, title, to (ids joined by commas) and data: completes with the URL of the request sent
	public static void showDialog(string method, Dictionary<string, string> parameters)
	{
		AbstractManager.get<FacebookManager>().showDialog(method, parameters);
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		graphRequest("me", (error, result) => completionHandler(error, result == null ? null : Json.decodeObject<FacebookMeResult>(result)));
	}

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		graphRequest(path, HTTPVerb.GET, null, completionHandler);
	}

	public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		AbstractManager.get<FacebookManager>().graphRequest(path, verb, completionHandler);
	}
}

// Facebook's side: the people it knows, the session, the app requests sent, and its answers, raised on a later frame
public class FacebookManager : AbstractManager
{
	// id, name, username, email, gender; the first is the player on this device, the others the player's friends
	private static readonly string[][] PEOPLE =
	{
		new string[] { "100000000000001", "Local Player", "local.player", "local.player@localhost", "female" },
		new string[] { "100000000000002", "Anna Friend", "anna.friend", "anna.friend@localhost", "female" },
		new string[] { "100000000000003", "Ben Friend", "ben.friend", "ben.friend@localhost", "male" },
		new string[] { "100000000000004", "Carl Friend", "carl.friend", "carl.friend@localhost", "male" }
	};

	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;

	public bool testLoginDeclined;
	public string accessToken;
	private List<string> _permissions = new List<string>();
	// app requests by "<request id>_<recipient id>", as the graph names them
	private Dictionary<string, JsonObject> _requests = new Dictionary<string, JsonObject>();
	private int _lastRequestId = 1000000;

	public void login(string[] permissions)
	{
		if (testLoginDeclined)
		{
			later(() => loginFailedEvent?.Invoke(new P31Error("The user denied the app")));
			return;
		}
		later(() =>
		{
			// it starts with the player's id, for the server stand-in, which asks no Facebook whose it is
			accessToken = PEOPLE[0][0] + "-" + Guid.NewGuid().ToString("N");
			_permissions = new List<string>(permissions);
			sessionOpenedEvent?.Invoke();
		});
	}

	public void showDialog(string method, Dictionary<string, string> parameters)
	{
		string url = "fbconnect://success";
		string to;
		if (accessToken != null && method == "apprequests" && parameters.TryGetValue("to", out to) && to != string.Empty)
		{
			string requestId = (++_lastRequestId).ToString();
			url += "?request=" + requestId;
			string[] recipients = to.Split(',');
			for (int i = 0; i < recipients.Length; i++)
			{
				JsonObject request = new JsonObject();
				request["id"] = requestId + "_" + recipients[i];
				request["from"] = person(PEOPLE[0]);
				request["to"] = person(find(recipients[i]) ?? new string[] { recipients[i], string.Empty });
				request["message"] = parameters.ContainsKey("message") ? parameters["message"] : string.Empty;
				request["data"] = parameters.ContainsKey("data") ? parameters["data"] : null;
				request["created_time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+0000");
				_requests[(string)request["id"]] = request;
				url += "&to%5B" + i + "%5D=" + recipients[i];
			}
		}
		Debug.Log("Facebook dialog " + method + ": " + url);
		later(() => dialogCompletedWithUrlEvent?.Invoke(url));
	}

	public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		string error = null;
		object result = null;
		path = path.Split('?')[0];

		if (accessToken == null)
		{
			error = "An active access token must be used to query information about the current user.";
		}
		else if (verb == HTTPVerb.DELETE)
		{
			// "<request id>_<recipient id>"
			if (_requests.Remove(path))
			{
				result = true;
			}
			else
			{
				error = "Unsupported delete request: " + path;
			}
		}
		else if (path == "me")
		{
			JsonObject me = person(PEOPLE[0]);
			me["username"] = PEOPLE[0][2];
			me["gender"] = PEOPLE[0][4];
			if (_permissions.Contains("email"))
			{
				me["email"] = PEOPLE[0][3];
			}
			result = me;
		}
		else if (path == "me/friends")
		{
			JsonArray friends = new JsonArray();
			for (int i = 1; i < PEOPLE.Length && _permissions.Contains("user_friends"); i++)
			{
				friends.Add(person(PEOPLE[i]));
			}
			result = data(friends);
		}
		else if (path == "me/apprequests")
		{
			JsonArray received = new JsonArray();
			foreach (JsonObject request in _requests.Values)
			{
				if ((string)((JsonObject)request["to"])["id"] == PEOPLE[0][0])
				{
					received.Add(request);
				}
			}
			result = data(received);
		}
		else if (_requests.ContainsKey(path))
		{
			result = _requests[path];
		}
		else
		{
			error = "Unknown path components: /" + path;
		}

		later(() => completionHandler(error, result));
	}

	private static string[] find(string id)
	{
		return Array.Find(PEOPLE, p => p[0] == id);
	}

	private static JsonObject person(string[] p)
	{
		JsonObject person = new JsonObject();
		person["id"] = p[0];
		person["name"] = p[1];
		return person;
	}

	private static JsonObject data(JsonArray items)
	{
		JsonObject result = new JsonObject();
		result["data"] = items;
		return result;
	}
}
