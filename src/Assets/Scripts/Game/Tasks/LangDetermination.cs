/*
 * Picks the UI language as one task of a task chain. A language saved in persistent data is used
 * if BubbleConsts.ALOWABLE_LANGUAGES contains it. With nothing saved, the device language is
 * mapped through a fixed table. Anything else falls back to "en". The result is written to the
 * game model and to LanguageSettings, then the task reports completion and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LangDetermination : BaseBehaviour, ITask {

	public event OnTaskDelegate fail;
	public event OnTaskDelegate complete;

	private GameModel _gameModel;
	private PersistentData _deviceData;
	private Dictionary<SystemLanguage, string> _langMapper;

	/// <summary>
	/// Filled in the constructor, so the table exists before Init or Execute. SystemLanguage.German
	/// yields "de", while Russian is not in the table and becomes "en" through the else branch.
	/// </summary>
	public LangDetermination() {
		//registerLangMappers
		_langMapper = new Dictionary<SystemLanguage, string>();
		_langMapper.Add(SystemLanguage.English, "en");
		_langMapper.Add(SystemLanguage.German, "de");
		_langMapper.Add(SystemLanguage.Spanish, "es");
		_langMapper.Add(SystemLanguage.Italian, "it");
		_langMapper.Add(SystemLanguage.French, "fr");
		_langMapper.Add(SystemLanguage.Unknown, "en");
		_langMapper.Add(SystemLanguage.Turkish, "tr");
	}
	
	protected override void Init() {
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_deviceData = _mainObject.GetComponent<PersistentData>();
	}

	protected override void Clean() {
		_gameModel = null;
		_deviceData = null;
	}

	public void Execute() {
		Debug.Log("Lang: " + Application.systemLanguage);
		object preferedLang = _deviceData.GetProperty("language");

		if(preferedLang == null) {
			if(_langMapper.ContainsKey(Application.systemLanguage)) {
				_gameModel.currentLang = _langMapper[Application.systemLanguage];
			} else {
				_gameModel.currentLang = "en";
			}
		} else {
			string lang = preferedLang.ToString();
			// A saved value such as "de" is kept only if listed. An unlisted one becomes "en" and
			// is not remapped from the system language.
			if(BubbleConsts.ALOWABLE_LANGUAGES.Contains(lang)) {
				_gameModel.currentLang = lang;
			} else {
				_gameModel.currentLang = "en";
			}
		}
		// Mirrored into the static setting, so it and the game model hold the same code.
		LanguageSettings.CURRENT_LANGUAGE = _gameModel.currentLang;

		// complete is invoked without a null check, so a listener must be attached before Execute.
		complete(this);
		Destroy(this);
	}
}
