/*
 * Drives the heads-up display for a player's cash, coins, score and lives, and opens the purchase
 * and settings popups from its buttons. Init looks up the models and managers, subscribes the
 * update handlers to the event manager, seeds every label by calling each handler once with null,
 * and wires the buttons. Update then runs the life timer every frame. lifeUpdate resets the
 * seconds left until a full refill, and updateLives counts that value down and adds a life each
 * time another refill interval has passed. textsUpdate and showSettings are empty hooks for
 * subclasses.
 */
using UnityEngine;
using System;

/// <summary>
/// Name must be the same as in Unity.!!!!
/// </summary>
public class HUDSetup : BaseBehaviour {
    /// <summary>
    /// Fetched in Init from the main controller and the main object, and cleared in Clean. They are
    /// protected so subclasses can use them.
    /// </summary>
    protected UserModel _userModel;
    protected GameModel _gameModel;
    protected ConfigModel _configModel;
    protected PopupManager _popupManager;
    protected EventManager _eventManager;

    public TextMesh coinsText;
    public TextMesh cashText;
    public TextMesh lifeText;
    public TextMesh lifeCounterText;
    public TextMesh scoreText;

    /// <summary>
    /// The lives-still-to-refill count from the previous frame. updateLives compares it with the
    /// current count to tell when a life has come due.
    /// </summary>
    private int _lastLeftlive;
    private double _freeLiveTimeLeft;
    private int _refillTime;
    /// <summary>
    /// Seconds until every life is refilled. lifeUpdate sets it from the game model, and
    /// updateLives lowers it by the frame time.
    /// </summary>
    private float _toFullRefill;
    private GameObject _lifeBtnObject;
    private GameObject _unlimitedLifeObject;
    private TextMesh _nextText;

    #region init/clean
    protected override void Init(){
        _userModel = _mainController.GetModel("User") as UserModel;
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _configModel = _mainController.GetModel("Config") as ConfigModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();

        // Each handler added here is removed in Clean with the same event name and method.
        _eventManager.AddHandler("CoinsUpdateEvent", coinsUpdate);
        _eventManager.AddHandler("CashUpdateEvent", cashUpdate);
        _eventManager.AddHandler("LangUpdateEvent", textsUpdate);
        _eventManager.AddHandler("ScoreUpdateEvent", scoreUpdate);
        _eventManager.AddHandler("LifeUpdateEvent", lifeUpdate);

        // Must be set before lifeUpdate(null) below, which passes it to the game model.
        _refillTime = _configModel.appConfig.LifeRefillTime;

        _lifeBtnObject = this.gameObject.transform.FindChild("lifeBtn").gameObject;
        _unlimitedLifeObject = this.gameObject.transform.FindChild("unlimitedIcon").gameObject;
        _nextText = this.gameObject.transform.FindChild("nextText").GetComponent<TextMesh>();

        var coinsButton = this.gameObject.transform.FindChild("coinsBtn").GetComponent<Button>();
        var cashButton = this.gameObject.transform.FindChild("cashBtn").GetComponent<Button>();
        var settingsButton = this.gameObject.transform.FindChild("settingsBtn").GetComponent<Button>();
        var lifeButton = _lifeBtnObject.GetComponent<Button>();
        
        // A null event seeds each label from the models. The counter handlers treat null as
        // nothing to add.
        cashUpdate(null);
        coinsUpdate(null);
        scoreUpdate(null);
        textsUpdate(null);
        lifeUpdate(null);

        coinsButton.onTapEnd += buyCoins;
        cashButton.onTapEnd += buyCash;
        lifeButton.onTapEnd += buyLife;
        settingsButton.onTapEnd += showSettings;

        // Runs after lifeUpdate(null) so it uses the fresh refill time. Starting from the current
        // count means the first frame grants no life.
        _lastLeftlive = (int)Math.Ceiling(_toFullRefill / _refillTime) - 1;
        updateLives();
    }

    protected override void Clean() {
        _eventManager.RemoveHandler("CoinsUpdateEvent", coinsUpdate);
        _eventManager.RemoveHandler("CashUpdateEvent", cashUpdate);
        _eventManager.RemoveHandler("LangUpdateEvent", textsUpdate);
        _eventManager.RemoveHandler("ScoreUpdateEvent", scoreUpdate);
        _eventManager.RemoveHandler("LifeUpdateEvent", lifeUpdate);
        _userModel = null;
        _gameModel = null;
        _configModel = null;
        _eventManager = null;
        _popupManager = null;
    }
    #endregion

    #region handlers
    private void Update() {
        updateLives();
    }
    protected virtual void textsUpdate(IEvent evt){
    }
    protected virtual void cashUpdate(IEvent evt) {
        // Any non-null event must be a CashEvent. The new total and the amount added both go to
        // the text's CounterUpdate component.
        int cashToAdd = evt != null ? (evt as CashEvent).cashToAdd : 0;
        cashText.GetComponent<CounterUpdate>().counterUpdate(_userModel.Cash, cashToAdd);
    }

    protected virtual void coinsUpdate(IEvent evt) {
        int coinsToAdd = evt != null ? (evt as CoinsEvent).coinsToAdd : 0;
        coinsText.GetComponent<CounterUpdate>().counterUpdate(_userModel.Coins, coinsToAdd);
    }

    protected virtual void scoreUpdate(IEvent evt) {
        scoreText.text = ConversionUtils.addSeparateCharToValue(_userModel.Score, ",");
    }

    protected virtual void lifeUpdate(IEvent evt){
        // Only resets the countdown. The labels change on the next updateLives.
        _toFullRefill = _gameModel.TimeToFullRefill(_refillTime);
    }
    #endregion

    #region utils
    private void updateLives(){
        // While free lives remain, the life button is swapped for the unlimited icon, their time
        // left is shown, and it is counted down by the frame time.
        if(_gameModel.freeLives > 0){
            _lifeBtnObject.SetActive(false);
            _unlimitedLifeObject.SetActive(true);
            lifeText.text = string.Empty;
            _nextText.text = _gameModel.GetText("text_unlimitedLives");
            lifeCounterText.text = ConversionUtils.parseTime(_gameModel.freeLives, false, false);
            _gameModel.freeLives -= Time.deltaTime;
        }else{
            int lives =(int)_gameModel.lives;
            // Number of refill intervals still to come after the current one. For example, with a
            // 1800 s refill and 4000 s to full, ceil(2.22) - 1 = 2, and the next life comes in
            // 4000 - 2*1800 = 400 s.
            int leftLives = (int)Math.Ceiling(_toFullRefill / _refillTime) - 1;
            _lifeBtnObject.SetActive(true);
            _unlimitedLifeObject.SetActive(false);
            lifeText.text = lives.ToString();
            _nextText.text = _gameModel.GetText("text_nextLifeIn");
            if(lives < _gameModel.maxLives){
                // When the full-refill time drops below 3600 s, leftLives falls from 2 to 1. That
                // gives one life to add, and on that frame the countdown text is left unchanged.
                int livesToRefill = (_lastLeftlive - leftLives);
                if(livesToRefill > 0 ){
                    _gameModel.lives += livesToRefill;
                }else{
                    int toNextLife = (int)(_toFullRefill - (leftLives * _refillTime));
                    lifeCounterText.text = ConversionUtils.parseTime(Convert.ToDouble(toNextLife), false, true);
                }
                _toFullRefill -= Time.deltaTime;
                _lastLeftlive = leftLives;
            }else{
                // At or above maxLives the timer stops and a dash replaces the countdown.
                lifeCounterText.text = "-";
            }
        }
    }

    private void buyCash(GameObject button){
        GameObject popup = checkOffers("BuyCash_popup");
        _popupManager.ShowPopup(popup);
    }

    private void buyCoins(GameObject button){
        GameObject popup = checkOffers("BuyCoins_popup");
        _popupManager.ShowPopup(popup);
    }

    private void buyLife(GameObject button){
        GameObject popup = checkOffers("BuyLives_popup");
        _popupManager.ShowPopup(popup);
    }

    private GameObject checkOffers(string offer){
        // The offer popup is used only when no product is waiting to be consumed, billing is
        // supported and the product list is not empty. Otherwise the player sees the info popup.
        if(!_configModel.isProductToConsume && _configModel.isBillingSupported && _configModel.mobileProducts.Count != 0){
            return _popupManager.CreatePopup(offer);
        }else{
            return infoPopup();
        }
    }

    /// <summary>
    /// Builds an Info_popup with a fixed message saying the purchase cannot be made now.
    /// </summary>
    private GameObject infoPopup(){
        GameObject popup = _popupManager.CreatePopup("Info_popup");
        InfoPopup infoPopup = popup.GetComponent<InfoPopup>();
        infoPopup.descriptionText.text = "Cannot make purchase right now. Try later";
        return popup;
    }

    protected virtual void showSettings(GameObject button){
    }
    #endregion
}
