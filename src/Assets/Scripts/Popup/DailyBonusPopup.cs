/*
 * Daily bonus popup. For each day from 1 to days it shows CoinsForDay times the day number, adds
 * up the days through currentDay and greys the later days. The coin total also gets the fixed
 * DailyBonus and, when the permanent coins booster is owned, its bonus; cash is added once
 * currentDay reaches days. Collecting adds both totals to the user model, dispatches coin and cash
 * events, runs a UserCurrencyRemote command and hides the popup. Buying the booster opens its
 * purchase popup and collects at the same time.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusPopup : BaseBehaviour {
	private PopupManager _popupManager;
	private EventManager _eventManager;
	private GameModel _gameModel;
	private UserModel _userModel;
	private AppConfigData _appConfigData;
	/// <summary>
	/// Running totals built in Start and paid out in collect; as fields they start at zero.
	/// </summary>
	private int _dailyCoinsBonus;
	private int _dailyCashBonus;
	public Shader disableShader;
	//max daily bonus days
	public int days = 5;
	/// <summary>
	/// Read in Start: days at or below this value count as earned, and later days are greyed.
	/// </summary>
	public int currentDay;


	protected override void Init(){
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_eventManager = _mainObject.GetComponent<EventManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_userModel = _mainController.GetModel("User") as UserModel;
		_appConfigData = ((ConfigModel)_mainController.GetModel("Config")).appConfig;
	}

	protected override void Clean(){
		_popupManager = null;
		_eventManager = null;
		_gameModel = null;
		_userModel = null;
		_appConfigData = null;
		disableShader = null;
	}

	void Start () {
		int val;
		ItemData icoins = _gameModel.getItem("coins");
		Button collectButton = gameObject.transform.FindChild("collectBtn").GetComponent<Button>();
		Button buyButton = gameObject.transform.FindChild("buyBtn").GetComponent<Button>();
		TextMesh bonusValue = gameObject.transform.FindChild("permanentBonusValue").GetComponent<TextMesh>();
		TextMesh bonusText = gameObject.transform.FindChild("permanentBonusText").GetComponent<TextMesh>();
		
		collectButton.onTapEnd += collect;
		//process daily bonuses
		for(int j=1;j<=days;j++){
			// With CoinsForDay 10, days 5 and currentDay 3, the labels show 10, 20, 30, 40 and 50,
			// and 10+20+30=60 is earned before the other bonuses.
			val = _appConfigData.CoinsForDay*j;
			gameObject.transform.FindChild("dayValue_"+j).GetComponent<TextMesh>().text = val.ToString();
			if(j<=currentDay){
				_dailyCoinsBonus+=val;
			}else{
				//make grey for uncome days
				gameObject.transform.FindChild("day_"+j).renderer.material.shader = disableShader;
				
			}	
		}
		//if we had 5 days in row we get cash bonus
		if(currentDay>=days)
			_dailyCashBonus = _appConfigData.CashForDays;
		
		// The fixed daily bonus is added no matter which day it is.
		_dailyCoinsBonus += _appConfigData.DailyBonus;
		gameObject.transform.FindChild("freeBonusValue").GetComponent<TextMesh>().text = _appConfigData.DailyBonus.ToString();
		
		//if permanent coin booster have, display bonus value
		if(icoins.quantity>0){
			_dailyCoinsBonus+=_appConfigData.CoinsPowerupBonus;
			bonusText.text = _gameModel.GetText("text_permanentBonus");
			bonusValue.text = _appConfigData.CoinsPowerupBonus.ToString();
			buyButton.gameObject.SetActive(false);
		}else{
			bonusText.text = _gameModel.GetText("text_doubleBonus");
			// The booster is offered only once its level is reached, meaning its level is at most
			// MaxLevel. Otherwise the button ignores touches and is greyed together with the icon.
			if(icoins.level<=_userModel.MaxLevel){
				buyButton.onTapEnd+=buyBooster;
			}else{
				buyButton.gameObject.GetComponent<ButtonSprite>().IgnotTouch = true;
				//disable btn and boster
				buyButton.gameObject.renderer.material.shader = disableShader;
				gameObject.transform.FindChild("permanentIcon").renderer.material.shader = disableShader;
			}
			bonusValue.gameObject.SetActive(false);
		}
		
		gameObject.transform.FindChild("bonusText").GetComponent<TextMesh>().text =_dailyCoinsBonus.ToString();
		// Always shows CashForDays, even when _dailyCashBonus is still zero.
		gameObject.transform.FindChild("cashText").GetComponent<TextMesh>().text =_appConfigData.CashForDays.ToString();
		gameObject.transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("label_bonus");
		gameObject.transform.FindChild("freeBonusText").GetComponent<TextMesh>().text = _gameModel.GetText("text_dailyBonus");
		gameObject.transform.FindChild("buttonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_collectBonus");
	}
	
	private void buyBooster(GameObject button){
		GameObject popup = _popupManager.CreatePopup("BuyBooster_popup");
		PopupData popupData = popup.AddComponent<PopupData>();
		Hashtable popupData_ = new Hashtable();
		popupData_.Add("booster","coins");
		popupData_.Add("bought",false);
		popupData.data = popupData_;
		_popupManager.ShowPopup(popup);
		// collect is called directly so the bonus is paid without tapping collect; it never reads
		// its button argument, so null is passed.
		collect(null);
	}
	
	private void collect(GameObject button){
		//increase user coins and cashes if need
		_userModel.Cash = _userModel.Cash+_dailyCashBonus;
		_userModel.Coins = _userModel.Coins+_dailyCoinsBonus;
		//dispatch events of increasing coins and u.cash
		_eventManager.DispatchEvent(new CoinsEvent(_dailyCoinsBonus));
		_eventManager.DispatchEvent(new CashEvent(_dailyCashBonus));
		UserCurrencyRemote command  = _mainObject.AddComponent<UserCurrencyRemote>();
		command.cash = -_dailyCashBonus;
		command.coins = -_dailyCoinsBonus;
		command.Execute();
		_popupManager.HideLastPopup();
	}
}
