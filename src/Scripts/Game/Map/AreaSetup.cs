/*
 * Controls one locked map area that hides an obstacle until the area is owned. Init finds the
 * area's config from the number in the object's name. If the area is already owned, it hides
 * itself and switches the obstacle's state. UnlockArea marks the area owned, gives the cash and
 * coin prizes, and switches the obstacle in the same way.
 */
using UnityEngine;
using System;

public class AreaSetup : BaseBehaviour {
    public int areaId;
    public GameObject obstacle;
    public AddonsDecorator decorator;

    private ConfigModel _configModel;
    private UserModel _userModel;
    private AreaData _areaData;

    protected override void Init(){

        _configModel = _mainController.GetModel("Config") as ConfigModel;
        _userModel = _mainController.GetModel("User") as UserModel;

        // The number after the first underscore is a 1-based id. For example, "area_3" reads
        // config entry 2.
        areaId = int.Parse(this.gameObject.name.Split(new char[]{'_'})[1]);
        _areaData = _configModel.GetArea(areaId - 1);
        if(_areaData.owned){
            this.gameObject.SetActive(false);
            // Flips the obstacle's current state instead of setting a fixed one, the same way
            // UnlockArea does.
            obstacle.SetActive(!obstacle.activeSelf);
        }
    }
    
    protected override void Clean(){
        _configModel = null;
        _userModel = null;
        _areaData = null;
    }

    public void UnlockArea(){
        _areaData.owned = true;
        this.gameObject.SetActive(false);
        int cashPrize = _areaData.cashPrize;
        int coinPrize = _areaData.coinPrize;
        // The prizes are added straight to the user model. The decorator then gets the same
        // amounts to show on the obstacle.
        _userModel.Cash += cashPrize;
        _userModel.Coins += coinPrize;
        decorator.DecorateWithCash(obstacle,cashPrize);
        decorator.DecorateWithCoins(obstacle,coinPrize);
        obstacle.SetActive(!obstacle.activeSelf);
    }
}
