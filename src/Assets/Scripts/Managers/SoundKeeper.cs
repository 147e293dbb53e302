using UnityEngine;

/// <summary>
/// Loads the sound, music, language and sensitivity settings in Awake from the PersistentData on
/// the same object. Missing values default to sounds on, music on, "en" and profile 1, and the
/// language and sensitivity are also pushed into static globals. Each setter updates the cached
/// value and saves it under the same key. After every level load it caches the main camera's
/// AudioListener and reapplies the sound status.
/// </summary>
public class SoundKeeper : BaseBehaviour
{
	private PersistentData _deviceData;
	private AudioListener _currentListener;
	private bool _soundStatus;
	private bool _musicStatus;
	public string _language;
    public int sensivityType;
	
    private void Awake()
    {
        _deviceData = gameObject.GetComponent<PersistentData>();
        // Stored values are cast directly, so each key must hold a bool, string or int as it is
        // read here.
        object status = _deviceData.GetProperty("sounds_status");
        _soundStatus = (status == null) ? true : (bool)status;

        object music_status = _deviceData.GetProperty("music_status");
        _musicStatus = (music_status == null) ? true : (bool)music_status;

		object lang_status = _deviceData.GetProperty("language");
        LanguageSettings.CURRENT_LANGUAGE = _language = (lang_status==null) ? "en" : (string)lang_status;
		
        object sensivityData = _deviceData.GetProperty("sensivityType");
        GamePlayDeviceControll.currentProfile = sensivityType = (sensivityData == null) ? 1 : (int)sensivityData;

    }
    
    private void OnDestroy()
    {
        _deviceData = null;
    }
	

    private void OnLevelWasLoaded()
    {
        // Both checks skip scenes without a main camera; in that case the listener cached earlier
        // is kept.
        if ((UnityEngine.Camera.mainCamera != null)&&(UnityEngine.Camera.mainCamera.gameObject != null))
        {
            _currentListener = UnityEngine.Camera.mainCamera.gameObject.GetComponent<AudioListener>();
        }
        turnSound = _soundStatus;
    }
    
	
	/// <summary>
	/// True means sounds are enabled: SettingsPopup enables all sounds when the value it reads from
	/// here is true.
	/// </summary>
	public bool Mute {
		get { 
			return (_soundStatus); 
		}
        set
        {
            _soundStatus = value;
            turnSound = value;
            _deviceData.SaveProperty("sounds_status", value, true);
			}
	}
	
	public string SetLanguage {
		get
		{
            return _language;
		}
		// Only the cached and persisted value change; LanguageSettings.CURRENT_LANGUAGE is
		// assigned only in Awake.
		set {
        _language = value;
        _deviceData.SaveProperty("language",value, true);
		}
	}
	
	
	public int SetSensivity {
		get
		{
            return sensivityType;
		}
		// Only the cached and persisted value change; GamePlayDeviceControll.currentProfile is
		// assigned only in Awake.
		set {
        sensivityType = value;
        _deviceData.SaveProperty("sensivityType", value, true);
		}
	}	

	public bool MuteMusic {
		get { 
			return (_musicStatus); 
		}
        set
        {
            _musicStatus = value;
            _deviceData.SaveProperty("music_status", value, true);
		}
	}
	
    private bool turnSound
    {
        set {
        }
    }
}
