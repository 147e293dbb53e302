/*
 * Calls LivesService.getLives with an empty argument array and copies the reply into GameModel.
 * The timestamp comes from the top level; the current lives, the slot count and the free-lives
 * value come from the nested "lives" entry. Success completes the task. Failure raises a
 * connection-problem event and fires fail when it has listeners. Both paths destroy the component.
 */
using UnityEngine;

using Amf;

public class GetLivesRemote : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private RemoteManager _remoteManager;
	private GameModel _gameModel;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	protected override void Clean()
	{
		_remoteManager = null;
		_gameModel = null;
	}

	public void Execute()
	{
		AMFRequest requestData = new AMFRequest("LivesService", "getLives", new Amf3Array());
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		_remoteManager.Call(requestData);
	}

	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		Amf3Array lives = (Amf3Array)Resolver.Resolve(result, "lives");
		object freeLives = Resolver.Resolve(lives, "freeLives");

		_gameModel.timestamp = (double)Resolver.Resolve(result, "timestamp");
		_gameModel.lives = (double)Resolver.Resolve(lives, "lives");
		_gameModel.maxLives = (int)Resolver.Resolve(lives, "lifeSlots");
		// freeLives may arrive as an int or a double. A boxed int cannot be cast straight to
		// double (that throws InvalidCastException), so it is unboxed as int first and then
		// widened.
		_gameModel.freeLives = (freeLives is int) ? (int)freeLives : (double)freeLives;

		complete(this);
		Destroy(this);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));

		if (fail != null)
		{
			fail(this);
		}
		Destroy(this);
	}
}
