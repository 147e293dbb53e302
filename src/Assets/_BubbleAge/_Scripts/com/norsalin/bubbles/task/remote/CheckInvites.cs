using UnityEngine;

// GameToMap's and PromoToMap's last task, run once the map has loaded: a level won that the config names (invite_display) opens the Facebook dialog inviting friends
public class CheckInvites : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private UserModel _userModel;
	private ConfigModel _configModel;

	protected override void Init()
	{
		_userModel = _mainController.GetModel("User") as UserModel;
		_configModel = _mainController.GetModel("Config") as ConfigModel;
	}

	protected override void Clean()
	{
		_userModel = null;
		_configModel = null;
	}

	public void Execute()
	{
		// Invites is keyed by level number; the dialog opens only for those levels and with a
		// valid Facebook session.
		if (_userModel.inviteToShow && FacebookAndroid.isSessionValid() && _configModel.appConfig.Invites.ContainsKey(_userModel.CurrentLevel))
		{
			FacebookSendRequest invite = _mainObject.AddComponent<FacebookSendRequest>();
			invite.message = "Play with me at Bubble Age, the latest Bubble Game!";
			invite.title = "Bubble Age";
			invite.Send();
		}
		// Cleared in every case, so a later map load does not offer the invite again.
		_userModel.inviteToShow = false;

		complete(this);
		Destroy(this);
	}
}
