/*
 * Shows level-specific tutorial tooltips. On Start it reads the current level from the user model
 * and, for levels 1, 2, 4, 5, 8 and 9, activates one tooltip, fills its TextMesh with wrapped
 * localized text and enables Collid's collider. dusableTutorialToolTop uses that collider to hide
 * every tooltip on click. The Check methods show one-time tooltips for the acid, girl and
 * first-star events when gameplay code calls them, each guarded by its own flag.
 */
using UnityEngine;

public class TitorialToolTips : BaseBehaviour {

	private GameModel _gameModel;
		private UserModel _userModel;
	private int currentlvl;
	
	/// <summary>
	/// Its collider is enabled whenever a tooltip appears, which makes the dismiss click possible.
	/// </summary>
	public GameObject Collid;
	
	/// <summary>
	/// Each flag stops its tooltip from showing more than once per scene.
	/// </summary>
	public bool _acidShowed = false;
	public bool _girlShowed = false;
	public bool _starShowed = false;
	
	/// <summary>
	/// Indexes 0–5 are the level-start tips, 6 is acid, 7 is girl and 8 is first star. Only Start
	/// checks for an empty array, so the Check methods need at least nine entries.
	/// </summary>
	public GameObject[] Tooltips;
	
	void Start(){
		_userModel = _mainController.GetModel("User") as UserModel;
		_gameModel = _mainController.GetModel("Game") as GameModel;
		currentlvl = _userModel.CurrentLevel;
		if(Tooltips.Length == 0)
		{
			return;
		}	
		// Levels not listed here, such as 3, 6 and 7, show nothing at start.
		switch (currentlvl){
			case 1:	
					Tooltips[0].SetActive(true);
					Collid.collider.enabled = true;
					string _movingText = _gameModel.GetText("arrow_tut_1_1");
					string _comboText = _gameModel.GetText("arrow_tut_1_2");
					// show tooltip and set the cordinates of elemes
					Tooltips[0].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,25,true);
					Tooltips[0].transform.FindChild("2/text2").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_comboText,25,true);
					
					
					break;
			case 2:	
					Tooltips[1].SetActive(true);
					Collid.collider.enabled = true;
					// The locals declared in case 1 share the whole switch scope in C#, so later
					// cases reuse them after assigning them.
					_comboText = _gameModel.GetText("mobile_tut_1_1");
					// show tooltip and set the cordinates of elemes						
					Tooltips[1].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_comboText,20,true);
					break;
			
			case 4:	
					Tooltips[2].SetActive(true);
					Collid.collider.enabled = true;
					_movingText = _gameModel.GetText("arrow_tut_10");
					// show tooltip and set the cordinates of elemes
					Tooltips[2].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,25,true);
					break;
			
			case 5:	
					Tooltips[3].SetActive(true);
					Collid.collider.enabled = true;
					_movingText = _gameModel.GetText("arrow_tut_6");
					// show tooltip and set the cordinates of elemes
					Tooltips[3].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,25,true);
					break;
						
			case 8:	
					Tooltips[4].SetActive(true);
					Collid.collider.enabled = true;
					_movingText = _gameModel.GetText("arrow_tut_11");
					// show tooltip and set the cordinates of elemes
					Tooltips[4].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,20,true);
					break;
			
			case 9:	
					Tooltips[5].SetActive(true);
					Collid.collider.enabled = true;
					_movingText = _gameModel.GetText("arrow_tut_12");
					// show tooltip and set the cordinates of elemes
					Tooltips[5].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,20,true);
					break;
				
		}
		
	}
	
	public void CheckAcidTutorial(){
		// Appears only on level 8.
		if(currentlvl == 8 && _acidShowed == false){		
				_acidShowed = true;
				Tooltips[6].SetActive(true);
				Collid.collider.enabled = true;
				string _movingText = _gameModel.GetText("arrow_tut_7");
				
				// show tooltip and set the cordinates of elemes
				Tooltips[6].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,20,true);
			}
	}
	
	public void CheckGirlTutorial(){
		// Appears on levels 6 to 8.
		if(currentlvl == 6 || currentlvl == 7 || currentlvl == 8){
				if(_girlShowed == false){		
					_girlShowed = true;
					Tooltips[7].SetActive(true);
					Collid.collider.enabled = true;
					string _movingText = _gameModel.GetText("arrow_tut_8");
					// show tooltip and set the cordinates of elemes
					Tooltips[7].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,20,true);
				}
			}
	}
	public void CheckFirstStarTutorial(){
		// Appears only on level 1.
		if(currentlvl == 1 && _starShowed == false){			
				_starShowed = true;
				Tooltips[8].SetActive(true);
				Collid.collider.enabled = true;
				string _movingText = _gameModel.GetText("arrow_tut_2");
				// show tooltip and set the cordinates of elemes
				Tooltips[8].transform.FindChild("1/text1").gameObject.GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_movingText,20,true);
			}
		}

}
