/*
 * Sets up and runs the in-game helper buttons. Start reads which helpers the player owns, fills
 * buttonsArray slots in order, and wires each slot's tap event, purchase name, label and tooltip
 * to a handler. Each handler asks the button's SimplePurchasableManager to check the user's money,
 * then changes scene bubbles found by tag and clone name, or starts the look-up scroll.
 * Enable/Disable pairs swap an icon's material and collider, and short coroutines call them after
 * start-up and after each use. Update drives the scroll, whose flags and the Undo button the
 * handlers share.
 */
using UnityEngine;
using System.Collections;

public class HellpersController : BaseBehaviour {

    /// <summary>
    /// Set only when the look-up button is wired in Start; until then Update returns at once.
    /// </summary>
    bool lookupInit;
    bool undoInit;
    public PlayerControler _plerControler;
    public Undo _undo;
    UserModel _userModel;
    PopupManager _popupManager;
    EventManager _eventManager;
    GameModel _gameModel;
    GamePlayUserData _gamePlayUserData;
    Material _stone;
    GameObject[] _allBubbles;
    GameObject[] _allDifuseBubbles;
    GameObject[] _allCureBubbles;
    GameObject _Layout;
    GameObject _DownColliders;
    /// <summary>
    /// scrollDown and scrolUp are the two phases of the look-up scroll; the local freezeShoot marks
    /// that the layout has reached zero and is separate from the static
    /// PlayerControler.freezeShoot.
    /// </summary>
    bool scrollDown;
    bool scrolUp, freezeShoot;

    /// <summary>
    /// Layout height recorded when look-up is bought; the upward phase stops there.
    /// </summary>
    float baseLayoutPosition;
    LevelControl _levelControl;

    public GameObject[] buttonsArray;

    LevelGridLoader _levelGrid;

    /// <summary>
    /// One flag per helper in fixed order: undo, look-up, unhatch, diffuse, immortal, burst, cure.
    /// Start overwrites all seven from GamePlayUserData, so these initial values only hold before
    /// Start.
    /// </summary>
    private bool[] helpersArray = { true, false, false, false, false, false, true };
    /// <summary>
    /// Turned off for the whole look-up scroll and back on when the layout returns; Wait judges the
    /// set by element 0 alone.
    /// </summary>
    public Collider[] CollidersToDisable;

    int price = 1;

    #region -------------------
    public GameObject ImmprtalIco;
    public bool ImmortalEnabled;

    public GameObject BurstIco;
    public bool BurstEnabled;

    public GameObject HatherIco;
    public bool HatherEnabled;

    public GameObject DiffuseIco;
    public bool DiffuseEnabled;

    public Material DisabledMaterial;
    public Material EnabledMAterial;
    #endregion

    public GameObject CureIco;
    public bool isCureEnabled;

    public GameObject LookIco;
    public bool LookEnabled;

    // HELPERS
    #region -------------------
    public void EnableDiffuse()
    {
        // Diffuse is offered only when the level's bomb count in LevelGridLoader is above zero;
        // otherwise the icon is left as it is.
        if (DiffuseIco && LevelGridLoader.STATISTIC_BOMBS > 0)
        {
            DiffuseIco.renderer.material = EnabledMAterial;
            DiffuseIco.collider.enabled = true;
            DiffuseEnabled = true;
        }
    }

    public void DisableDiffuse()
    {
        if (DiffuseIco)
        {
            DiffuseIco.renderer.material = DisabledMaterial;
            DiffuseIco.collider.enabled = false;
            DiffuseEnabled = false;
        }
    }

    public void EnableBurst()
    {
        // Gated the same way on LevelGridLoader.STATISTIC_CTYSTAL being above zero.
        if (BurstIco && LevelGridLoader.STATISTIC_CTYSTAL > 0)
        {
            BurstIco.renderer.material = EnabledMAterial;
            BurstIco.collider.enabled = true;
            BurstEnabled = true;
        }
    }

    public void DisableBurst()
    {
        // This method has no null check on BurstIco, so its callers DelayD and DisabkeBurstDelay
        // test BurstIco first.
        BurstEnabled = false;

        BurstIco.collider.enabled = false;
        BurstIco.renderer.sharedMaterial = DisabledMaterial;
    }

    public void EnableImmortal()
    {
        // No null or level-count check here; DelayD calls it only when ImmprtalIco is set.
        ImmprtalIco.collider.enabled = true;
        ImmortalEnabled = true;
        ImmprtalIco.renderer.sharedMaterial = EnabledMAterial;
    }

    public void DisableImmortal()
    {
        ImmortalEnabled = false;

        ImmprtalIco.collider.enabled = false;
        ImmprtalIco.renderer.sharedMaterial = DisabledMaterial;
    }

    public void EnableHatcher()
    {
        // Gated on LevelGridLoader.STATISTIC_HATHER being above zero.
        if (HatherIco && LevelGridLoader.STATISTIC_HATHER > 0)
        {
            HatherEnabled = true;
            HatherIco.collider.enabled = true;
            HatherIco.renderer.sharedMaterial = EnabledMAterial;
        }
    }

    public void DisableHAther()
    {
        if (HatherIco)
        {
            HatherEnabled = false;
            HatherIco.collider.enabled = false;
            HatherIco.renderer.sharedMaterial = DisabledMaterial;
        }
    }

    public void EnableCure()
    {
        // Gated on LevelGridLoader.STATISTIC_INFECT being above zero.
        if (CureIco && LevelGridLoader.STATISTIC_INFECT > 0)
        {
            CureIco.renderer.material = EnabledMAterial;
            CureIco.collider.enabled = true;
            isCureEnabled = true;
        }
    }

    public void DisableCure()
    {
        // Only the collider and material change here; isCureEnabled is cleared by CureDelay.
        if (CureIco )
        {
            CureIco.collider.enabled = false;
            CureIco.renderer.sharedMaterial = DisabledMaterial;
        }
    }


    public void EnableLook()
    {
        // Look-up has no level check; Update calls this once the layout has scrolled back.
        if (LookIco)
        {
            LookIco.renderer.material = EnabledMAterial;
            LookIco.collider.enabled = true;
            LookEnabled = true;
        }
    }

    public void DisableLook()
    {
        if (LookIco)
        {
            // Only the collider and material change; lookUpHandler is gated by the scroll flags,
            // not by LookEnabled.
            LookIco.collider.enabled = false;
            LookIco.renderer.sharedMaterial = DisabledMaterial;
        }
    }
    #endregion



   

    protected override void Init()
    {
        // Start reads labels and tooltips from _gameModel, so it must be set by then.
        _userModel = _mainController.GetModel("User") as UserModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _gameModel = _mainController.GetModel("Game") as GameModel;
    }


    public string GetTextFromGameModel(string _name)
    {
        // _gameModel is null before Init sets it and again after Clean.
        return _gameModel.GetText(_name);
    }


    // Use this for initialization
	void Start () {
        // GameObject.Find returns null when no object has that name, and the GetComponent chains
        // below would then throw.
        _Layout = GameObject.Find("-BulletsLayout");
        _levelControl = GameObject.Find("-MainComponents").GetComponent<LevelControl>();
        _gamePlayUserData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
        _stone = Resources.Load("Graphics/Low/GamePlay/Bubbles/Materials/-stone") as Material;
        _levelGrid = GameObject.Find("-MainComponents").GetComponent<LevelGridLoader>();

        helpersArray[0] = GamePlayUserData._helper_Undo;
        helpersArray[1] = GamePlayUserData._helper_LookUp;
        helpersArray[2] = GamePlayUserData._helper_Unhatch;
        helpersArray[3] = GamePlayUserData._helper_Diffuse;
        helpersArray[4] = GamePlayUserData._helper_Immortal;
        helpersArray[5] = GamePlayUserData._helper_Burst;
        helpersArray[6] = GamePlayUserData._helper_Cure;

        // counter is the next free slot: owned helpers fill buttonsArray from the front in
        // helpersArray order. For example, flags true,false,true,... put undo in slot 0 and
        // unhatch in slot 1, and the look-up handler is never attached.
        int counter = 0;
        int count = helpersArray.Length;

        for (int i = 0; i < count; ++i)
        {
            if (helpersArray[i])
            {
                // buttonsArray needs at least as many entries as there are true flags, or this
                // index goes out of range.
                buttonsArray[counter].SetActive(true);
                switch (i)
                {
                    case 0:
                        // Undo keeps the icon in a static field, while this _undo instance gets
                        // the collider so other methods here can switch it on and off.
                        Undo._undoButtonIcon = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += undoHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "undo";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_undo");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_undo");
                        _undo.UndoButton = buttonsArray[counter].collider;
                        

                        break;

                    case 1:
                        // Lets Update start processing the scroll state.
                        lookupInit = true;
                        LookIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += lookUpHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "lookUp";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_lookUp");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_lookUp");
                        break;

                    // Cases are listed out of order; only the value of i picks the helper.
                    case 5:
                        BurstIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += burstHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "burst";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_burst");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_burst");
                        break;

                    case 4:
                        ImmprtalIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += immortalHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "immortal";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_immortal");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_immortal");
                        break;

                    case 2:
                        HatherIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += unhatchHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "unhatch";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_unhatch");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_unhatch");
                        break;

                    case 3:
                        DiffuseIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += diffuseHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "diffuse";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_diffuse");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_diffuse");
                        break;

                    case 6:
                        CureIco = buttonsArray[counter];
                        buttonsArray[counter].GetComponent<Button>().onTapEnd += cureHandler;
                        buttonsArray[counter].GetComponent<SimplePurchasableManager>().objectName = "cure";
                        buttonsArray[counter].GetComponentInChildren<TextMesh>().text = _gameModel.GetText("helper_cure");
                        buttonsArray[counter].GetComponent<HUDTooltip>().description = _gameModel.GetText("info_cure");
                        break;
                    
                } ++counter;
            }
        }
      

        // DelayD sets the starting icon states half a second after set-up.
        StartCoroutine(DelayD());
	}

    IEnumerator DisabkeBurstDelay()
    {
        // Greys out the burst icon 0.3 s after use and turns the Undo button back on 0.7 s later,
        // so undo stays off for a full second after a burst.
        yield return new WaitForSeconds(0.3f);
        if (BurstIco)
        {
            DisableBurst();
        }
        yield return new WaitForSeconds(0.7f);
        _undo.UndoButton.enabled = true;
    }

    IEnumerator DelayD()
    {
        // After 0.5 s: burst starts disabled, immortal enabled, unhatch and diffuse enabled only
        // if the level has those obstacles, and cure disabled. Another 0.5 s later the Undo button
        // is disabled.
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Enabled");
        if (BurstIco)
        {
            DisableBurst();
        }

        if (ImmprtalIco)
        {
            EnableImmortal();
        }

        if (HatherIco)
        {
            EnableHatcher();
        }

        EnableDiffuse();
        DisableCure();

        yield return new WaitForSeconds(0.5f);

        _undo.DisableUndoButton();
        
    }
	// Update is called once per frame
	void Update () {
        // Only lookUpHandler sets scrollDown, and it is wired only when lookupInit is set, so
        // nothing below can start without it.
        if (!lookupInit)
            return;

        if (scrollDown && !scrolUp)
        {
            // Each frame of the scroll, the player's actual, next and first balls have their
            // colliders switched off so they cannot be hit or used while the layout moves.
            if (_plerControler.actualBall)
            {
                _plerControler.actualBall.collider.enabled = false;
            }
            if (_plerControler.nextBall)
            {
                _plerControler.nextBall.collider.enabled = false;
            }

            if (_plerControler.firstBall)
            {
                _plerControler.firstBall.collider.enabled = false;
            }

            // Moves the layout down 0.2 units per frame; once below 0.2, e.g. at 0.15, it snaps to
            // exactly 0 and WaitForScrollDown switches to the upward phase a second later. Setting
            // the local freezeShoot keeps the else branch from unfreezing shooting while the
            // layout waits at zero.
            if (_Layout.transform.position.y > 0f)
            {
                PlayerControler.freezeShoot = true;
                _Layout.transform.position -= new Vector3(0f, 0.2f, 0f);
                if (_Layout.transform.position.y < 0.2f)
                {
                    _Layout.transform.position = new Vector3(_Layout.transform.position.x, 0f, _Layout.transform.position.z);
                    StartCoroutine(WaitForScrollDown());
                    freezeShoot = true;
                }
            }
            else if (!freezeShoot)
            {
                // Reached only while the layout is at or below zero before the local freezeShoot
                // has been set, i.e. when it was already there at purchase; scrollDown stays set.
                PlayerControler.freezeShoot = false;
            }
        }
        else if (scrolUp && !scrollDown)
        {
            if (_plerControler.actualBall)
            {
                _plerControler.actualBall.collider.enabled = false;
            }
            if (_plerControler.nextBall)
            {
                _plerControler.nextBall.collider.enabled = false;
            }

            if (_plerControler.firstBall)
            {
                _plerControler.firstBall.collider.enabled = false;
            }
            // Climbs 0.2 units per frame towards baseLayoutPosition and snaps to it once above
            // base minus 0.2; with a base of 3.0, the snap happens as soon as y passes 2.8.
            if (_Layout.transform.position.y < baseLayoutPosition)
            {
                _Layout.transform.position += new Vector3(0f, 0.2f, 0f);
                PlayerControler.freezeShoot = true;
                if (_Layout.transform.position.y > baseLayoutPosition - 0.2f)
                {
                    // Completes the cycle: both flags are cleared so look-up can be bought again,
                    // and the lower colliders, shooting, the look icon, the Undo button and the
                    // listed colliders come back. The physics sleep thresholds return to 0.15 and
                    // 0.14 from the 1 set at purchase.
                    _Layout.transform.position = new Vector3(_Layout.transform.position.x, baseLayoutPosition, _Layout.transform.position.z);
                    scrollDown = false;
                    scrolUp = false;
                    _levelControl.EnableDownColliders();
                    PlayerControler.freezeShoot = false;
                    EnableLook();
                    _undo.UndoButton.enabled = true;

                    foreach (Collider col in CollidersToDisable)
                    {
                        col.enabled = true;
                    }
                    Physics.sleepVelocity = 0.15f;
                    Physics.sleepAngularVelocity = 0.14f;
                }
            }
        }
	}


    IEnumerator WaitForScrollDown()
    {
        // Holds the layout at zero for one second, then flips to the upward phase.
        yield return new WaitForSeconds(1f);
        scrollDown = false;
        scrolUp = true;
    }

    void lookUpHandler(GameObject button)
    {
        // Ignored while a scroll runs, so a second purchase cannot overwrite baseLayoutPosition
        // mid-scroll.
        if (scrollDown || scrolUp)
            return;
        // Besides the scroll flags, checkUserMoney on the button's SimplePurchasableManager is the
        // only gate.
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney())
        {
            freezeShoot = false;
            PlayerControler.freezeShoot = true;
            _levelControl.DisableDownColliders();
            foreach (Collider col in CollidersToDisable)
            {
                col.enabled = false;
            }
            _undo.UndoButton.enabled = false;
            // The raised sleep thresholds last for the whole scroll; Update lowers them again when
            // the layout is back.
            Physics.sleepVelocity = 1f;
            Physics.sleepAngularVelocity = 1f;
            scrollDown = true;
            // Stored before the scroll starts so the upward phase knows where to stop.
            baseLayoutPosition = _Layout.transform.position.y;
            StartCoroutine(DelayLook());
        }
    }

    IEnumerator DelayLook()
    {
        // Greys out the look icon 0.3 s after purchase; Update calls EnableLook when the scroll
        // ends.
        yield return new WaitForSeconds(0.3f);
        DisableLook();

    }

    /// <summary>
    /// Turns the listed colliders off for one second, then back on unless scrollDown is set at that
    /// moment, so the look-up scroll keeps them off.
    /// </summary>
    public IEnumerator DisableColliders()
    {
        foreach (Collider col in CollidersToDisable)
        {
            col.enabled = false;
        }
        yield return new WaitForSeconds(1f);
        if (!scrollDown)
        {
            foreach (Collider col in CollidersToDisable)
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// After five seconds, turns the listed colliders back on if element 0 is still off and no
    /// downward scroll is running.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5f);

        if (!scrollDown && !CollidersToDisable[0].enabled)
        {
            foreach (Collider col in CollidersToDisable)
            {
                col.enabled = true;
            }
        }
    }

    


    #region -----------

    void burstHandler(GameObject button)
    {
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney() && BurstEnabled)
        {
            // Undo is switched off and BurstEnabled cleared at once, so a second tap is refused
            // before DisabkeBurstDelay greys the icon; the effect itself comes from
            // GamePlayUserData.HelperUnfreezeIceBubbles.
            _undo.UndoButton.enabled = false;
            BurstEnabled = false;
            StartCoroutine(DisabkeBurstDelay());
            _gamePlayUserData.HelperUnfreezeIceBubbles();
            
        }
    }

    void immortalHandler(GameObject button)
    {
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney() && ImmortalEnabled)
        {
            // Each bubble named DisasterBubble(Clone) is renamed, given the stone material loaded
            // in Start, and has its DropTest type set to 7; after the rename it no longer matches
            // on a later use.
            _allBubbles = GameObject.FindGameObjectsWithTag("bubble");
            foreach (GameObject obj in _allBubbles)
            {
                if (obj.name == "DisasterBubble(Clone)")
                {
                    obj.name = "StoneBubble(Clone)";
                    obj.renderer.material = _stone;
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 7;
                }
            }
            StartCoroutine(DisImmort());
        }
    }

    IEnumerator DisImmort()
    {
        yield return new WaitForSeconds(0.5f);
        DisableImmortal();
    }

    IEnumerator DisHatcher()
    {
        yield return new WaitForSeconds(0.5f);
        DisableHAther();
    }

    void unhatchHandler(GameObject button)
    {
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney() && HatherEnabled)
        {
            // Each of the six SpawnBubble variants becomes the plain bubble named with the same
            // colour word. It is renamed, loses its ObstacleSpawn component and "moutch" child,
            // and gets a DropTest type, e.g. SpawnBubbleRed(Clone) becomes RedBubble(Clone) with
            // type 1. Transform.Find returns null for a missing child, and .gameObject would then
            // throw.
            _allBubbles = GameObject.FindGameObjectsWithTag("bubble");
            foreach (GameObject obj in _allBubbles)
            {
                if (obj.name == "SpawnBubbleOrange(Clone)")
                {
                    obj.name = "OrangeBubble(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 5;
                }
                else if (obj.name == "SpawnBubbleRed(Clone)")
                {
                    obj.name = "RedBubble(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 1;
                }
                else if (obj.name == "SpawnBubbleGreen(Clone)")
                {
                    obj.name = "GreenBubble(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 3;
                }
                else if (obj.name == "SpawnBubbleBlue(Clone)")
                {
                    obj.name = "BlueBubble(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 4;
                }
                else if (obj.name == "SpawnBubbleYelow(Clone)")
                {
                    obj.name = "YelowBubble(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 0;
                }
                else if (obj.name == "SpawnBubbleLight(Clone)")
                {
                    obj.name = "lightblue(Clone)";
                    Destroy(obj.GetComponent<ObstacleSpawn>());
                    Destroy(obj.transform.Find("moutch").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 2;
                }
            }
            // Cleared at once so a second tap cannot run the conversion again before DisHatcher
            // greys the icon.
            HatherEnabled = false;
            StartCoroutine(DisHatcher());
        }
    }

    void diffuseHandler(GameObject button)
    {
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney() && DiffuseEnabled)
        {
            // Bomb bubbles lose their ObstacleBomb component and "New Text" child, and their
            // DropTest type becomes 31; unlike the other helpers, the name is left unchanged.
            _allDifuseBubbles = GameObject.FindGameObjectsWithTag("bubble");
            foreach (GameObject obj in _allDifuseBubbles)
            {
                if (obj.name == "BombBubble(Clone)")
                {
                    Destroy(obj.GetComponent<ObstacleBomb>());
                    Destroy(obj.transform.Find("New Text").gameObject);
                    obj.GetComponent<DropTest>().BUBLE_TYPE = 31;
                }
            }

            // DiffuseEnabled stays set until DiffDelay calls DisableDiffuse half a second later.
            StartCoroutine(DiffDelay());
        }
    }

    IEnumerator DiffDelay()
    {
        yield return new WaitForSeconds(0.5f);
        DisableDiffuse();
    }

    void cureHandler(GameObject button)
    {
        if (button.GetComponent<SimplePurchasableManager>().checkUserMoney() && isCureEnabled)
        {
            //cure ObstaclesInfect-list
            for (int i = 0; i < _levelGrid.ObstacleInfectCounter; i++)
            {
                // Each recorded infect source has its list of infected children reset to hold only
                // its own ObstacleInfectChild; entries that test as null, such as destroyed
                // objects, are skipped.
                if (_levelGrid.ObstaclesInfect[i])
                {
                    _levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfect>().listOfChilds.Clear();
                    _levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfect>().listOfChilds.Add(_levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfectChild>());
                }
            }


            _allCureBubbles = GameObject.FindGameObjectsWithTag("bubble");
            foreach (GameObject obj in _allCureBubbles)
            {
                // Of the bubbles with an infect name, only those without an ObstacleInfect
                // component are cured, so the sources handled above keep their obstacle. Each gets
                // ObstacleInfectChild.lastMaterial back before that component is destroyed.
                if (obj.name == "Inf" || obj.name == "InffectBubbleFull(Clone)" || obj.name == "InffectBubble(Clone)")
                {
                    if (!obj.GetComponent<ObstacleInfect>())
                    {
                        obj.name = "someBubble";
                        obj.renderer.sharedMaterial = obj.GetComponent<ObstacleInfectChild>().lastMaterial;
                        Destroy(obj.GetComponent<ObstacleInfectChild>());
                        if (obj.GetComponent<ObstacleInfect>())
                        {
                            Destroy(obj.GetComponent<ObstacleInfect>());
                        }
                        // The first FindChild only tests that the child exists, since .gameObject
                        // on a missing child would throw.
                        if (obj.transform.FindChild("InffectBubbleBegin(Clone)"))
                        {
                            Destroy(obj.transform.FindChild("InffectBubbleBegin(Clone)").gameObject);
                        }

                        DropTest drop = obj.GetComponent<DropTest>();
                        int type = drop.BUBLE_TYPE;
                        // Type codes 33 to 39 are mapped back, e.g. 35 becomes 2; 39 maps to 1,
                        // the same as 34, and any other value is kept.
                        switch (type)
                        {
                            case 33: drop.BUBLE_TYPE = 0;
                                break;

                            case 34: drop.BUBLE_TYPE = 1;
                                break;

                            case 35: drop.BUBLE_TYPE = 2;
                                break;

                            case 36: drop.BUBLE_TYPE = 3;
                                break;

                            case 37: drop.BUBLE_TYPE = 4;
                                break;

                            case 38: drop.BUBLE_TYPE = 5;
                                break;

                            case 39: drop.BUBLE_TYPE = 1;
                                break;
                        }
                    }

                }
            }

            StartCoroutine(CureDelay());
        }
    }

    IEnumerator CureDelay()
    {
        // Cleared before the wait, so the cure cannot run twice even though the icon greys out
        // only 0.5 s later.
        isCureEnabled = false;
        yield return new WaitForSeconds(0.5f);
        DisableCure();

    }

    void undoHandler(GameObject button)
    {
        // && short-circuits, so checkUserMoney is not called when LevelControl.canUndo is false;
        // the restore runs as a coroutine on this behaviour.
        if (LevelControl.canUndo && button.GetComponent<SimplePurchasableManager>().checkUserMoney())
        {
            StartCoroutine(_undo.WaitForRestore());
        }
    }

    #endregion
    protected override void Clean()
    {
       
        // Drops the model, manager, grid and bubble-array references; the icon fields, _undo and
        // _levelControl are kept.
        _allBubbles = null;
        _popupManager = null;
        _gameModel = null;
        _userModel = null;
        _levelGrid = null;
        _eventManager = null;
        _gamePlayUserData = null;
    }
}
