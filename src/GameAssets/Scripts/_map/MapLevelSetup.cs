using UnityEngine;
using System.Collections;

/// <summary>
/// Map button for one level. A tap opens the pre-level popup, and the life button sends a life to
/// the friend whose photo is shown on it.
/// </summary>
public class MapLevelSetup : BaseBehaviour 
{
    /// <summary>
    /// Префаб звёздочки, что бы её можно было задать в Unity Editor
    /// </summary>
    public GameObject starPrototype;
    /// <summary>
    /// Id уровня
    /// </summary>
    public int level;
    /// <summary>
    /// Максимально возможное количество заработанных звёзд
    /// </summary>
    public int maxStars = 3;
    /// <summary>
    /// Id пользователя friendFrome
    /// </summary>
    public string friendFacebookId = string.Empty;

    #region Private fields
    // Указывает на трансформ, хранящий все доступные звёзды
    private Transform _starTransform;
    private TextMesh _levelText;
    private UserModel _userModel;
    private GameModel _gameModel;
    private PopupManager _popupManager;
    #endregion

    #region Overrided methods
    /// <summary>
    /// Инициализация класса
    /// </summary>
    protected override void Init()
    {
        // Кэш ссылок
        _userModel = _mainController.GetModel("User") as UserModel;
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        Button click = gameObject.GetComponent<Button>();
        Button live = gameObject.transform.FindChild("photoFrame/getLive").GetComponent<Button>();
        click.onTapEnd += showPreLevel;
        live.onTapEnd += sendLive;
        // The life button is shown only while a Facebook session is valid.
        live.gameObject.SetActive(FacebookAndroid.isSessionValid());
        // Выставляем Номер уровня
        _levelText = gameObject.GetComponentInChildren<TextMesh>();
        _levelText.text = level.ToString();
        _starTransform = gameObject.transform.Find("stars"); 
        // Если уровень пока ещё не доступен
        if(_userModel.MaxLevel < level)
        {
            // Контейнер пока закроется и покажется когда уровень откроется
            gameObject.SetActive(false);
        }
        else
        {
            // Stars are capped at maxStars. Levels above the user's MaxLevel are hidden instead
            // and get no stars.
            addStars(Mathf.Min(_userModel.GetLevelStars(level), maxStars));
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Показывает PreLevel_popup
    /// </summary>
    private void showPreLevel( GameObject button )
    {
        // Either a regular life or a free life lets the level start; otherwise the no-lives popup
        // shows.
        if((int)_gameModel.lives > 0 || _gameModel.freeLives > 0d)
        {
            GameObject preLevelPopup = _popupManager.CreatePopup("PreLevel_popup");
            // The level id reaches the popup through PopupData.
            preLevelPopup.AddComponent<PopupData>().data = level;
            _popupManager.ShowPopup(preLevelPopup);
        }
        else
        {
            GameObject noLivePopup = _popupManager.CreatePopup("NoLive_popup");
            _popupManager.ShowPopup(noLivePopup);
        }
        SendMessageUpwards("PlaySound", "locationClick", SendMessageOptions.DontRequireReceiver);
    }
    private void sendLive( GameObject button )
    {
        // The button is hidden before the checks, so a tap removes it even when no request is
        // sent.
        button.gameObject.SetActive(false);
        // friendFacebookId is filled by MapSetup only on levels that show a friend's photo.
        if(FacebookAndroid.isSessionValid() && friendFacebookId != string.Empty)
        {
            FacebookSendRequest request = gameObject.AddComponent<FacebookSendRequest>();
            Hashtable payload = new Hashtable();
            Hashtable data = new Hashtable();
            data["gift"] = "life";
            data["qty"]	= 1;
            payload["data"] = data;
            request.message = "Play with me at Bubble Age, the latest Bubble Game! Enjoy this Free Gift!";
            request.title = "Bubble Age";
            request.to = new System.Collections.Generic.List<string>(){friendFacebookId};
            request.data = payload;
            request.Send();
            Destroy(request);
        }
    }
    /// <summary>
    /// Заполняет звёздочки заработанные пользователем
    /// </summary>
    /// <param name='starsNumber'>
    /// Количество обеспеченных пользователем звёздчек
    /// </param>
    private void addStars( int starsNumber )
    {
        // Only counts 1 to 3 have layouts. Zero or any other count hides the star container.
        // Positions are local to "stars".
        if(starsNumber == 1)
        {
            createStar(Vector3.zero);
        }
        else if(starsNumber == 2)
        {
            createStar(new Vector3(-0.25f, -0.05f, 0));
            createStar(new Vector3(0.25f, -0.05f, 0));
        }
        else if(starsNumber == 3)
        {
            // In the three-star layout the middle star is at the center, with the side stars lower
            // and wider apart than in the two-star layout.
            createStar(Vector3.zero);
            createStar(new Vector3(-0.4f, -0.1f, 0));
            createStar(new Vector3(0.4f, -0.1f, 0));
        }
        else
        {
            _starTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Создаёт Звёздочку
    /// </summary>
    /// <param name='position'>
    /// Позиция звёздочки в пределах карты
    /// </param>
    private void createStar( Vector3 position )
    {
        GameObject star = Instantiate(starPrototype) as GameObject;
        star.transform.parent = _starTransform;
        star.transform.localPosition = position;	
    }
    #endregion
}
