using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Builds the map state when the scene loads: drawn paths, the next level or its area lock, chest
/// rewards, camera position and Facebook photos.
/// </summary>
public class MapSetup : BaseBehaviour 
{
    /// <summary>
    /// Ссылка на компонент который разворачивает маршуты уровня
    /// </summary>
    public MapLevelsPath path;
    public AddonsDecorator decorator;
    /// <summary>
    /// Id Области, которую надо будет разблокировать следующим
    /// </summary>
    private int areaToUnlock;
    /// <summary>
    /// Префаб окна для разблокировки сектора
    /// </summary>
    public GameObject unlockAreaPopup;
    public TextMesh _tutorial;
    public GameObject _tutorialObject;

    private UserModel _userModel;
    private GameModel _gameModel;
    private ConfigModel _configModel;
    private EventManager _eventManager;
    private PopupManager _popupManager;
    private PersistentData _deviceData;

    #region Overrided methods

    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _configModel = _mainController.GetModel("Config") as ConfigModel;
        _eventManager = _mainObject.GetComponent<EventManager>();
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _deviceData = _mainObject.GetComponent<PersistentData>();
        // Paired with RemoveHandler in Clean.
        _eventManager.AddHandler("ChestUnlockEvent", unlockChests);
        checkTreasures();
    }

    protected override void Clean()
    {
        _eventManager.RemoveHandler("ChestUnlockEvent", unlockChests);
        _userModel = null;
        _gameModel = null;
        _configModel = null;
        _eventManager = null;
        _popupManager = null;
        _deviceData = null;
    }
    #endregion

    #region Mono
    private void Start()
    {
        // кэшируем максимально открытый уровень в пользовательской модели
        LevelData currentLevelData = _configModel.GetLevel(_userModel.MaxLevel);
        LevelData nextLevelData = null;
        AreaData levelAreaData = null;
        FriendData friend = null;
        // Ищем открытый уровень на карте, чтобы отцентрировать её на нём
        GameObject currentLevel = gameObject.transform.FindChild("Level " + _userModel.CurrentLevel).gameObject;
        object facebookId = _deviceData.GetProperty("facebook_id");
        int numFriends = _userModel.Friends == null ? 0 : _userModel.Friends.Count;
        // Разворачиваем пройденные маршруты
        path.ShowPath(1, _userModel.MaxLevel);
        // Если не последний уровень и текущий уровень пройден
        if(_userModel.MaxLevel < _configModel.LevelsNumber && _userModel.GetLevelStars(_userModel.MaxLevel) > 0)
        {
            // Получаем данные следующего уровня
            nextLevelData = _configModel.GetLevel(_userModel.MaxLevel + 1);
            // Высчитываем данные текущего сектора на карте
            levelAreaData = _configModel.GetArea(nextLevelData.area - 1);
            // Если сектор не захвачен и высчитанный id сектора следующего уровня больше максимально открытого
            if(!levelAreaData.owned && (nextLevelData.area - currentLevelData.area > 0))
            {
                // Area ids are 1-based, while GetArea takes a 0-based index. A next level in a
                // later area that isn't owned goes behind a padlock; otherwise it opens now.
                addAreaUnlocker(nextLevelData.area);
            }
            else
            {
                unlockLevel();
            }
            // Looked up again because unlockLevel may have moved CurrentLevel.
            currentLevel = gameObject.transform.FindChild("Level " + _userModel.CurrentLevel).gameObject;
        }
        else if(_userModel.MaxLevel <= 3 && _userModel.GetLevelStars(_userModel.MaxLevel) == 0)
        {
            // The guide arrow shows on the first three levels until they earn a star.
            showArrow();
        }
        // Центрируем камеру на последнем открытом уровне
        gameObject.BroadcastMessage("CenterTo", currentLevel.transform.position, SendMessageOptions.RequireReceiver);
        GameObject photoFrame = currentLevel.transform.Find("photoFrame").gameObject;
        // The user's own level never offers a life to send.
        photoFrame.transform.FindChild("getLive").gameObject.SetActive(false);
        // With no stored facebook_id, the frame and its default photo are shown and no friend
        // photos load.
        if(facebookId != null)
        {
            addPhoto(photoFrame, facebookId.ToString());
            for(int i = 0; i < numFriends; i++)
            {
                friend = _userModel.Friends[i] as FriendData;
                if(friend.maxLevel > _userModel.MaxLevel)
                {
                    // A friend ahead of the user reveals that level only as a photo holder. Its
                    // icon and number are hidden and its collider is off so it can't be tapped.
                    currentLevel = gameObject.transform.FindChild("Level " + friend.maxLevel).gameObject;
                    currentLevel.SetActive(true);
                    currentLevel.transform.Find("icon").gameObject.SetActive(false);
                    currentLevel.transform.Find("levelId").gameObject.SetActive(false);
                    currentLevel.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    // GameObject.Find returns only active objects, so friends on levels that are
                    // still hidden give null and are skipped.
                    currentLevel = GameObject.Find("Level " + friend.maxLevel);
                }
                if(currentLevel == null)
                {
                    continue;
                }
                photoFrame = currentLevel.transform.Find("photoFrame").gameObject;
                // An active frame already holds a photo, either the user's or another friend's, so
                // each level shows only one.
                if(photoFrame.activeSelf)
                {
                    continue;
                }
                addPhoto(photoFrame, friend.userId);
                // Lets that level's life button send to this friend.
                currentLevel.GetComponent<MapLevelSetup>().friendFacebookId = friend.userId;
            }
        }
        else
        {
            photoFrame.SetActive(true);
            photoFrame.transform.FindChild("photo").gameObject.SetActive(true);
        }
        // Tutorial text shown at MaxLevel 11, wrapped at 20.
        if(_userModel.MaxLevel == 11)
        {
            var needText = _gameModel.GetText("arrow_tut_13");
            _tutorial.text = ConversionUtils.lineWrap(needText, 20, true);
            _tutorialObject.SetActive(true);
        }
    }
    #endregion

    #region Private methods
    private void addPhoto( GameObject photo, string fbId )
    {
        photo.SetActive(true);
        GameObject photoPlane = photo.transform.Find("photo").gameObject;
        photoPlane.SetActive(true);
        StartCoroutine(loadImage(fbId, photoPlane));
    }
    /// <summary>
    /// Проверяет заработал ли пользователь сундук
    /// </summary>
    private void checkTreasures()
    {
        int stars = _userModel.Stars;
        int chestNumber = _configModel.appConfig.ChestNumber;
        // Сколько сундуков есть у пользователя
        int treasures = _userModel.Treasuers;
        ChestInfo info;
        int chestToOpen = 0;
        // Counts chests from the first unopened one while their star requirement is met, stopping
        // at the first that isn't. Example: treasures 1, amounts 10, 20, 30 and 25 stars: index 1
        // passes, index 2 stops, so one chest opens.
        for(int i = treasures; i < chestNumber; i++)
        {
            info = _configModel.appConfig.GetChestInfo(i);
            if(info.amount <= stars)
            {
                chestToOpen++;
            }
            else
            {
                break;
            }
        }
        if(chestToOpen > 0)
        {
            GameObject starsRewards = _popupManager.CreatePopup("StarsReward_popup");
            StarsRewardsPopup rewardsPopup = starsRewards.GetComponent<StarsRewardsPopup>();
            rewardsPopup.chestToOpen = chestToOpen;
            rewardsPopup.starsNumber = stars;
            _popupManager.ShowPopup(starsRewards);
        }
    }

    /// <summary>
    /// Добавляет замок, закрывающий сектор, что бы с его помощью её открыть
    /// </summary>
    /// <param name='area'>
    /// Id сектора, который необходимо закрыть
    /// </param>
    private void addAreaUnlocker( int area )
    {
        _gameModel.areaComplete = false;
        // Objects must be named "padLock_<area>", because unlockArea parses the id back from the
        // part after the underscore.
        GameObject areaUnlocker = gameObject.transform.FindChild("padLock_" + area).gameObject;
        areaUnlocker.SetActive(true);
        areaUnlocker.GetComponent<Button>().onTapEnd += unlockArea;
    }
    /// <summary>
    /// Открывает следующий уровень на карте
    /// </summary>
    private void unlockLevel()
    {
        _gameModel.levelComplete = false;
        // MaxLevel is raised before UnlockPath, which only animates the level directly after the
        // path's last one.
        _userModel.MaxLevel++;
        _userModel.CurrentLevel = _userModel.MaxLevel;
        // Разворачием новый маршрут
        path.UnlockPath(_userModel.MaxLevel, 0.75f);
        // По окончанию анимированного перемещении выводим следующий уровень
        // проверяем нету ли для данного уровня скрытого бустера
        string booster = _gameModel.BoosterForLevel(_userModel.MaxLevel);
        if(booster != string.Empty)
        {
            _eventManager.DispatchEvent(new UnlockBoosterEvent(booster));
        }
        BroadcastMessage("PlaySound", "locationUnlock", SendMessageOptions.DontRequireReceiver);
        if(_userModel.MaxLevel <= 3 && _userModel.GetLevelStars(_userModel.MaxLevel) == 0)
        {
            // The delay matches the 0.75 s path animation, so the arrow appears together with the
            // level.
            Invoke("showArrow", 0.75f);
        }
    }
    /// <summary>
    /// Разворачивает стрелку показывающую пользователю куда ему нужно дальше двигаться
    /// </summary>
    private void showArrow()
    {
        gameObject.transform.Find("Level " + _userModel.CurrentLevel + "/padArrow").gameObject.SetActive(true);
    }
    /// <summary>
    /// Метод вызыватется при нажатии на область, закрытую замком
    /// </summary>
    /// <param name='button'>
    /// Замок области
    /// </param>
    private void unlockArea( GameObject button )
    {
        // Получаем id сектора, который нужно открыть
        int area = int.Parse(button.name.Split('_')[1]);
        AreaData areaData = _configModel.GetArea(area - 1);
        int requiredValue = areaData.value;
        int currentValue = _userModel.SocialValue;
        Debug.Log("FreeUnlock / requiredValue :" + requiredValue +  "  currentValue :" + currentValue);
        // The area unlocks for free once SocialValue reaches its value. Otherwise a popup is
        // created that can call Unlock later.
        if(requiredValue - currentValue <= 0)
        {
            Unlock(area);
        }
        else
        {
            Debug.Log("map UNLOCK : " + area);
            GameObject popup = Instantiate(unlockAreaPopup,
                                           Camera.mainCamera.transform.position + new Vector3(0, 0.5f, 2),
                                           this.transform.rotation) as GameObject;

            // Created 0.5 up and 2 ahead of the camera in world space, then parented so it moves
            // with the camera.
            popup.transform.parent = Camera.mainCamera.transform;
            popup.GetComponent<UnlockAreaPopup>().currentArea = area;
            popup.GetComponent<UnlockAreaPopup>()._mapSetup = this;
        }
    }

    public void Unlock(int areaId)
    {
        Debug.Log("UNLOCK : " + areaId);
        // Ищем объект сектора
        GameObject areaPart = gameObject.transform.FindChild("areaPart_" + areaId).gameObject;
        GameObject areaUnlocker = gameObject.transform.FindChild("padLock_" + areaId).gameObject;
        // Анимируем размытие области
        areaPart.BroadcastMessage("UnlockArea", SendMessageOptions.RequireReceiver);
        areaUnlocker.SetActive(false);
        Debug.Log("UNLOCK NEXT");
        // The map opens the area and the next level locally before the claim request is sent.
        unlockLevel();
        ClaimAreaRemote claim = _mainObject.AddComponent<ClaimAreaRemote>();
        claim.areaId = areaId;
        claim.onComplete += areaUnlockStatus;
        claim.Execute();
    }

    /// <summary>
    /// Проверяет статус разблокировки области
    /// </summary>
    private void areaUnlockStatus( bool status )
    {
    }

    /// <summary>
    /// Метод открывающий сундуки
    /// </summary>
    private void unlockChests( IEvent evt )
    {
        int chestToUnclock = ((UnlockChestEvent)evt).chestToUnclock;
        int treasures = _userModel.Treasuers;
        // Chest objects are numbered from 1, while GetChestInfo takes a 0-based index starting at
        // treasures. Example: treasures 2 with 2 to open reads indexes 2 and 3 and shows
        // treasure_3 and treasure_4.
        StartCoroutine(showChests(treasures, chestToUnclock));
        // Создаём компонент с помощью которого будем просить сервер забрать с нас кэш и монеты
        AddItemRemote item = _mainObject.AddComponent<AddItemRemote>();
        // Создаём компонент с помощью которого будем забирать кэш и монеты
        UserCurrencyRemote currency = _mainObject.AddComponent<UserCurrencyRemote>();
        ChestInfo info;
        Dictionary<string, int> itemsData = new Dictionary<string, int>();
        int cashToRemove = 0;
        int coinsToRemove = 0;
        for(int i = treasures; i < treasures + chestToUnclock; i++)
        {
            info = _configModel.appConfig.GetChestInfo(i);
            cashToRemove += info.cash;
            coinsToRemove += info.coins;
            if(itemsData.ContainsKey(info.booster))
            {
                // Chests with the same booster add up under one key.
                itemsData[info.booster]++;
            }
            else
            {
                itemsData.Add(info.booster, 1);
            }
        }
        // Cash and coins are sent as negative totals, and one life is added per chest.
        currency.cash = -cashToRemove;
        currency.coins = -coinsToRemove;
        currency.lives = chestToUnclock;
        item.itemsDataToSend = itemsData;
        item.onComplete += chestUnlockStatus;
        currency.Execute();
        item.Execute();
        // Stored right after the requests start, not when they complete.
        _userModel.Treasuers = treasures + chestToUnclock;
    }
    /// <summary>
    /// Проверяет статус разблокировки сундука
    /// </summary>
    private void chestUnlockStatus( bool status )
    {
    }
    /// <summary>
    /// Метод разворачивает анимацию открызания сундука
    /// </summary>
    /// <param name='startTreasure'>
    /// Id первого сундука, который нужно открыть
    /// </param>
    /// <param name='treasureNumber'>
    /// Какое количество сундуков нужно открыть после первого
    /// </param>
    private IEnumerator showChests( int startTreasure, int treasureNumber )
    {
        GameObject treasure;
        for(int i = startTreasure + 1; i <= startTreasure + treasureNumber; i++)
        {
            treasure = gameObject.transform.FindChild("treasure_" + i).gameObject;
            treasure.SetActive(true);
            // Сундуки у нас с анимацией на открытие в спрайт ките, больше делать ничего и не надо
            treasure.BroadcastMessage("OpenChest", SendMessageOptions.RequireReceiver);
            // Each chest is centered by the 0.5 s tween, then a 1 s pause follows.
            gameObject.BroadcastMessage("SmoothCenterTo", treasure.transform.position, SendMessageOptions.RequireReceiver);
            yield return new WaitForSeconds(1.0f);
        }
    }
    /// <summary>
    /// Загружает аватарку по фейсбучьему айдишнику
    /// </summary>
    /// <returns>
    /// The image.
    /// </returns>
    /// <param name='imageId'>
    /// Facebook ID пользователя
    /// </param>
    private IEnumerator loadImage( string imageId, GameObject container )
    {
        WWW photoLoader = new WWW(_mainController.apiConfig.GetConfigValue(BubbleConsts.FACEBOOK_GRAPH_URL_KEY) + imageId + "/picture");
        yield return photoLoader;
        // WWW gives a tiny placeholder texture for a failed or non-image download. Requiring more
        // than 10 pixels each way keeps the container's current texture in that case.
        if(photoLoader.texture.width > 10
            && photoLoader.texture.height > 10)
        {
            container.renderer.material.mainTexture = photoLoader.texture;
        }
    }
    #endregion
}
