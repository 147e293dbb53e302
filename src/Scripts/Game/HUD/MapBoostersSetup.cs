/*
 * Sets up the booster buttons on the map according to the player's progress. It then keeps them in
 * step with unlock and purchase events. Start marks each booster as locked or unlocked from its
 * item level. On unlocked boosters it wires either buy handlers or status handlers, depending on
 * whether any quantity is owned. The two event handlers move a booster from locked to buy, or from
 * buy to status, by swapping the same handler sets. Each tap-end handler opens a BuyBooster_popup
 * that gets the booster name and whether it is already bought.
 */
using UnityEngine;
using System;
using System.Collections;

public class MapBoostersSetup :BaseBehaviour {
    public GameObject[] boosters;
    private GameModel _gameModel;
    private UserModel _userModel;
    private EventManager _eventManager;
    private PopupManager _popupManager;

    #region init/clean
    protected override void Init(){
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _userModel = _mainController.GetModel("User") as UserModel;
        _eventManager = _mainObject.GetComponent<EventManager>();
        _popupManager = _mainObject.GetComponent<PopupManager>();

        // Both handlers are removed in Clean with the same event names.
        _eventManager.AddHandler("PernamenetBoosterBoughtEvent", boosterBought);
        _eventManager.AddHandler("PernamenetBoosterUnlockEvent", boosterUnlocked);

    }

    protected override void Clean(){
        _eventManager.RemoveHandler("PernamenetBoosterBoughtEvent", boosterBought);
        _eventManager.RemoveHandler("PernamenetBoosterUnlockEvent", boosterUnlocked);
        _eventManager = null;
        _popupManager = null;
        _gameModel = null;
        _userModel = null;
    }

    /// <summary>
    /// Uses the models that Init fetched.
    /// </summary>
    private void Start() {
        int count = boosters.Length;
        for (int i = 0; i < count; i++){
            var booster = boosters[i];
            var setup = booster.GetComponent<HUDBooster>();
            var tooltip = booster.GetComponent<HUDTooltip>();
            var button = booster.GetComponent<Button>();
            // The item name is the text after the first underscore, as in "booster_freeze", which
            // gives "freeze". A name without an underscore throws here.
            string name = booster.name.Split(new char[]{'_'})[1];// "booster_freeze"
            ItemData item = _gameModel.getItem(name);
            // Locked boosters keep this unlock text, filled with the required level. Unlocked ones
            // replace it below.
            tooltip.description = ConversionUtils.addValueToString(_gameModel.GetText("text_unlock"),new string[]{item.level.ToString()});
            // A booster is locked while the player's highest level is below the item's level.
            if (_userModel.MaxLevel < item.level) {
                tooltip.isDisable = false;
                setup.Lock = true;
                
            }else {
                tooltip.isDisable = false;
                        tooltip.description = _gameModel.GetText("powerup_" + item.name);
                setup.Lock = false;
                // A quantity of zero gets the buy handlers. Any other quantity gets the status
                // handlers. onTapEnd carries two handlers, one restoring the colour and one
                // opening the popup.
                if (item.quantity == 0) {
                    setup.Bought = false;
                    button.onTapBegin += startBuy;
                    button.onTapEnd += endBuy;
                    button.onTapEnd += buyPopup;
                    button.onTapCancel += endBuy;
                }else {
                    setup.Bought = true;
                    button.onTapBegin += startStatus;
                    button.onTapEnd += endStatus;
                    button.onTapEnd += statusPopup;
                    button.onTapCancel += endStatus;
                }
                
            }
        }
    }
    #endregion

    #region handlers
    private void boosterUnlocked(IEvent evt){
        string boosterName = (evt as UnlockBoosterEvent).boosterName;
        // Only acts when a matching child exists, and only on a booster that is still locked. That
        // makes a repeated unlock event do nothing.
        if(gameObject.transform.FindChild("booster_" + boosterName) != null){
            var boosterObject = gameObject.transform.FindChild("booster_" + boosterName).gameObject;
            var setup = boosterObject.GetComponent<HUDBooster>();
            var tooltip = boosterObject.GetComponent<HUDTooltip>();
            var button = boosterObject.GetComponent<Button>();
            if(setup.Lock){
                tooltip.isDisable = false;
                tooltip.description = _gameModel.GetText("powerup_" + boosterName);
                setup.Lock = false;
                setup.Bought = false;
                button.onTapBegin += startBuy;
                button.onTapEnd += endBuy;
                button.onTapEnd += buyPopup;
                button.onTapCancel += endBuy;
                // Opens the buy popup at once for the newly unlocked booster.
                showBoosterPopup(boosterName,false);
            }
        }
    }

    private void boosterBought(IEvent evt){
        string boosterName = (evt as PernamentBoosterEvent).boosterName;
        // Expects a child named "booster_" plus the event's booster name.
        var boosterObject = gameObject.transform.FindChild("booster_" + boosterName).gameObject;
        var setup = boosterObject.GetComponent<HUDBooster>();
        var button = boosterObject.GetComponent<Button>();
        // The Bought check makes a repeated event harmless. The buy handlers are removed before
        // the status handlers are added, so no tap triggers both.
        if (!setup.Bought) {
            setup.Bought = true;
            button.onTapBegin -= startBuy;
            button.onTapEnd -= endBuy;
            button.onTapEnd -= buyPopup;
            button.onTapCancel -= endBuy;
            button.onTapBegin += startStatus;
            button.onTapEnd += endStatus;
            button.onTapEnd += statusPopup;
            button.onTapCancel += endStatus;
        }
        
    }
    #endregion

    #region utils
    private void buyPopup(GameObject button) {
        string buttonName = button.name.Split(new char[]{'_'})[1];
        showBoosterPopup(buttonName, false);
    }
    
    private void statusPopup(GameObject button) {
        string buttonName = button.name.Split(new char[]{'_'})[1];
        showBoosterPopup(buttonName, true);
    }
    private void showBoosterPopup(string type, bool alreadyBought){
        var popup = _popupManager.CreatePopup("BuyBooster_popup");
        // The popup reads its settings from this table: "booster" holds the name and "bought"
        // picks the status view or the buy view.
        PopupData data = popup.AddComponent<PopupData>();
        Hashtable dataTable = new Hashtable();
        dataTable.Add("booster",type);
        dataTable.Add("bought",alreadyBought);
        data.data = dataTable;
        _popupManager.ShowPopup(popup);
    }

    private void startBuy(GameObject button){
        // Buy buttons tint their child named "button" lighter grey while pressed and darker grey
        // at rest. Status buttons below tint their own renderer instead.
        button.transform.FindChild("button").renderer.material.SetColor("_Color",new Color(0.7f, 0.7f, 0.7f, 1));
    }

    private void endBuy(GameObject button){
        button.transform.FindChild("button").renderer.material.SetColor("_Color",new Color(0.5f, 0.5f, 0.5f, 1));
    }

    private void startStatus(GameObject button){
        button.renderer.material.SetColor("_Color",new Color(0.7f, 0.7f, 0.7f, 1));
    }

    private void endStatus(GameObject button){
        button.renderer.material.SetColor("_Color",new Color(0.5f, 0.5f, 0.5f, 1));
    }
    #endregion
}
