/*
 * Switches a set of AudioSources, filled in the inspector, on or off together and records the
 * choice in a static flag. SettingsPopup calls it with the saved sound state.
 */
using UnityEngine;

public class SoundsArray : MonoBehaviour
{
    public AudioSource[] LvlSounds;//will be filled using inspector

    /// <summary>
    /// Static, so it reflects the last Enable or Disable call made on any SoundsArray.
    /// </summary>
    public static bool isMute = false;
    
    public bool DisableAllSounds()
    {
        isMute = true;
        foreach (AudioSource i in LvlSounds)
        {
            i.enabled = false;
        }
        // The returned value is the new sounds-on state: false after disabling and true after
        // enabling.
        return false;
    }
    
    public bool EnableAllSounds()
    {
        isMute = false;        
        foreach (AudioSource i in LvlSounds)
        {
            i.enabled = true;
        }
        return true;
    }
	
}
