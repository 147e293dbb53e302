using UnityEngine;

// Boot task 3: starts the Facebook plug-in, which brings back a session left open, before the account checks use it
public class FacebookInitalization : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	public void Execute()
	{
		FacebookAndroid.init();
		Debug.Log("FACEBOOK - session valid: " + FacebookAndroid.isSessionValid());

		complete(this);
		Destroy(this);
	}
}
