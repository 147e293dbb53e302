/*
 * Acts as a language choice whose code is the object's own name. Clicking it sets the global
 * language, refreshes the flag icon, restarts the game through ReInitGame and gives the language
 * to the sound keeper.
 */
using UnityEngine;

public class LanguageFlag : BaseBehaviour
{
    private string languageName = string.Empty;
    public LanguageSettings _languageSettings;
    protected SoundKeeper _soundKeeper;

    void Start()
    {
        languageName = this.gameObject.name;
        _soundKeeper = _mainObject.GetComponent<SoundKeeper>();
    }
    
    void OnMouseUp()
    {
        // Set first, because UpdateIcon and the sound keeper both read the static value.
        LanguageSettings.CURRENT_LANGUAGE = languageName;
        _languageSettings.UpdateIcon();
        _languageSettings._reInit.Launch();
        _soundKeeper.SetLanguage = LanguageSettings.CURRENT_LANGUAGE;
    }

   

}
