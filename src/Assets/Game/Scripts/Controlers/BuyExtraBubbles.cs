/*
 * In-level button that sells extra bubbles. Init collects the event manager and the User, Config
 * and Game models. Start loads the price and quantity from the app config, subscribes to the tap
 * and fills the texts. A tap either opens the buy-cash popup or completes the purchase and hides
 * the button.
 */
using UnityEngine;

public class BuyExtraBubbles : BaseBehaviour 
{	
	public int extraBubblesPrice;
	public int extraBubblesQuantity;
	public TextMesh headText;
	public TextMesh priceText;
	
	private int bubblesNum;
	
	private EventManager _eventManager;
	private UserModel _userModel;
	private UserCurrencyRemote _userRemote;
	private PopupManager _popupManager;
	private ConfigModel _configModel;
	private AppConfigData _appConfigData;
	private GameModel _gameModel;
	
	protected override void Init()
	{
		_eventManager = _mainObject.GetComponent <EventManager>();
		_userModel=(_mainController as BubbleAgeManager).GetModel ("User") as UserModel;
		_userRemote = GetComponent <UserCurrencyRemote>();
		_popupManager = _mainObject.GetComponent <PopupManager>();
		_configModel = (_mainController as BubbleAgeManager).GetModel ("Config") as ConfigModel;
		_gameModel = (_mainController as BubbleAgeManager).GetModel ("Game") as GameModel;
		_appConfigData=_configModel.appConfig;
		
	}

	
	
	// Use this for initialization
	void Start ()
	{
		// Config values replace whatever was set in the inspector.
		extraBubblesPrice = _appConfigData.ExtraBubblesPriceInLevel;
		extraBubblesQuantity = _appConfigData.ExtraBubblesQuantityInLevel;
		gameObject.GetComponent <Button>().onTapEnd += buyExtraBubbles;
		headText.text=_gameModel.GetText ("text_needMore");
		string[] _values=new string[]{extraBubblesQuantity.ToString (),extraBubblesPrice.ToString ()};
		// The localized template is filled with the quantity first and then the price.
		priceText.text=ConversionUtils.addValueToString (_gameModel.GetText ("text_bubblesFor"),_values);
	}
	
	private void buyExtraBubbles(GameObject button)
	{
		// Cash exactly equal to the price is enough.
		if(extraBubblesPrice > _userModel.Cash)
		{
			GameObject _popup=_popupManager.CreatePopup("BuyCash_popup");
			_popupManager.ShowPopup (_popup);
		}
		else
		{
			_userModel.Cash -= extraBubblesPrice;
			_eventManager.DispatchEvent (new CashEvent (-extraBubblesPrice));
			// The remote call receives the positive price, while the local CashEvent carries the
			// negative amount.
			_userRemote.cash = extraBubblesPrice;
			_userRemote.Execute();
			_eventManager.DispatchEvent (new ExtraBubblesEvent(extraBubblesQuantity));
			// Hiding the button allows one purchase until something activates it again.
			gameObject.SetActive (false);
		}
	}
	
	protected override void Clean()
	{
		_eventManager=null;
		_userModel=null;
		_userRemote=null;
		_popupManager=null;
		_gameModel=null;
	}
}
