/*
 * Drives one chest object on the map. Init looks up the config, user and game models, reads the
 * chest number from the object's name and shows the player's progress toward the chest. Start
 * decides whether the chest is visible and whether it shows as opened. OpenChest grants the
 * chest's cash, coins and one booster and shows them. Start and OpenChest rely on the fields that
 * Init sets.
 */
using UnityEngine;

public class TreasureSetup : BaseBehaviour {
	public AddonsDecorator decorator;
	public int chestId = 0;

	private ConfigModel _configModel;
	private UserModel _userModel;	
	private GameModel _gameModel;
	private ChestInfo chestData;
	private SingleSprite _sprite;

	public string closeName = "map_chest_closed";
	public string openName = "map_chest_opened";

	protected override void Init(){
		_configModel = _mainController.GetModel("Config") as ConfigModel;
		_userModel = _mainController.GetModel("User") as UserModel;
		_gameModel = _mainController.GetModel("Game") as GameModel;
		
		_sprite = gameObject.GetComponent<SingleSprite>();
		// Takes the number after the first '_' in the object name, so "chest_3" gives 3. A name
		// without '_' throws IndexOutOfRangeException, and a non-numeric part throws
		// FormatException.
		chestId = int.Parse(gameObject.name.Split('_')[1]);
		// Chest numbers start at 1 while config indices start at 0, hence the minus one. An
		// unknown chest yields a zeroed ChestInfo, which makes the label read "0/0".
		chestData = _configModel.appConfig.GetChestInfo(chestId-1);
		// Shows stars capped at the chest's requirement: 20 stars for a 15-star chest reads
		// "15/15", and 9 stars reads "9/15".
		gameObject.transform.FindChild("chestText").GetComponent<TextMesh>().text=Mathf.Min(_userModel.Stars,chestData.amount)+"/"+chestData.amount;
	}
	
	/// <summary>
	/// Drops only the model references; chestData and the sprite are kept.
	/// </summary>
	protected override void Clean(){
		_configModel = null;
		_userModel = null;
		_gameModel = null;
	}

	void Start(){
		// The chest is visible only when area chestId-1 is owned, unless the user's treasure count
		// already reaches this chest. In that case it is forced visible and shows the opened
		// sprite.
		AreaData data = _configModel.GetArea(chestId-1);
		gameObject.SetActive(data.owned);
		if(_userModel.Treasuers>=chestId){
			gameObject.SetActive(true);
			_sprite.assetName = openName;
			_sprite.Apply();
		}
	}

	public void OpenChest(){
		_sprite.assetName = openName;
		_sprite.Apply();

		int cashPrize = chestData.cash;
		int coinsPrize = chestData.coins;
		string booster = chestData.booster;
		// getItem returns an ItemData, which is a class, so the increment changes that shared
		// object directly.
		ItemData boosterData = _gameModel.getItem(booster);
		boosterData.quantity++;

		_userModel.Cash+=cashPrize;
		_userModel.Coins+=coinsPrize;

		decorator.DecorateWithCash(gameObject, cashPrize);
		decorator.DecorateWithCoins(gameObject, coinsPrize);
		decorator.DecorateWithBooster(gameObject, booster);
	}
}
