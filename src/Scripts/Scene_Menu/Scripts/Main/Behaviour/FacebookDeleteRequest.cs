using UnityEngine;

// deletes an app request the player received, named "<request id>_<receiver id>" in the graph
public class FacebookDeleteRequest : MonoBehaviour
{
	public string reciverId;
	public string requestId;
	
	public void Send()
	{
		Facebook.instance.graphRequest(requestId + "_" + reciverId, HTTPVerb.DELETE, null, onComplete);
	}
	
	private void onComplete(string error, object result)
	{
		if(error != null)
		{
			Debug.Log("FacebookDeleteRequest:: " + requestId + " not deleted - error: " + error);
		}
		Destroy(this);
	}
}
