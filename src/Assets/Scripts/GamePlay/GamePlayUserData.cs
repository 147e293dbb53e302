/*
 * Holds the gameplay state of one level and runs its end. Init and Start reset the static flags,
 * which keep their values across scene loads, and read the level data. They also copy owned item
 * quantities from the game model by numeric item ID, spending one of each start-of-level
 * consumable. Public methods take score, shot and drop updates. CheckTopBubbles counts toward
 * minTopBubblesToDrop and, on reaching it, freezes shooting and runs FinishLevel. Restart computes
 * stars and saves through SaveUserRemote, whose completion callback showResult opens the winning
 * result popup; an EndLevelEvent opens the losing one instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GamePlayUserData : BaseBehaviour
{
    public static int _baseGameplayMultiplier = 5;
    public static int _actualGameplayMultiplier = 5;

    public Collider SettingsCollider;
    public LevelGridLoader _grid;
    public LevelControl _LevelControl;

    public static bool _helper_LookUp = true;
    public static bool _helper_Undo = true;

    /// <summary>
    /// Score thresholds for one, two and three stars as read by getStarValue, replaced in Init by
    /// the level's values.
    /// </summary>
    public int[] levelStars = new int[3];
    /// <summary>
    /// Top bubbles dropped so far; CheckTopBubbles compares it with minTopBubblesToDrop after every
    /// change.
    /// </summary>
    public int currentTopDropedBubbles = 0;
    public GameObject buyExtraBubbles;
    public TextMesh levelInfo;

    public int playerScore = 0;
    public int playerScoreCurrentLevel = 0;
    private int playerCoins = 0;
    private int playerMoney = 0;
    public int playerBubbles = 0;
    public GamePlayEndMessageController endMessage;
    public static int DisasterHitLimit = 0;
    private int stars;

    public GamePlayPopUp _gameplayPopup;
    public GameObject endGameCollider;

    public int stoneOfDino = 0;
    public int stoneOfDinoMastery = 0;
    /// <summary>
    /// The shield reads this in its own Start and removes itself when the value is below 1; this
    /// Start loads it from item 28.
    /// </summary>
    public static int stoneOfShielding = 0;
    public int stoneOfChoice = 0;
    public int stoneOfHatcher = 0;
    public int stoneOfIceDelay = 0;
    public static int stoneOfRotate = 0;
    public static int stoneOfFungus = 0;
    /// <summary>
    /// Shots left when the level was won, recorded by FinishLevel; it stays at its initial -1 until
    /// then.
    /// </summary>
    public static int endShoottingBubbles = -1;

    public static int extraPrecision = 0;
    public static int girlOnStart = 0;
    public static int minus3holesOnStart = 0;
    public static int acidOnStart = 0;
    /// <summary>
    /// Nonzero when item 14 is owned, and it then grants extraBubblesAmount more shots in Start.
    /// </summary>
    private int extraBubbles = 0;
    public static bool _helper_Unhatch = false;
    public static bool _helper_Immortal = false;
    public static bool _helper_Burst = false;
    public static bool _helper_Diffuse = false;
    public static bool _helper_Cure = false;

    public static int GOOD_POP;
    public static int GOOD_DROP;
    public static int GREAT_POP;
    public static int GREAT_DROP;

    private LevelData currentLevel;

    private ConfigModel _configModel;
    private UserModel _userModel;
    private EventManager _eventManager;
    private PopupManager _popupManager;
    private SaveUserRemote _saveUserRemote;
    private GameModel _gameModel;

    public GamePlayGUIControl _gui;

    /// <summary>
    /// Set once the drop target is reached; after that DecreasePlayerBubbles stops showing the
    /// buy-extra-bubbles button.
    /// </summary>
    public static bool isLevelCompeed = false;
    public PlayerControler _playerControler;
    public Collider TopCollider;
    public GameObject TopBubblecCollider;
    private ItemData _minus3holesOnStart;

    public TextMesh _playerBubbles;

    /// <summary>
    /// Raised by the ExtraBubblesEvent handler and cleared by the next Update, which refreshes the
    /// shot counter on the GUI.
    /// </summary>
    private bool updateBubbles;
    private GameObject[] _allBubbles;

    protected override void Init()
    {
        // Statics keep their values across scene loads, so each level starts by clearing the
        // helper flags and item counts left from the previous one.
        minus3holesOnStart = 0;

       stoneOfRotate = 0;
       stoneOfShielding = 0;
       DisasterHitLimit = 0;
       _helper_LookUp = true;
       _helper_Unhatch = false;
       _helper_Immortal = false;
       _helper_Burst = false;
       _helper_Diffuse = false;
       _helper_Cure = false;

        _configModel = _mainController.GetModel("Config") as ConfigModel;
        _userModel = _mainController.GetModel("User") as UserModel;
        _gameModel = _mainController.GetModel("Game") as GameModel;
        
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();

        currentLevel = _configModel.GetLevel(_userModel.CurrentLevel);

        playerCoins = _userModel.Coins;
        playerMoney = _userModel.Cash;

        playerScore = 0;
        playerBubbles = currentLevel.bubblesNum;
        levelStars = currentLevel.stars.ToArray();

        GOOD_DROP = _configModel.gameConfig.GoodDrop;
        GOOD_POP = _configModel.gameConfig.GoodPop;
        GREAT_DROP = _configModel.gameConfig.GreatDrop;
        GREAT_POP = _configModel.gameConfig.GreatPop;

        buyExtraBubbles.SetActive(false);

        // Clean removes both handlers again.
        _eventManager.AddHandler("ExtraBubblesEvent", bubblesUpdate);
        _eventManager.AddHandler("EndLevelEvent", finishLoseLevel);

        // A positive result is passed to the tutorial popup through a PopupData component; 0 or
        // less shows no tutorial.
        int popupID = _configModel.appConfig.chceckTutorialStatus(_userModel.CurrentLevel);
        if (popupID > 0)
        {
            GameObject tutorialPOPup = _popupManager.CreatePopup("Tutorial_popup");
            tutorialPOPup.AddComponent<PopupData>().data = popupID;
            _popupManager.ShowPopup(tutorialPOPup);
        }

        // Item 12 is only read here; UpdateColumsToWin is where one unit is spent.
        _minus3holesOnStart = _gameModel.getItem(12);
        minus3holesOnStart = _minus3holesOnStart.quantity;
    }


    void Update() {

        // Clearing the flag first means one event triggers only one refresh.
        if (updateBubbles)
        {
            updateBubbles = false;
            AddPlayerBubbles(0);
        }
    }

    protected override void Clean()
    {
        _configModel = null;
        _userModel = null;
        _gameModel = null;

        _eventManager.RemoveHandler("EndLevelEvent", finishLoseLevel);
        _popupManager = null;

        _eventManager.RemoveHandler("ExtraBubblesEvent", bubblesUpdate);
        // Set to null only after both RemoveHandler calls, which still need it.
        _eventManager = null;
    }

    /// <summary>
    /// 17 is the default target and also the base of the formula in UpdateColumsToWin.
    /// </summary>
    private int minTopBubblesToDrop = 17;
    /// <summary>
    /// Shots added in Start when item 14 is owned.
    /// </summary>
    private int extraBubblesAmount = 7; 

    public void UpdateColumsToWin(int actualTopCounter) {

        // With columnsToWin 12 and actualTopCounter 15, the target is 12 - (17 - 15) = 10.
        minTopBubblesToDrop = currentLevel.columnsToWin - (17 - actualTopCounter);

        // While the static copy of item 12 is positive, the coroutine removes three top bubbles
        // after a second and the target drops by 3 at once, so 10 becomes 7.
        if (minus3holesOnStart > 0) {
            StartCoroutine(Add3Holes());
            minTopBubblesToDrop = minTopBubblesToDrop - 3;
        }
        // One unit of item 12 is spent per call. The static copy read in Init stays unchanged, so
        // every call recomputes the target from scratch and subtracts 3 again.
        if (_minus3holesOnStart.quantity > 0)
        {
            _minus3holesOnStart.quantity--;
        }




    }
    // Use this for initialization
    void Start()
    {
        // Repeats resets also done in Init; the code below needs _gameModel and _userModel, which
        // Init assigns.
        stoneOfShielding = 0;
        stoneOfFungus = 0;
        stoneOfRotate = 0;
        _baseGameplayMultiplier = 5;
        _actualGameplayMultiplier = 5;

        endGameCollider.SetActive(false);
        // Components are looked up by name string, and a missing one yields null through the as
        // cast.
        _saveUserRemote = gameObject.GetComponent("SaveUserRemote") as SaveUserRemote;

        DisasterHitLimit = 0;
        stoneOfChoice = 0;

       _gui = gameObject.GetComponent("GamePlayGUIControl") as GamePlayGUIControl;

		// Adding 0 changes nothing, but it pushes the score to the GUI and dispatches zero-value
		// CoinsEvent and CashEvent.
		AddPlayerScore(0);
		AddPlayerCoins(0);
		AddPlayerCash(0);

        // These stone quantities are only copied; none of them is spent.
        ItemData _dinoMastery = _gameModel.getItem(29);
        ItemData _dino = _gameModel.getItem(30);
        ItemData _precisionGem = _gameModel.getItem(31);
        ItemData _hatcher = _gameModel.getItem(25);
        ItemData _iceDelay = _gameModel.getItem(26);
        ItemData _disasterHitLimit = _gameModel.getItem(32);

        stoneOfDino = _dino.quantity;
        stoneOfChoice = _precisionGem.quantity;
        stoneOfDinoMastery = _dinoMastery.quantity;
        stoneOfHatcher = _hatcher.quantity;
        stoneOfIceDelay = _iceDelay.quantity;
        DisasterHitLimit = _disasterHitLimit.quantity;

        ItemData _fortecStart = _gameModel.getItem(10);
        ItemData _girlStart = _gameModel.getItem(11);
        ItemData _shield = _gameModel.getItem(28);
        ItemData rotateStone = _gameModel.getItem(24);
        ItemData _fungus = _gameModel.getItem(27);


        stoneOfShielding = _shield.quantity;

        stoneOfRotate = rotateStone.quantity;
        stoneOfFungus = _fungus.quantity;

        ItemData _girlOnStart = _gameModel.getItem(13);
        ItemData _acidOnStart = _gameModel.getItem(14);

        // Start-of-level items 10, 14, 11 and 13 are each copied and then spent by one if owned.
        // Item 10 sets extraPrecision, 14 sets extraBubbles, 11 sets girlOnStart and 13 sets
        // acidOnStart. The copy holds the quantity before spending, so owning 1 still counts as
        // nonzero.
        extraPrecision = _fortecStart.quantity;
        if (_fortecStart.quantity > 0)
        {
            _fortecStart.quantity--;
        }

        extraBubbles = _acidOnStart.quantity;
        if (_acidOnStart.quantity > 0)
        {
            _acidOnStart.quantity--;
        }

        girlOnStart = _girlStart.quantity;

        if (_girlStart.quantity > 0)
        {
            _girlStart.quantity--;
        }

        acidOnStart = _girlOnStart.quantity;

        if (_girlOnStart.quantity > 0)
        {
            _girlOnStart.quantity--;
        }

        // A level with 30 shots and item 14 owned starts with 37.
        if (extraBubbles > 0)
        {
            playerBubbles = playerBubbles + extraBubblesAmount;
        }

        isLevelCompeed = false;
        // AddPlayerBubbles(0) only refreshes the shot count shown on the GUI.
        AddPlayerBubbles(0);
        AddPlayerBubbles(0);

        levelInfo.text = "Lvl " + _userModel.CurrentLevel.ToString();


    }

    /// <summary>
    /// Delays the removal of three top bubbles through LevelControl by one second after
    /// UpdateColumsToWin starts it.
    /// </summary>
    private IEnumerator Add3Holes()
    {
        yield return new WaitForSeconds(1f);
        _LevelControl.DestroyTopBubblesOnStart(3);

    }

    protected virtual void bubblesUpdate( IEvent evt ){
        playerBubbles += (evt as ExtraBubblesEvent).bubblesToAdd;
        updateBubbles = true;
    }


    public IEnumerator UPdateTextField()
    {
        yield return new WaitForSeconds(1f);
        
        AddPlayerBubbles(0);
    }

    public void HelperUnfreezeIceBubbles() {

        _allBubbles = GameObject.FindGameObjectsWithTag("bubble");

        foreach (GameObject aBubble in _allBubbles)
        {
            // Only bubbles with ObstacleIceChild are restarted, and bubbles that also carry
            // ObstacleIce are skipped.
            if (!aBubble.GetComponent<ObstacleIce>() && aBubble.GetComponent<ObstacleIceChild>())
            { 
                aBubble.GetComponent<ObstacleIceChild>().Restart();
            }
        }
    }

    public int GetPlayerScore()
    {
        return playerScore;

    }

    public void AddPlayerScore(int _value)
    {
        // Both totals rise together, while the GUI shows playerScore.
        playerScore += _value;
        playerScoreCurrentLevel += _value;
        _gui.SetScore(playerScore);
    }




    void OnDestroy()
    {
        // Popups are removed before Clean drops the popup manager reference.
        _popupManager.RemoveAll();
        Clean();
    }

    public int GetCurrentPlayerScore()
    {
        return playerScoreCurrentLevel;
    }
    public int GetPlayerCoins()
    {
        return _userModel.Coins;
    }

    public void AddPlayerCoins(int _value)
    {
        // Changes the user model directly and dispatches the delta, even when it is 0.
        _userModel.Coins += _value;
        _eventManager.DispatchEvent(new CoinsEvent(_value));
    }
    public int GetPlayerCash()
    {
        return _userModel.Cash;
    }

    public void AddPlayerCash(int _value)
    {
        _userModel.Cash += _value;
        _eventManager.DispatchEvent(new CashEvent(_value));
    }

    public void CheckTopBubbles()
    {
        // The remaining count picks the warning: 4, 3, 2 and 1 left show popups 7, 6, 5 and 4,
        // whose texts start with the same number. With a target of 10 and 7 dropped, 3 remain and
        // popup 6 is shown.
        if (((minTopBubblesToDrop - currentTopDropedBubbles)) == 4)
        {
            _gameplayPopup.ShowPopup(7);
        }
        else if ((minTopBubblesToDrop - currentTopDropedBubbles) == 3)
        {
            _gameplayPopup.ShowPopup(6);
        }
        else if ((minTopBubblesToDrop - currentTopDropedBubbles) == 2)
        {
            _gameplayPopup.ShowPopup(5);
        }

        else if ((minTopBubblesToDrop - currentTopDropedBubbles) == 1)
        {
            _gameplayPopup.ShowPopup(4);
        }

        // Completion needs exact equality; IncreaseTopBubbles steps by one, so the count meets the
        // target on its way up.
        if (currentTopDropedBubbles == minTopBubblesToDrop )
        {
			// Switching off isActivate and the popups clears any countdown warning. Then the end
			// collider turns on, shooting freezes, FinishLevel starts and the player's ray is
			// turned off by message.
			GamePlayPopUp.isActivate = false;
            _gameplayPopup.DisablePopUps();
            endGameCollider.SetActive(true);
            isLevelCompeed = true;
            buyExtraBubbles.SetActive(false);          
            PlayerControler.freezeShoot = true;       
            StartCoroutine(FinishLevel());
            GameObject.Find("-Player_Prefab").SendMessage("TurnOffRay");     
        }
    }



    public void IncreaseTopBubbles()
    {
        currentTopDropedBubbles++;
        CheckTopBubbles();
    }

    public void DecreaseTopBubbles()
    {
        currentTopDropedBubbles--;
        CheckTopBubbles();
    }

    private IEnumerator DelayTest()
    {

        yield return new WaitForSeconds(1f);

        // Started when the last shot is used. If the drop target is still not met a second later,
        // the buy button is hidden and the no-bubbles popup opens. FinishLevel, Restart and
        // showResult stop it by name.
        if (minTopBubblesToDrop > currentTopDropedBubbles)
        {
                buyExtraBubbles.SetActive(false);
                GameObject noBubblesPopup = _popupManager.CreatePopup("NoBubbles_popup");
                _popupManager.ShowPopup(noBubblesPopup);
        }
    }
    public void DecreasePlayerBubbles()
    {
        playerBubbles--;
        // A call at 0 leaves -1 and skips the whole block, so the checks and GUI update below see
        // only values of 0 or more.
        if (playerBubbles >= 0)
        {
            // Below 5 remaining shots the buy-extra-bubbles button appears, unless the level is
            // already won.
            if (playerBubbles < 5 && !isLevelCompeed)
            {
                buyExtraBubbles.SetActive(true);
            }
            if (playerBubbles <= 0)
            {
                playerBubbles = 0;
                // Started by name so that StopCoroutine("DelayTest") can cancel it.
                StartCoroutine("DelayTest");
            }

            _gui.SetPlayerBubbles(playerBubbles);

        }
    }
    public void AddPlayerBubbles(int _value)
    {
		playerBubbles = playerBubbles + _value;
        _gui.SetPlayerBubbles(playerBubbles);
    }

    public int GetPlayerBubbles()
    {
        return playerBubbles;

    }
    public void SetPlayerBubbles(int _value)
    {
		playerBubbles = _value;
        _gui.SetPlayerBubbles(playerBubbles);
    }

    public void GameOver()
    {
        
        
    }
    /// <summary>
    /// End sequence run once the drop target is reached. It blocks settings and shooting, cancels
    /// the out-of-shots check, records the shots left and tells the grid to drop all bubbles. After
    /// 2.5 seconds it sends EndShooting to the player and swaps the top colliders.
    /// </summary>
    private IEnumerator FinishLevel()
    {
        SettingsCollider.enabled = false;
        StopCoroutine("DelayTest");
        StartCoroutine(_playerControler.DestroyLastbubblesInSlots());
        PlayerControler.freezeShoot = true;
        endShoottingBubbles = playerBubbles;        
        GameObject.Find("-MainComponents").SendMessage("EndDropAllBubbles");
        yield return new WaitForSeconds(2.5f);
        
        GameObject.Find("-Player_Prefab").SendMessage("EndShooting");

        TopCollider.enabled = true;
        TopBubblecCollider.SetActive(false);
    }



    /// <summary>
    /// With levelStars {100, 200, 300}, a score of 50 gives 0 stars, 150 gives 1, 250 gives 2, and
    /// 300 or more gives 3.
    /// </summary>
    private int getStarValue(int currentScore)
    {
        if (currentScore < levelStars[0])
        {
            return 0;
        }
        if (currentScore > levelStars[2])
        {
            return 3;
        }
        if (currentScore >= levelStars[0] && currentScore < levelStars[1])
        {
            return 1;
        }

        if (currentScore >= levelStars[1] && currentScore < levelStars[2])
        {
            return 2;
        }
        if (currentScore >= levelStars[2])
        {
            return 3;
        }

        return 0;
    }
    private bool restartLock = false;
    public void Restart()
    {              
       
        // The lock is never cleared, so the win path runs at most once per instance.
        if (!restartLock) {
          
            restartLock = true;
               
            stars = getStarValue(playerScoreCurrentLevel);
            
            // playerScore and playerScoreCurrentLevel both start at 0 and rise together in
            // AddPlayerScore, so this test matches the zero-star case of getStarValue.
            if (playerScore < levelStars[0])
            {
                endMessage.ShowNoStarsMessage();
            }
            else
            {                
                StopCoroutine("DelayTest");
                _popupManager.ShowPopup(_popupManager.CreatePopup("Win_popup"));


                // The save request marks the level completed with its score and stars. showResult
                // is subscribed before Execute so it receives the response, and the user model is
                // updated locally as well.
                _saveUserRemote.cashSpent = 0;
                _saveUserRemote.coinsSpent = 0;
                _saveUserRemote.level = currentLevel.number;
                _saveUserRemote.isCompleted = true;
                _saveUserRemote.score = playerScoreCurrentLevel;
                _saveUserRemote.stars = stars;
                _saveUserRemote.onComplete += showResult;

                _userModel.UpdateLevelScore(playerScoreCurrentLevel, currentLevel.number);
                _userModel.UpdateLevelStar(stars, currentLevel.number);
                _saveUserRemote.Execute();
            }
        }
    }
    private bool showResultLock = false;
    private void showResult(Hashtable responseData)
    {
        // The lock means repeated completion callbacks open only one result popup.
        if (!showResultLock) {
            showResultLock = true;
            StopCoroutine("DelayTest");
            SettingsCollider.enabled = false;
            GameObject resultPopup = _popupManager.CreatePopup("Result_popup");

            ResultData resultData = new ResultData();
            resultData.stars = stars;
            resultData.result = true;
            // The response must hold goldWon as a boxed int, or the cast throws.
            resultData.goldWon = ((int)responseData["goldWon"]);
            resultData.currentLevelScore = playerScoreCurrentLevel;
            _userModel.inviteToShow = true;

            resultPopup.GetComponent<ResultPopup>().resultData = resultData;
            _popupManager.ShowPopup(resultPopup);
            _popupManager.HideLastPopup();
        }
    }
    private bool finishLoseLevelLock = false;
    /// <summary>
    /// Handler for EndLevelEvent that opens a losing result popup once. It carries the stars field,
    /// which stays 0 unless Restart has computed it.
    /// </summary>
    protected virtual void finishLoseLevel(IEvent evt)
    {        
        if (!finishLoseLevelLock) {
            finishLoseLevelLock = true;
            GameObject resultPopup = _popupManager.CreatePopup("Result_popup");

            ResultData resultData = new ResultData();
            resultData.stars =  stars;
            resultData.result = false;
            resultPopup.GetComponent<ResultPopup>().resultData = resultData;
            _popupManager.ShowPopup(resultPopup);
            _popupManager.HideLastPopup();
        }
    }

    private void ShowPopup()
    { 
        
        
    }
}
