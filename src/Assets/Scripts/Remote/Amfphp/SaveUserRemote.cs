/*
 * Sends one level result to UserService.saveUserData and applies the reply. The caller sets the
 * public fields and optionally onComplete, then calls Execute. On success, the outcome string sets
 * levelComplete or areaComplete on the game model, the gold won is added to the user's coins and
 * announced, and onComplete receives a table with "goldWon". On failure, a connection-problem
 * event carries the error text. Both paths destroy the component.
 */
using UnityEngine;
using System.Collections;
using Amf;

public class SaveUserRemote : BaseBehaviour {

	private RemoteManager _remoteManager;
	private GameModel _gameModel;
	private UserModel _userModel;

	[HideInInspector]
	public int level;
	[HideInInspector]
	public int score;
	[HideInInspector]
	public int stars;
	[HideInInspector]
	public bool isCompleted;
	[HideInInspector]
	public int coinsSpent;
	[HideInInspector]
	public int cashSpent;

	public System.Action<Hashtable> onComplete;

	protected override void Init() {
		_remoteManager = _mainController.GetController(BubbleConsts.REMOTE_MANAGER) as RemoteManager;
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_userModel = _mainController.GetModel("User") as UserModel;
	}

	protected override void Clean() {
		_gameModel = null;
		_userModel = null;
		_remoteManager = null;
		onComplete = null;
	}

	public void Execute() {
		// Arguments are positional: level, score, stars, isCompleted, coinsSpent, cashSpent.
		// Reordering these changes what saveUserData receives.
		Amf3Array arr = new Amf3Array();
		arr.DenseArray.Add(level);
		arr.DenseArray.Add(score);
		arr.DenseArray.Add(stars);
		arr.DenseArray.Add(isCompleted);
		arr.DenseArray.Add(coinsSpent);
		arr.DenseArray.Add(cashSpent);
		AMFRequest call = new AMFRequest("UserService", "saveUserData", arr);
		call.failHandler += onFail;
		call.successHandler += onSuccess;
		_remoteManager.Call(call);
	}

	private void onSuccess(object data) {
		Hashtable response = new Hashtable();

		AMFResponse resp = data as AMFResponse;
		object payload = resp.body.Content;

		object outcomeValue = Resolver.Resolve(payload, "outcome");
		// Unboxed straight to int, so the reply must carry goldWon as an int. A missing value
		// fails the cast.
		int goldWonValue = (int) Resolver.Resolve(payload, "goldWon");

		// outcome may be absent; only goldWon is applied in that case.
		if(outcomeValue != null) {
			string outcome = (string)outcomeValue;
			// Trimmed, so " levelComplete " with padding still matches. Any other string leaves
			// both flags untouched.
			outcome = outcome.Trim();
			if(outcome == "levelComplete") {
				_gameModel.levelComplete = true;
			} else if(outcome == "areaComplete") {
				_gameModel.areaComplete = true;
			}
		}

		// With 120 coins and goldWon 30 the user has 130. CoinsEvent carries 30, the change, not
		// the total.
		_userModel.Coins += goldWonValue;
		Singleton<EventManager>.Instance.DispatchEvent(new CoinsEvent(goldWonValue));

		response["goldWon"] = goldWonValue;

		if(onComplete != null) {
			onComplete(response);
		}
		Destroy(this);
	}

	private void onFail(object data) {
		// data is cast to string, so the fail handler expects an error message here.
		Singleton<EventManager>.Instance.DispatchEvent(new ConnectionProblemEvent((string) data));
		Destroy(this);
	}

}
