/*
 * With a valid Facebook session it asks the graph for me/apprequests, and the callback builds one
 * GiftRecived for each request whose "data" string parses as a JSON object. That list then
 * replaces GameModel.GiftsRecived. Requests without usable data are skipped. Without a session, or
 * when the graph returns an error, the model's list is left untouched. Completion and self-removal
 * happen either at once in Execute or at the end of the callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

// Boot task 7 (and ReInitGame's): the gifts friends sent as Facebook app requests ("data" {gift, qty}), for GiftHUDSetup and the gift rows
public class CheckGifts : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private GameModel _gameModel;

	protected override void Init()
	{
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	protected override void Clean()
	{
		_gameModel = null;
	}

	public void Execute()
	{
		if (FacebookAndroid.isSessionValid())
		{
			Facebook.instance.graphRequest("me/apprequests", onRequests);
		}
		else
		{
			complete(this);
			Destroy(this);
		}
	}

	private void onRequests(string error, object result)
	{
		if (error != null)
		{
			Debug.Log("me/apprequests Error: " + error);
		}
		else
		{
			List<GiftRecived> gifts = new List<GiftRecived>();
			foreach (object item in (result as Dictionary<string, object>)["data"] as JsonArray)
			{
				JsonObject request = item as JsonObject;
				object data;
				request.TryGetValue("data", out data);
				Dictionary<string, object> gift = data == null ? null : MiniJSON.Json.Deserialize(data.ToString()) as Dictionary<string, object>;
				if (gift == null)
				{
					continue;
				}

				JsonObject from = request["from"] as JsonObject;
				JsonObject to = request["to"] as JsonObject;
				GiftRecived received = new GiftRecived();
				// Only the part before the first underscore is kept, e.g. "123_456" gives "123".
				// FacebookDeleteRequest appends "_" and the receiver id to rebuild the graph name.
				received.requestId = request["id"].ToString().Split('_')[0];
				received.label = gift["gift"].ToString();
				// Convert.ToInt32 accepts qty whether it was decoded as a number or written as a
				// numeric string.
				received.quantity = Convert.ToInt32(gift["qty"]);
				received.senderId = from["id"].ToString();
				received.senderName = from["name"].ToString();
				received.reciverId = to["id"].ToString();
				received.reciverName = to["name"].ToString();
				// DateTime.Parse uses the current culture; ConvertToUnixSeconds converts the
				// result to UTC before subtracting the epoch.
				received.timeStamp = (int)ConversionUtils.ConvertToUnixSeconds(DateTime.Parse(request["created_time"].ToString()));
				gifts.Add(received);
			}
			_gameModel.GiftsRecived = gifts;
			Debug.Log("CheckGifts:: gifts: " + gifts.Count);
		}

		complete(this);
		Destroy(this);
	}
}
