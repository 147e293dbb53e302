using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a level's tutorial texts one at a time, with an optional level icon. Start reads the level
/// from PopupData, loads the icon and the texts by level-based keys, and shows the first text. Each
/// tap on the text advances to the next one, and a tap past the last entry hides the text and
/// closes the popup through PopupManager.
/// </summary>
public class TutorialPopup : BaseBehaviour
{
    private static int MAX_TUTORIAL_TEXT = 3;
    private int currentLevel = 1;
    private MeshRenderer _tutorial_ico;

    public TextMesh tutorialText;
    private int currentTutorialText;
    public List<string> tutorialTextList = new List<string>();
    private GameModel _gameModel;
    private PopupManager _popupManager;

    protected override void Init()
    {
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
    }

    protected override void Clean()
    {
        _gameModel = null;
        tutorialText = null;
        tutorialTextList.Clear();
        tutorialTextList = null;
    }

    //start
    private void Start()
    {
        _tutorial_ico = transform.FindChild("PopUpIcon").gameObject.GetComponent<MeshRenderer>();

        // PopupData.data must hold a boxed int, or the unboxing cast throws.
        currentLevel = (int)gameObject.GetComponent<PopupData>().data;

        tutorialText.GetComponent<Button>().onTapEnd += onPopupTouch;

        prepareTutorialText();
        updateTutorialText();
    }

    private void onPopupTouch(GameObject gameObject)
    {
        currentTutorialText++;

        // With three entries, the third tap raises the index to 3, past Count - 1 = 2, so the
        // popup closes instead of reading past the end.
        if (currentTutorialText > tutorialTextList.Count - 1)
        {
            tutorialText.gameObject.SetActive(false);
            closePopup();
            return;
        }

        updateTutorialText();
    }

    private void updateTutorialText()
    {
        tutorialText.text = ConversionUtils.lineWrap(tutorialTextList[currentTutorialText], 35, true);
    }

    private void prepareTutorialText()
    {
        _tutorial_ico.material.mainTexture = null;
        // Loads "Graphics/Universal/TutorialIcons/<level>"; if no texture loads, the renderer is
        // hidden.
        _tutorial_ico.material.mainTexture = Resources.Load("Graphics/Universal/TutorialIcons/" + currentLevel, typeof(Texture2D)) as Texture2D;
        if (_tutorial_ico.material.mainTexture == null)
        {
            _tutorial_ico.enabled = false;
        }

        for (int i = 1; i <= MAX_TUTORIAL_TEXT; i++)
        {
            // The keys run from tut_<level>_1 to tut_<level>_3, so level 4 reads tut_4_1, tut_4_2
            // and tut_4_3. Entries are appended, so any already in the list come first.
            string key = "tut_" + currentLevel + "_" + i;
            string value = _gameModel.GetText(key);
            tutorialTextList.Add(value);
        }
        if (tutorialTextList.Count == 0)
        {
            closePopup();
        }
    }
    
    private void closePopup()
    {
        _tutorial_ico.enabled = false;
        _popupManager.HideLastPopup();
    }
}
