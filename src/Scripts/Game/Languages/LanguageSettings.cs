/*
 * Holds the current language code and shows its flag on an icon. Clicking the icon opens the
 * language popup.
 */
using UnityEngine;

public class LanguageSettings : MonoBehaviour
{
    public Texture2D[] Flags;
    public MeshRenderer _icon;
    public ReInitGame _reInit;
    public GameObject PopUp;

    /// <summary>
    /// Static, so every LanguageFlag and LanguageSettings reads and writes the same value. It
    /// starts as "en".
    /// </summary>
    public static string CURRENT_LANGUAGE = "en";

    void OnMouseUp()
    {
        PopUp.SetActive(true);
    }

    void Start()
    {
        UpdateIcon();
    }

    /// <summary>
    /// Flags must hold at least nine textures, in the order en, de, es, fr, it, tr, sv, el, nl. Any
    /// other code falls back to the first one. Assigning to sharedMaterial changes the material
    /// asset, so every renderer that uses it shows the new flag.
    /// </summary>
    public void UpdateIcon()
    {
        switch (CURRENT_LANGUAGE)
        {
            case "en":
                _icon.sharedMaterial.mainTexture = Flags[0];
                break;
            case "de":
                _icon.sharedMaterial.mainTexture = Flags[1];
                break;
            case "es":
                _icon.sharedMaterial.mainTexture = Flags[2];
                break;
            case "fr":
                _icon.sharedMaterial.mainTexture = Flags[3];
                break;
            case "it":
                _icon.sharedMaterial.mainTexture = Flags[4];
                break;
            case "tr":
                _icon.sharedMaterial.mainTexture = Flags[5];
                break;
            case "sv":
                _icon.sharedMaterial.mainTexture = Flags[6];
                break;
            case "el":
                _icon.sharedMaterial.mainTexture = Flags[7];
                break;
            case "nl":
                _icon.sharedMaterial.mainTexture = Flags[8];
                break;
            default:
                _icon.sharedMaterial.mainTexture = Flags[0];
                break;
        }
    }
}
