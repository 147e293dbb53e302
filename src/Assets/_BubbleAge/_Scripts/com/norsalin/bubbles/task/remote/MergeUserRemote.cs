/*
 * Links a device-based account to a Facebook account on the server. Execute needs fbResponseData
 * to be set. It asks the Graph API for the user's friends, joins their ids with commas and passes
 * them to createFacebookUser. That method sends the profile and friend list in an fbMerge call
 * under the mobile credentials stored on the device. When the server answers with redirect 1, the
 * returned user id and a derived password are saved on the device, and the remote URL and global
 * header switch to the Facebook API.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Prime31;
using Amf;

public class MergeUserRemote : BaseBehaviour
{
	public FacebookMeResult fbResponseData;
	[HideInInspector] 
	public Action complete;
	[HideInInspector] 
	public Action fail;

	private RemoteManager _remoteManager;
	private PersistentData _deviceData;

	protected override void Init()
	{
		_remoteManager	= _mainObject.GetComponent<RemoteManager>();
		_deviceData		= _mainObject.GetComponent<PersistentData>();

		complete += mergeComplete;
		fail += mergeFail;
	}
	
	protected override void Clean()
	{
		_remoteManager = null;
		_deviceData = null;
		fbResponseData = null;
		
		complete = null;
		fail = null;
	}
	
	public void Execute()
	{
		if (fbResponseData != null)
		{
			// A Graph error still reaches createFacebookUser, with an empty friend list.
			Facebook.instance.graphRequest("me/friends?fields=id", (error, obj) =>
			{
				string fbids = string.Empty;
				if(error != null)
				{
					Debug.Log("me/friends Error: " + error);
				}
				else
				{
					Debug.Log("me->friends Result: " + obj.ToString());	
					var dict = obj as Dictionary<string,object>;
					if (dict != null)
					{
						var dataDict = dict["data"] as JsonArray;
						if(dataDict != null)
						{
							for(int i = 0; i < dataDict.Count; i++)
							{
								var _dict = dataDict[i] as JsonObject;
								if(_dict != null)
								{
									// Commas go only between ids, so three friends 1, 2 and 3 give
									// 1,2,3 with no leading or trailing comma.
									if(fbids != string.Empty)
									{
										fbids += "," + _dict["id"].ToString();
									}
									else
									{
										fbids = _dict["id"].ToString();
									}
								}
							}
						}
					}
				}
				
				createFacebookUser(fbids);
			});
		}
		else
		{
			fail();
		}
	}
	
	private void createFacebookUser(string friends)
	{
		if (fbResponseData != null)
		{
			Amf3Array parameters 	= new Amf3Array();
			Amf3Object fbUser 		= new Amf3Object();
			fbUser["userFbId"] 		= fbResponseData.id;
			fbUser["name"] 			= fbResponseData.name;
			// A missing username, email or gender is sent as unknown instead of empty.
			fbUser["username"]		= (string.IsNullOrEmpty(fbResponseData.username) ? "unknown" : fbResponseData.username);
			fbUser["mail"] 			= (string.IsNullOrEmpty(fbResponseData.email) ? "unknown" : fbResponseData.email);
			fbUser["sex"] 			= (string.IsNullOrEmpty(fbResponseData.gender) ? "unknown" : fbResponseData.gender);
			fbUser["friends"]		= friends;
			
			parameters.DenseArray.Add(fbUser);
			
			object id = _deviceData.GetProperty("mobile_id");
			object pass = _deviceData.GetProperty("mobile_pass");

			Debug.Log("MergeUserRemote:: createFacebookUser: mobileId=" + id);
			
			// Both stored mobile credentials are needed. Without either, the merge fails before
			// any request is sent.
			if (id != null && pass != null)
			{
				// The URL and header switch to the mobile API before the call, so this request
				// goes out under the device account.
				_remoteManager.url = (_mainController as BubbleAgeManager).apiConfig.GetConfigValue("MOBILE_API_URL");
				setAMFHeader(id.ToString(), pass.ToString());
				
				AMFRequest requestData = new AMFRequest("UserService", "fbMerge", parameters);
				requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
				requestData.failHandler += new OnResponseDelegate(onRemoteFail);
				
				_remoteManager.Call(requestData);
			}
			else
			{
				Debug.Log("MergeUserRemote:: Data corruption - User cheats");
				fail();
			}
		}
		else
		{
			fail();
		}
	}
	
	private void mergeComplete()
	{
		Debug.Log("Merge Completed");
	}
	
	private void mergeFail()
	{
		Debug.Log("Merge fail");
	}
	
	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		
		// The redirect value is cast straight to int. Only 1 counts as success, and any other
		// value fails.
		int respCode = (int)Resolver.Resolve(result, "redirect");
		
		if (respCode == 1)
		{
			string facebookId = Resolver.Resolve(result, "userId").ToString();
			// The password is the MD5 of the user id joined with a fixed suffix, so it can be
			// rebuilt from the id alone.
			string facebookPass = MiniMD5Extensions.toMD5(facebookId + "YOUR_PASSWORD_SALT");

			_deviceData.SaveProperty("facebook_id", facebookId, true);
			_deviceData.SaveProperty("facebook_pass", facebookPass, true);
			_deviceData.SaveProperty("merge", true, true);
			
			_remoteManager.url = (_mainController as BubbleAgeManager).apiConfig.GetConfigValue("FACEBOOK_API_URL");
			setAMFHeader(facebookId, facebookPass);
			complete();
		}
		else 
		{
			Debug.Log("MergeUserRemote:: Merge not succeed");
			fail();
		}
		
		// Destroy runs after either outcome, once the callbacks have run.
		Destroy(this);
	}
	
	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
		fail();
		Destroy(this);
	}
	
	private void setAMFHeader(string id, string pass)
	{
		Amf3Object userData 	= new Amf3Object();
		userData["fbId"]		= id;
		userData["password"] 	= pass;
		// The credentials are registered as a global header named data rather than attached to one
		// request.
		AMFRequest.addGlobalHeader("data", false, userData);
	}
}
