/*
 * Shows the end-of-level result popup for the user's current level, choosing a success layout with
 * score, coins and stars or a fail layout with a reason text. Start gathers its own dependencies
 * and picks the layout from resultData.result. It then builds the same six-slot leaderboard as the
 * pre-level popup: createHightScoreList collects scores, and initFriendsSlots lays them out, pads
 * with invites and hides leftover slots. On success the main button closes to the map; on failure
 * it restarts the level while lives remain. The exit button returns to the map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResultPopup : BaseBehaviour
{	
	public FriendSlot[] friendSlotArray;
	private PopupManager         _popupManager;
	private UserModel            _userModel;
	private GameModel            _gameModel;
	protected EventManager       _eventManager;
	public GameObject            failImage;
	public GameObject            succesImage;
	public GameObject            failBar;
	public GameObject            exitBtn;
	public GameObject            mainBtn;
	public TextMesh              headTxt;
	public TextMesh              levelNumberTxt;
	public TextMesh              topScoreTxt;
	/// <summary>
	/// Set from the user's CurrentLevel in Start and used as a one-based index into friends' score
	/// lists.
	/// </summary>
	public int 					 level;
	/// <summary>
	/// Next slot to fill with a sorted score entry. It starts from its current value, which is 0
	/// unless set in the inspector.
	/// </summary>
	public int 					 hightSlotEmpty;
	public AudioClip _clip_succes;
	public AudioClip _clip_fail;
    public ResultData            resultData;
	public List<RandomFriend> randomFriend = new List<RandomFriend>();
	public List<HightScoreListElement> currentHightScoreList = new List<HightScoreListElement>();
	public int friendStlots = 1;
	public List<FriendData> friendList = new List<FriendData>();
	private bool _isSucces = true;
	/// <summary>
	/// Slots used so far, starting at 1 for the player's own entry; shared between
	/// createHightScoreList and initFriendsSlots.
	/// </summary>
	public int friendSlots = 1;
	private static int MAX_VISIBLE_SLOTS = 6;

	/// <summary>
	/// Managers and models are resolved here rather than in an Init override, so they are ready
	/// before the success or fail setup reads texts.
	/// </summary>
	void Start()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_userModel    = _mainController.GetModel("User") as UserModel;
		_gameModel    = _mainController.GetModel("Game") as GameModel;
		_eventManager = _mainObject.GetComponent<EventManager>();	

		level = _userModel.CurrentLevel;	
		exitBtn.GetComponent<Button>().onTapEnd += close;
		headTxt.text            = _gameModel.GetText ("text_level");
		levelNumberTxt.text     = _userModel.CurrentLevel.ToString(); 
		topScoreTxt.text        = _gameModel.GetText ("text_top");

		// resultData must be assigned before Start runs, since the result, score, coins and stars
		// are read from it.
		_isSucces				= resultData.result;

		if (_isSucces) {
            initWhenSucces();
		} else {
			initWhenFail();
		}

		// createHightScoreList must run first, because initFriendsSlots reads the list and the
		// friendSlots count it leaves.
		createHightScoreList();
		initFriendsSlots();

		// Only the success clip is played here, and only when sound is not muted.
		if (_isSucces && !SoundsArray.isMute) {
			audio.clip = _clip_succes;
			audio.Play();
		}
	}

	private void createHightScoreList() {
		// With a Facebook session, the player and the friends with a score for this level are
		// collected. Otherwise slot 0 shows the player and the rest show connect prompts.
		if (FacebookAndroid.isSessionValid ())
		{
			createFriendList();

			HightScoreListElement userData;

			userData = new HightScoreListElement();

			userData.name 		= ConversionUtils.GetFirstName(_userModel.Username);
			userData.photoPath  = _userModel.PhotoPath;
			userData.score 		= Convert.ToDouble(_userModel.GetLevelScore(level));
			userData.fbId 		= string.Empty;

			currentHightScoreList.Add(userData);

			Dictionary<int, BaseData> friends = _userModel.Friends != null ? _userModel.Friends : new Dictionary<int, BaseData>();
			
			foreach ( KeyValuePair<int, BaseData> item in friends )
			{ 
				// Collection stops at six slots; the sort below is then skipped, but
				// initFriendsSlots sorts again before use.
				if (friendSlots >= MAX_VISIBLE_SLOTS) {
					return;
				}

				FriendData friendData = item.Value as FriendData;

				// A friend needs at least level scores, because entry level - 1 is read; for level
				// 3 that is index 2.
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

			friendSlotArray[0].Name = "PLAYER";
			friendSlotArray[0].position = "1";
			friendSlotArray[0].score    = ConversionUtils.addSeparateCharToValue(_userModel.GetLevelScore(level),",");
			friendSlotArray[0].addPhoto(_userModel.PhotoPath);

			// Every remaining slot counts as used, so with six slots friendSlots reaches 6 and no
			// invites are added or slots hidden later.
			for (int i = 1, j = friendSlotArray.Length; i < j; i++) {
				friendSlotArray[i].setFacebookConnectionText();
				friendSlotArray[i].addPhoto(string.Empty);
				friendSlotArray[i].position = (1 + friendSlots).ToString();
				friendSlots ++;
			}
		}
	}

	/// <summary>
	/// Writes sorted entries highest first by walking the ascending list from its end. With the
	/// player and two friends, friendSlots is 3: slots 0 to 2 get scores, up to three random
	/// friends fill slots 3 to 5 as invites, and any slot still free is hidden.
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
			
			// Adds only as many invites as slots remain below six.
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

	private void addfakeFriend() {
		for (int i = 0; i < 6; i++) {
			RandomFriend randFriend;
			
			randFriend = new RandomFriend();
			
			randFriend.name = "sample";
			randFriend.photo = "https://photos.example/sample_friend.jpg";
			
			randomFriend.Add(randFriend);
		}
	}

	/// <summary>
	/// Builds four FriendData entries from a fixed score string with maxLevel 11, parses each one
	/// and appends it to friendList.
	/// </summary>
	private void createFriendList() {
		for (int i = 0; i < 4; i++) {
			FriendData friendsData = new FriendData ();
			
			friendsData.highScores    = "33415-3,29940-3,25915-3,30590-3,30425-3,35510-3,30030-2,40225-3,31075-2,50040-3,28610-3,33375-3,34205-3,29820-1,48300-3,44650-3,45560-2,50855-1,47025-1,55080-2,59240-3,33620-3,37205-3,37390-3,43005-3,44870-3,37200-2,56145-3,49975-2,38010-1,57840-1,58035-1,61490-1,30575-1,27830-1,57060-1,59060-3,45720-1,52720-2,49530-1,53775-1,64370-2,58415-2,36055-3,41455-2,52555-3,52225-3,45615-1,71465-2,70425-3,68075-2,77745-2,100260-3,35065-2,49670-3,70355-2,84865-3,83275-3,46540-2,40495-3,81530-2,55430-2,74005-1,32445-3,41230-2,50050-2,86325-3,81905-3,76315-3,67960-1,69275-2,62005-1,73210-3,77205-3,66770-1,34665-3,46515-3,98305-3,80780-2,110235-3,99470-2,96585-3,75710-1,79985-2,102305-1,36280-2,43375-1,60085-2,56680-3,74100-3,78670-3,74945-3,82650-3,80960-2,67415-2,87345-3,40460-3,45215-2,72265-3,78290-3,81150-1,67315-2,107835-3,130020-3,99740-3,86300-1,49935-2,51140-2,75885-2,54560-3,81785-3,89995-2,113960-3,84925-2,72595-2,111255-3,115085-1,98440-1,127040-2,88725-3,102625-3,111295-3,109755-2,103120-2,129865-1,102470-3,109615-1,87625-1,84115-1,110710-3,104050-1,102705-2,99650-3,82175-2,118565-1,122950-2,77955-1,78785-1,143805-2,97715-1,109645-2,99940-2,102320-2,122015-3,85800-2,138190-3,147785-1,147030-3,152325-3";
			friendsData.username 	  = "Tester_"+i;
			friendsData.photoPath     = "https://photos.example/test_friend.jpg";
			
			friendsData.maxLevel    = 11;
			friendsData.parseHighScores ();
			friendList.Add(friendsData);
		}
	}

	/// <summary>
	/// Success layout: hides the fail bar, labels the main button, fills the score and coins from
	/// resultData, shows resultData.stars stars and makes the main button close to the map.
	/// </summary>
	private void initWhenSucces() {
		succesImage.SetActive(true);
		failImage.SetActive(false);
		base.gameObject.transform.FindChild ("levelFailBar").gameObject.SetActive (false);
		base.gameObject.transform.FindChild ("buttonText").GetComponent<TextMesh>().text  = _gameModel.GetText ("btn_repair");

		GameObject succesBarHolder                                                        = base.gameObject.transform.FindChild ("levelSuccesBar").gameObject;
		succesBarHolder.transform.FindChild ("levelResultText").GetComponent<TextMesh>().text   = _gameModel.GetText ("text_result");
		succesBarHolder.transform.FindChild ("scoreText").GetComponent<TextMesh>().text   = _gameModel.GetText ("text_score");
		succesBarHolder.transform.FindChild ("scoreValue").GetComponent<TextMesh>().text  = ConversionUtils.addSeparateCharToValue(resultData.currentLevelScore,",");
		succesBarHolder.transform.FindChild ("coinsText").GetComponent<TextMesh>().text   = _gameModel.GetText ("text_coins");
		succesBarHolder.transform.FindChild ("coinsValue").GetComponent<TextMesh>().text  = resultData.goldWon.ToString();

		setVisibleStars (resultData.stars);
		mainBtn.GetComponent<Button>().onTapEnd += close;
	}

	/// <summary>
	/// Fail layout: shows the fail image and bar, hides all stars and wires the main button to
	/// restartGame.
	/// </summary>
	private void initWhenFail() {
		succesImage.SetActive(false);
		failImage.SetActive(true);
		failBar.SetActive(true);
		base.gameObject.transform.FindChild ("levelSuccesBar").gameObject.SetActive (false);
		base.gameObject.transform.FindChild ("buttonText").GetComponent<TextMesh>().text  = _gameModel.GetText ("btn_finish");

		setVisibleStars (0);

		GameObject failBarHolder                                                     	 = base.gameObject.transform.FindChild ("levelFailBar").gameObject;
		failBarHolder.transform.FindChild ("barFailText").GetComponent<TextMesh>().text  = _gameModel.GetText ("text_failCauseBubbles");
		failBarHolder.transform.FindChild("failDescriptionText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap (_gameModel.GetText ("text_failCauseBubbles"), 29, true);
		
		mainBtn.GetComponent<Button>().onTapEnd += restartGame;
	}

	/// <summary>
	/// Relaunches the level directly while lives remain; with zero lives it falls back to close and
	/// returns to the map.
	/// </summary>
	private void restartGame(GameObject button) {

		if (_gameModel.lives > 0) {
			_popupManager.Reset ();
			_mainObject.AddComponent<LevelToGame>().Launch ();
		} else {
			close (this.gameObject);
		}
	}

	/// <summary>
	/// Shows star_1 to star_3 up to range. A range of 2 turns on star_1 and star_2 and hides
	/// star_3; 0 hides all three, and any value above 3 shows all three.
	/// </summary>
	private void setVisibleStars(int range) {

		for (int i = 1; i < 4; i++) {
			if (i <= range) {
				base.gameObject.transform.FindChild("star_"+i).gameObject.SetActive(true);
			} else {
				base.gameObject.transform.FindChild("star_"+i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Switches to the map scene and clears popups; used by the exit button, the success main
	/// button, and restartGame when no lives remain.
	/// </summary>
	private void close(GameObject button)
	{   
		_mainObject.AddComponent<GameToMap>().Launch();
		_popupManager.Reset();
	}
}
