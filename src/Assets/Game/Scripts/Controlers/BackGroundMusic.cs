/*
 * Toggles the background music on the main camera's AudioSource and shows the enabled or disabled
 * texture. The state is stored in SoundKeeper.MuteMusic, where true means the music is on. Start
 * also enables or disables all sounds according to SoundKeeper.Mute.
 */
using UnityEngine;

public class BackGroundMusic : BaseBehaviour 
{
	/// <summary>
	/// Static, so the toggle state is shared by every instance; true means the music plays.
	/// </summary>
	public static bool isActivate = true;

	public TextMesh _text;
	AudioSource backGroundMusic;
	public Texture2D enabled_Idle;
    public Texture2D disabled_Idle;
	protected SoundKeeper _soundKeeper;

    private SoundsArray soundArray;
	protected override void Init()
	{
		_soundKeeper = _mainObject.GetComponent<SoundKeeper>();
	}
	
    void Start () 
	{
        isActivate = _soundKeeper.MuteMusic;
        soundArray = Camera.mainCamera.gameObject.GetComponent<SoundsArray>();
        backGroundMusic = Camera.mainCamera.gameObject.GetComponent<AudioSource>();
        if (isActivate)
        {
            this.renderer.material.mainTexture = enabled_Idle;
        }
        else
        {
            this.renderer.material.mainTexture = disabled_Idle;
            this.backGroundMusic.Stop();
        }

        // Mute being true turns all sounds on, matching the inverted meaning of MuteMusic.
        if (_soundKeeper.Mute)
        {
            soundArray.EnableAllSounds();
        }
        else
        {
            soundArray.DisableAllSounds();
        }
	}
	
	void OnMouseDown()
	{
		// Flips the flag and applies it to audio and the saved setting before swapping the
		// texture.
		SetActivity (isActivate = !isActivate);
        if (isActivate)
        {
            this.renderer.material.mainTexture = enabled_Idle;
        }
        else
        {
            this.renderer.material.mainTexture = disabled_Idle;
        }
	}
	
	void SetActivity(bool _value)
	{
		backGroundMusic.enabled = _value;
		_soundKeeper.MuteMusic = _value;
		backGroundMusic.enabled = _value;
		// Play is called only when turning the music on; disabling the AudioSource component stops
		// playback.
		if (backGroundMusic.enabled)
		{
			backGroundMusic.Play ();
		}
	}
}
