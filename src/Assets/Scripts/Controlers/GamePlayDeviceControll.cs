/*
 * Sets the aim speeds from three static profiles, Low, Medium and High. Start fills the tables and
 * applies currentProfile, which is 1 by default. SetNewProfile copies that profile's speeds into
 * the aim controller and stores its index as the SoundKeeper sensitivity.
 */
using UnityEngine;

public class GamePlayDeviceControll : BaseBehaviour
{
	/// <summary>
	/// Static, so the tables are shared by all instances and filled by each Start.
	/// </summary>
	public static float[] slowValues = new float[3];
    public static float[] fastValues = new float[3];
    public static string[] namesValues = new string[3];
    public static int currentProfile = 1;

    int deviceType;
    public float _android_move_speed_fast;
    public float _android_move_speed_slow;

    public float _ipad_move_speed_fast;
    public float _ipad_move_speed_slow;

    public float _iphone_move_speed_fast;
    public float _iphone_move_speed_slow;

    public SoundKeeper _sound;
    public PlayerAnimationontroller _aimSpeed;

    public MultiRayCast _aim;
    protected SoundKeeper _soundKeeper;
    private string _name = string.Empty;
    public string currentDebugVersion = "0.0.1";

	protected override void Init()
	{
		_soundKeeper = _mainObject.GetComponent<SoundKeeper>();
	}
     
    void Start()
    {
        namesValues[0] = "Low";
        namesValues[1] = "Medium";
        namesValues[2] = "High";

        deviceType = 2;
        _name = "UNKNOWN ANDROID ";

        slowValues[0] = 15f;
        slowValues[1] = 11f;
        slowValues[2] = 5.5f;

        fastValues[0] = 25f;
        fastValues[1] = 12f;
        fastValues[2] = 5.0f;

        // The Android inspector speeds are overwritten by SetNewProfile on the next line.
        _aimSpeed.fast = _android_move_speed_fast;
        _aimSpeed.slow = _android_move_speed_slow;
		SetNewProfile (currentProfile);
    }
	/// <summary>
	/// _value must be 0 to 2, or the array lookup throws. Profile 1 gives fast 12 and slow 11.
	/// </summary>
	public void SetNewProfile(int _value)
	{
		_aimSpeed.fast = fastValues[_value];
		_aimSpeed.slow = slowValues[_value];
		_soundKeeper.SetSensivity = _value;
	}

    

    
}
