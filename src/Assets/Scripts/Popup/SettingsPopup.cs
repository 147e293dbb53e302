/*
 * Init caches the models, SoundKeeper and PersistentData from the main object, along with the
 * saved sound and music states. Start relies on those: it fills the info texts, wires the close,
 * sound, music and feedback buttons, and applies the saved states to the main camera's SoundsArray
 * and background AudioSource. Toggling sound or music flips the local state, updates the audio and
 * the button sprite, and persists the change through SoundKeeper. Subclasses extend setup through
 * additionalInit.
 */
using UnityEngine;

public class SettingsPopup : BaseBehaviour {
	protected PopupManager _popupManager;
	protected GameModel _gameModel;
	protected UserModel _userModel;
	protected SoundKeeper _soundKeeper;
	protected PersistentData _deviceData;
	protected bool _soundsStatus;
	protected bool _musicStatus;
	
	protected string _initLang;
	protected string _currentLang;
	
    SoundsArray soundArray;
    AudioSource backGroundMusic;
    public TextMesh soundsText;
    public TextMesh musicText;
    public TextMesh feedbackText;

    void Start()
    {
        // Both components are looked up on the main camera's GameObject; later sound and music
        // calls use them directly.
        soundArray = UnityEngine.Camera.mainCamera.gameObject.GetComponent<SoundsArray>();
        backGroundMusic = UnityEngine.Camera.mainCamera.gameObject.GetComponent<AudioSource>();
        
        gameObject.transform.FindChild("descriptionText").GetComponent<TextMesh>().text = "ver. 1.3.0";
        // Shows the graphics memory reported by Unity, in megabytes.
        gameObject.transform.FindChild("memoryText").GetComponent<TextMesh>().text = SystemInfo.graphicsMemorySize.ToString() + " MB";  
        gameObject.transform.FindChild("idText").GetComponent<TextMesh>().text = "Id: " + _userModel.Id;
        
        Button closeBtn = gameObject.transform.FindChild("closeBtn").GetComponent<Button>();
        Button soundsBtn = gameObject.transform.FindChild("soundsBtn").GetComponent<Button>();
        Button musicBtn = gameObject.transform.FindChild("MusicBtn").GetComponent<Button>();
		Button feedbackBtn = gameObject.transform.FindChild("feedbackBtn").GetComponent<Button>();
        
        soundsBtn.onTapEnd += turnSounds;
        musicBtn.onTapEnd += turnMusic;
        feedbackBtn.onTapEnd += showHelp;
        closeBtn.onTapEnd += close;
		
		feedbackText.text = _gameModel.GetText("mobile_feedback");
		
		// Runs after the buttons are wired and before the sound and music states are applied.
		additionalInit();
		
        updateSounds(soundsBtn.gameObject);
        updateMusic(musicBtn.gameObject);
        if (_soundsStatus)
        {
            soundArray.EnableAllSounds();
        }
        else
        {
            soundArray.DisableAllSounds();
        }
        
        soundsText.text = _gameModel.GetText("mobile_sounds");
        musicText.text = _gameModel.GetText("mobile_music");
    }
	
	virtual protected void additionalInit() {}

    /// <summary>
    /// Flips the state first, so updateSounds and the persisted value both see the new one. For
    /// example, true becomes false, all level sounds are disabled and the button shows its off
    /// look.
    /// </summary>
    void turnSounds(GameObject button)
    {
        _soundsStatus = !_soundsStatus;
        updateSounds(button);
        _soundKeeper.Mute = _soundsStatus;
    }

    void updateSounds(GameObject button)
    {
        if (_soundsStatus)
        {
            soundArray.EnableAllSounds();
        }
        else
        {
            soundArray.DisableAllSounds();
        }
        // ButtonSoundSprite's isMute is the inverse of the on/off state kept here.
        button.GetComponent<ButtonSoundSprite>().isMute = !_soundsStatus;
    }

    void turnMusic(GameObject button)
    {
        _musicStatus = !_musicStatus;
        updateMusic(button);
        
        _soundKeeper.MuteMusic = _musicStatus;
        // Play runs only when music was just turned on, since updateMusic has set enabled to match
        // the new state.
        if (backGroundMusic.enabled)
        {
            backGroundMusic.Play();
        }
    }

    void updateMusic(GameObject button)
    {
        backGroundMusic.enabled = _musicStatus;
        button.GetComponent<ButtonSoundSprite>().isMute = !_musicStatus;
    }

    /// <summary>
    /// Builds the subject from a fixed prefix, the platform, "Facebook" if a facebook_id is stored
    /// or "Mobile" otherwise, the device model and the user id. It then opens the Android email
    /// composer with an empty body.
    /// </summary>
    void showHelp(GameObject button)
    {
        string subject = "Feedback - Bubble Age - ";
        string message = " - " + (_deviceData.GetProperty("facebook_id") == null ? "Mobile" : "Facebook") + " - " + SystemInfo.deviceModel + " - " + _userModel.Id;
        subject += "Android";
        subject += message;
        EtceteraAndroid.showEmailComposer("support@game-feedback.example", subject, string.Empty, true);
    }
	
	void close(GameObject button) {
        checkStatus();
        _popupManager.HideLastPopup();
	}
	
	protected void checkStatus() {
	}
	
	protected override void Init() {
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_userModel = _mainController.GetModel("User") as UserModel;
		_soundKeeper = _mainObject.GetComponent<SoundKeeper>();
		_deviceData = _mainObject.GetComponent<PersistentData>();
		//we are saving it in init since Block can change state on restarting also mute sound can have a bit different state here
		_soundsStatus = _soundKeeper.Mute;
		_musicStatus = _soundKeeper.MuteMusic;
	}
	
	protected override void Clean() {
		_popupManager = null;
		_gameModel = null;
		_soundKeeper = null;
		_deviceData = null;
	}
}
