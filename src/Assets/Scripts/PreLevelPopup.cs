/*
 * Drives a pre-level popup that shows the chosen level, a leaderboard of up to six slots and a row
 * of buyable power-ups before the level is launched. Start reads the level number and fills the
 * power-up buttons from game items 10 to 14. It then builds a score list and lays it out into
 * friend slots, padding with invite entries and hiding leftovers. Selecting a power-up charges
 * coins at once and records it in powerupToSend, while removing it refunds the price and shifts
 * later slots left. Closing refunds the running total and zeroes bought quantities; playing sends
 * the selection remotely only if something was chosen, then launches the level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Amf;

public class PreLevelPopup : BaseBehaviour
{
	public TextMesh _tutorial;
	public GameObject _tutorialObject;
	public TextMesh _playButton;
	
	public GameObject           exitBtn;
	public GameObject           playBtn;
	public GameObject           inviteAll;
	public TextMesh             levelTxt;
	public TextMesh             levelNumberTxt;
	public TextMesh             topScoreTxt;
	public TextMesh             buttonText;
	private PopupManager        _popupManager;
	private UserModel           _userModel;
	private GameModel           _gameModel;
	protected EventManager      _eventManager;
	/// <summary>
	/// Taken from PopupData in Start; used for display and as a one-based index into each friend's
	/// highScoresList.
	/// </summary>
	private int level;
	public List<RandomFriend> randomFriend = new List<RandomFriend>();
	public List<FriendData> friendList = new List<FriendData>();
	/// <summary>
	/// Leaderboard slots used so far. It starts at 1 because the player's own entry takes a slot,
	/// and createHightScoreList and initFriendsSlots both use it as the next free slot index.
	/// </summary>
	public int friendSlots = 1;
	private static int MAX_VISIBLE_SLOTS = 6;
  [HideInInspector]    public PowerUp[]           powerUpArray;
  [HideInInspector]    public PowerUpSlot[]       powerUpSlotArray;
  [HideInInspector]    public FriendSlot[]        friendSlotArray;
	[HideInInspector]    public TextMesh            popupDescription;
	/// <summary>
	/// Next slot to fill with a sorted score entry, counting up from 0 in initFriendsSlots.
	/// </summary>
	[HideInInspector]    public int                 hightSlotEmpty;
	/// <summary>
	/// Game item ids from 10 up to, but not including, 15 map onto powerUpArray indices 0 to 4.
	/// </summary>
	private static int ITEM_INDEX_START = 10;
	private static int ITEM_INDEX_END = 15;
	/// <summary>
	/// Names of power-ups paid for in this popup, so their granted quantity can be zeroed again on
	/// close.
	/// </summary>
	private List<String> currentPowerUpsBuy = new List<String>();
	/// <summary>
	/// Coins charged so far for selected power-ups; refunded on close and sent as the cost on play.
	/// </summary>
	private int _totalPrice;
	/// <summary>
	/// Number of filled power-up slots, also the end bound when slots are shifted after a removal.
	/// </summary>
	private int _slotValue;
  [HideInInspector]    public bool                updatePowerUp;
	/// <summary>
	/// Maps a power-up name to 2 when bought here or to -1 when an owned one is used; handed to
	/// PreLevelPowerupsRemote on play.
	/// </summary>
	public Amf3Array powerupToSend = new Amf3Array();
	public List<HightScoreListElement> currentHightScoreList = new List<HightScoreListElement>();

	/// <summary>
	/// Caches the popup manager, models and event manager that Start and the button handlers rely
	/// on, and wires the exit and play buttons.
	/// </summary>
	protected override void Init()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_userModel    = _mainController.GetModel("User") as UserModel;
		_gameModel    = _mainController.GetModel("Game") as GameModel;
		_eventManager = _mainObject.GetComponent<EventManager>();

		exitBtn.GetComponent<Button>().onTapEnd += close;
		playBtn.GetComponent<Button>().onTapEnd += loadLevel;
	}

	protected override void Clean()
	{
		powerUpArray = null;
		powerUpSlotArray = null;
		powerupToSend = null;
		playBtn	= null;
		exitBtn = null;
		levelTxt = null;
		levelNumberTxt = null;
		popupDescription = null;
		topScoreTxt = null;
		_userModel    = null;
		_gameModel    = null;
		_eventManager = null;
	}

	void Start()
	{
		// The popup's data is expected to be a boxed int level; any other type makes this cast
		// throw.
		level = (int)this.gameObject.GetComponent<PopupData>().data;
		levelNumberTxt.gameObject.GetComponent<TextMesh>().text                     			  = level.ToString ();
		levelTxt.gameObject.GetComponent<TextMesh>().text                     			  	  = _gameModel.GetText ("text_level");
		topScoreTxt.gameObject.GetComponent<TextMesh>().text                  			 	  = _gameModel.GetText ("text_top");
		popupDescription.text   															  = _gameModel.GetText ("text_endTip_1");
		inviteAll.GetComponent<InviteAllButton>().setGameModel(_gameModel);
		// Order matters: createHightScoreList fills currentHightScoreList and advances
		// friendSlots, which initFriendsSlots then consumes.
		initPowerUps();
	 	createHightScoreList();
		initFriendsSlots();
		_playButton.text        =  _gameModel.GetText ("btn_play");

		// Level 7 alone shows the tutorial arrow text, wrapped at 20 characters per line.
		if (level == 7)
		{
			string myText = _gameModel.GetText ("arrow_tut_4");
			_tutorial.text = ConversionUtils.lineWrap(myText, 20, true);
			_tutorialObject.SetActive(true);
		}
	}

	private void createHightScoreList() {
		// With a valid Facebook session the list is built from real scores; otherwise placeholder
		// slots are written directly.
		if (FacebookAndroid.isSessionValid ()) {
			HightScoreListElement userData;

			userData = new HightScoreListElement();

			userData.name 		= ConversionUtils.GetFirstName(_userModel.Username);
			userData.photoPath  = _userModel.PhotoPath;
			userData.score 		= Convert.ToDouble(_userModel.GetLevelScore(level));
			userData.fbId 		= string.Empty;

			currentHightScoreList.Add(userData);

			// A null Friends map is treated as empty, leaving only the player's entry.
			Dictionary<int, BaseData> friends = _userModel.Friends != null ? _userModel.Friends : new Dictionary<int, BaseData>();
			
			foreach ( KeyValuePair<int, BaseData> item in friends )
			{ 
				// Stops collecting at six slots; returning here skips the sort below, but
				// initFriendsSlots sorts again.
				if (friendSlots >= MAX_VISIBLE_SLOTS) {
					return;
				}
				
				FriendData friendData = item.Value as FriendData;
				
				// Friends with fewer stored scores than the level number have no score for it and
				// are skipped; level 7 needs at least seven entries because index 6 is read.
				if (friendData.highScoresList.Count < level) {
					continue;
				}
				
				HightScoreListElement element;
				
				element 				= new HightScoreListElement();
				element.name 			= ConversionUtils.GetFirstName(friendData.username);
				element.photoPath 		= friendData.photoPath;
				element.score 			= Convert.ToDouble(friendData.highScoresList[level - 1]);
				element.fbId 			= friendData.userId;
				
				currentHightScoreList.Add(element);
				
				friendSlots++;
		}

		currentHightScoreList.Sort(delegate(HightScoreListElement element_1, HightScoreListElement element_2) {
				return element_1.score.CompareTo(element_2.score);
			});

		} else {
			// Slot 0 shows the player ranked 1 and every other slot shows a connect prompt. With
			// six slots, friendSlots ends at 6, so initFriendsSlots adds no invites and hides
			// nothing, and its score loop does nothing on the empty list.
			friendSlotArray[0].Name = "PLAYER";
			friendSlotArray[0].position = "1";
			friendSlotArray[0].score    = ConversionUtils.addSeparateCharToValue(_userModel.GetLevelScore(level),",");
			friendSlotArray[0].addPhoto(_userModel.PhotoPath);

			for (int i = 1, j = friendSlotArray.Length; i < j; i++) {
				friendSlotArray[i].setFacebookConnectionText();
				friendSlotArray[i].addPhoto(string.Empty);
				friendSlotArray[i].position = (1 + friendSlots).ToString();
				friendSlots ++;
			}
		}
	}

	/// <summary>
	/// Fills slots in descending score order by reading the ascending list from its end. For
	/// example, the player plus three friends gives four entries and friendSlots 4. Slots 0 to 3
	/// get the scores, highest first, then min(random friend count, 2) invite slots go at 4 and 5,
	/// and any still unused up to index 5 are hidden.
	/// </summary>
	private void initFriendsSlots() {
		int lenght = currentHightScoreList.Count - 1;

		currentHightScoreList.Sort(delegate(HightScoreListElement element_1, HightScoreListElement element_2) {
				return element_1.score.CompareTo(element_2.score);
			});

		for (int i = lenght; i >= 0; i--) {
			friendSlotArray[hightSlotEmpty].Name        = currentHightScoreList[i].name;
			friendSlotArray[hightSlotEmpty].position    = (hightSlotEmpty + 1).ToString();
			friendSlotArray[hightSlotEmpty].addPhoto(currentHightScoreList[i].photoPath);
			friendSlotArray[hightSlotEmpty].score       = ConversionUtils.addSeparateCharToValue((int)currentHightScoreList[i].score ,",");
			friendSlotArray[hightSlotEmpty].senderFBId 	= currentHightScoreList[i].fbId;
			hightSlotEmpty ++;
		}

		List<RandomFriend> _randomFriends = _gameModel.RandomFriends;

		if (friendSlots < MAX_VISIBLE_SLOTS && _randomFriends != null) {

			lenght = Mathf.Min(_randomFriends.Count, MAX_VISIBLE_SLOTS - friendSlots);

			for (int i = 0; i < lenght; i++) {
				RandomFriend friend = _randomFriends[i];

				friendSlotArray[friendSlots].Name       = _gameModel.GetText ("text_invite");
				friendSlotArray[friendSlots].score 		= ConversionUtils.GetFirstName(friend.name);
				friendSlotArray[friendSlots].position   = (1 + friendSlots).ToString();

				friendSlotArray[friendSlots].addPhoto(friend.photo);
				friendSlotArray[friendSlots].FbId 		= friend.id;

				friendSlots ++;
			}
		}

		if (friendSlots < MAX_VISIBLE_SLOTS) {
			lenght = MAX_VISIBLE_SLOTS - friendSlots;

			for (int i = 0; i < lenght; i++) {
				friendSlotArray[friendSlots].gameObject.SetActive(false);
				friendSlots ++;
			}
		}
	}

	/// <summary>
	/// Copies each item's data onto its button. Items with quantity above zero are marked not to be
	/// bought; otherwise isBuy keeps the button's existing value.
	/// </summary>
	private void initPowerUps() {

		for( int i = ITEM_INDEX_START; i < ITEM_INDEX_END; i++ )
		{	
			ItemData currentItem                 				= _gameModel.getItem (i); 
			powerUpArray[i - ITEM_INDEX_START].name					= currentItem.name;
			powerUpArray[i - ITEM_INDEX_START].setIdleState(powerUpArray[i - ITEM_INDEX_START].gameObject);
			powerUpArray[i - ITEM_INDEX_START].UserLevel			= _userModel.MaxLevel;
			powerUpArray[i - ITEM_INDEX_START].Level				= currentItem.level;
			powerUpArray[i - ITEM_INDEX_START].id  					= currentItem.id;
			powerUpArray[i - ITEM_INDEX_START].description			= currentItem.description;
			powerUpArray[i - ITEM_INDEX_START].price				= currentItem.price;

			if (currentItem.quantity > 0)
			{
				powerUpArray[i - ITEM_INDEX_START].isBuy 			= false;
			}

			powerUpArray[i - ITEM_INDEX_START].Quantity				= currentItem.quantity;
        }
	}

	/// <summary>
	/// Places the power-up in the first empty slot that is unlocked, or in any empty slot when the
	/// "aid" item's quantity is above zero, then stops. If no slot qualifies, nothing changes. A
	/// bought power-up grants 3 of the item, is charged at once and is reported as a negative
	/// CoinsEvent.
	/// </summary>
	private void activeSlot(PowerUp currentPowerUp)
	{
	  	int length      = powerUpSlotArray.Length;
      	int itemId	    = currentPowerUp.id;
		int itemPrice   = currentPowerUp.price;

   		for( int i = 0; i < length; i++ )
   		{
			if (!powerUpSlotArray[i].isLock || _gameModel.getItem ("aid").quantity > 0) 
			{
				if (powerUpSlotArray[i].isEmpty) 
				{
					if (currentPowerUp.isBuy) 
					{
						if (!SoundsArray.isMute)
						{
							audio.Play ();
						}

						ItemData selectedItem			= _gameModel.getItem (currentPowerUp.name);

						// These 3 granted units are what unselectedPowerUp resets to 0 if the
						// popup is closed.
						selectedItem.quantity 			+= 3;

						currentPowerUpsBuy.Add(currentPowerUp.name);
						powerupToSend.AssociativeArray.Add(currentPowerUp.name, 2);
					} else {
						powerupToSend.AssociativeArray.Add(currentPowerUp.name, -1);
					}
					
					powerUpSlotArray[i].addSlotGraph(currentPowerUp,i);
					
					_slotValue++;
					
					if (currentPowerUp.isBuy) 
					{
						_totalPrice += itemPrice;
						
						_userModel.Coins -= itemPrice;

						_eventManager.DispatchEvent(new CoinsEvent(-itemPrice));

					}

					break;
				}
			}
        }
    }

	/// <summary>
	/// Undoes one slot: refunds a bought power-up, zeroes its quantity and forgets it, then shifts
	/// later slots left. For example, with three filled slots and index 1 removed, slot 1 is
	/// cleaned and refilled from slot 2, slot 2 is cleaned, and _slotValue becomes 2.
	/// </summary>
	private void updatePowerUpSlot(PowerUpSlot currentSlot) {

		ItemData selectedItem			= _gameModel.getItem (currentSlot.powerUpName);

		if (currentSlot.currentPowerUp.isBuy)
		{
			selectedItem.quantity 			= 0;
			_totalPrice    										-= currentSlot.currentPowerUp.price;
			_userModel.Coins += currentSlot.currentPowerUp.price;
			_eventManager.DispatchEvent(new CoinsEvent(currentSlot.currentPowerUp.price));
		}
		currentPowerUpsBuy.Remove(currentSlot.powerUpName);
		powerupToSend.AssociativeArray.Remove(currentSlot.powerUpName);

		// With no filled slots recorded there is nothing to shift, so only the counter is
		// decremented.
		if (_slotValue < 1) 
		{
			_slotValue--;
			return;
		}

		for(int i = currentSlot.index; i < _slotValue; i++ )
		{
			powerUpSlotArray[i].cleanSlot();

			if (i < _slotValue - 1) {
				powerUpSlotArray[i].addSlotGraph(powerUpSlotArray[i+1].currentPowerUp,i);
			}
		}
		
		_slotValue--;
	}

	/// <summary>
	/// Cancels the popup: bought quantities are zeroed and the whole running total is given back as
	/// one positive CoinsEvent.
	/// </summary>
	private void close(GameObject button)
	{    
		unselectedPowerUp();

        _userModel.Coins                                            += _totalPrice;
		_eventManager.DispatchEvent(new CoinsEvent(_totalPrice));
		
		_popupManager.HideLastPopup();
	}

	private void unselectedPowerUp() {
		foreach (string item in currentPowerUpsBuy)
		{
			ItemData selectedItem			= _gameModel.getItem (item);

			selectedItem.quantity 			= 0;
		}
	}

	/// <summary>
	/// The remote call runs only when something was selected or paid for, and coins already
	/// deducted stay deducted. CurrentLevel is set before LevelToGame launches.
	/// </summary>
	private void loadLevel(GameObject button)
	{
		if (_totalPrice > 0 || _slotValue > 0)
		{
			PreLevelPowerupsRemote preLevelPowerup = playBtn.GetComponent<PreLevelPowerupsRemote>();
			
			preLevelPowerup.powerupToSend = powerupToSend;
			preLevelPowerup.cost          = _totalPrice;
			
			preLevelPowerup.Execute ();
		}

        _userModel.CurrentLevel                                         = level;	
		_mainObject.AddComponent<LevelToGame>().Launch();
		_popupManager.Reset();
	}
}
