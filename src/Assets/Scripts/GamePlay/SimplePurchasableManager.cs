/*
 * Pays for one booster item during play. While the game model still holds stock of the item, each
 * use takes one from that stock; otherwise the item's price is taken from the user's cash. Init
 * fetches the models and managers from the main controller. Start reads the item, sets its price
 * and then fills the labels. checkUserMoney is the purchase step run before an item is used, and
 * it returns false only when cash is short and the buy-cash popup has been shown.
 */
using UnityEngine;

public class SimplePurchasableManager : BaseBehaviour
{
	public string objectName = string.Empty;
	
	public GamePlaySoundCintroller _sound = null;
	
	public int objectPrice = 0;
	public TextMesh priceTxt;
	public GameObject bgPrice;
	
	public int bubblesQuantity;
	public TextMesh quantityText;
	
	public bool acidBubble = false;
	
	public int specialBubbleIndex = 0;
	
	private UserCurrencyRemote _userRemote;

	private GameModel _gameModel;
	private UserModel _userModel;
	
	private PopupManager _popupManager;
	
	private EventManager _eventManager;

	
	
	public bool ignorQuantity = false;
	
	
	private UpdatePowerUpInGame powerupUpdate;
	
	private ItemData _boosterData;
	
	protected override void Init()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		
		_gameModel = ((BubbleAgeManager)_mainController).GetModel ( "Game" ) as GameModel;
		_userModel = ((BubbleAgeManager)_mainController).GetModel ( "User" ) as UserModel;
		
		
		_eventManager = _mainObject.GetComponent<EventManager>();
		
		_userRemote = base.GetComponent<UserCurrencyRemote>();
		
	}

	protected override void Clean()
	{
		_gameModel = null;
		_popupManager = null;
		_eventManager = null;
		
		_boosterData = null;

		if(powerupUpdate != null)
		{
			Destroy(powerupUpdate);
			powerupUpdate = null;
		}
	}
	
	
	void Start()
	{
		// Requires Init to have set _gameModel; the item data fetched here is what checkUserMoney
		// later decrements.
		_boosterData = _gameModel.getItem( this.objectName );
		
		getObjectCost();
		// The quantity label is cleared unless ignorQuantity is set; updateBubblesValue refills it
		// when there is stock.
		if(!this.ignorQuantity){
			quantityText.text = string.Empty;
		}
		
		
		if(_boosterData.quantity > 0)
		{
			// powerupUpdate is only fetched when stock exists at Start, and only the stock branch
			// of checkUserMoney uses it.
			powerupUpdate = gameObject.GetComponent<UpdatePowerUpInGame>();
			
			setVisibleCashSymbol(false);
			
			
		}
		
		updateBubblesValue();
		
	}
	
	
	private void updateBubblesValue()
	{
		if(_boosterData.quantity > 0)
		{
			if(quantityText != null)
			{
				quantityText.text = _boosterData.quantity.ToString ();
			}
			
		}
		else{
			// With no stock left, the price label shows instead of a count.
			priceTxt.text = this.objectPrice.ToString();
		}
	}

	private void setVisibleCashSymbol(bool show)
	{
		if(bgPrice){
			bgPrice.SetActive(show);
		}
	}
	
	public bool checkUserMoney()
	{
		// Acid bubbles skip the stock branch, so they are always charged cash.
		if(_boosterData.quantity > 0 && !acidBubble)
		{
			updateBubblesValue();
			
			
			_boosterData.quantity--;
			
			if(_boosterData.quantity == 0)
			{
				setVisibleCashSymbol(true);
				if(quantityText)
				{
					this.quantityText.gameObject.SetActive(false);
				}
			}
			
			Amf.Amf3Array powerUp = new Amf.Amf3Array();
			// Sends a change of -1 for this item's name to the remote through UpdatePowerUpInGame.
			powerUp.AssociativeArray.Add ( this.objectName, -1 );
			powerupUpdate.powerUp = powerUp;
			powerupUpdate.Execute();
			
			updateBubblesValue();
			
			return true;
		}
		else
		{
			if(objectPrice > _userModel.Cash)
			{
				
				GameObject _popup;
				_popup = _popupManager.CreatePopup("BuyCash_popup");
				_popupManager.ShowPopup(_popup);
				
				return false;
			}
			else
			{
				if(_sound != null)
				{
					_sound.PlayBuySound();
				}
				_userModel.Cash -= objectPrice;
				// The event carries the negative amount, while the remote request gets the
				// positive price.
				_eventManager.DispatchEvent( new CashEvent( -objectPrice));
				_userRemote.cash = objectPrice;
				_userRemote.Execute();			
				
			}
			
		}
		
		return true;
	}
	
	private void getObjectCost()
	{
		this.objectPrice = _gameModel.getItem( this.objectName ).price;
		
		if(this.objectName == "acid")
		{	
			// Integer division: a stored price of 250 becomes 2, and anything under 100 becomes 0.
			objectPrice =  objectPrice/100;
		}
		
		if(priceTxt != null)
		{
			priceTxt.text = this.objectPrice.ToString();
		}
	}
}
