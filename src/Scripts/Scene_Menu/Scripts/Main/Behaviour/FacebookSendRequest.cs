using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// an app request (a gift or an invite) through the Facebook dialog; each entry of data goes with it as JSON, as "data" {gift, qty} does
public class FacebookSendRequest : MonoBehaviour
{
	public string title;
	public string message;
	public List<string> to;
	public Hashtable data;
	
	public void Send()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["message"] = message;
		parameters["title"] = title;
		if(to != null)
		{
			parameters["to"] = string.Join(",", to.ToArray());
		}
		if(data != null)
		{
			foreach(DictionaryEntry entry in data)
			{
				parameters[entry.Key.ToString()] = MiniJSON.Json.Serialize(entry.Value);
			}
		}
		FacebookAndroid.showDialog("apprequests", parameters);
		Destroy(this);
	}
}
