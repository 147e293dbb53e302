using UnityEngine;

/// <summary>
/// Fills a treasure popup's title and description, with chestToOpen and starsNumber, which its
/// creator must set before Start. Init adds a PopupDelegate, and Start subscribes to its finish-end
/// event. When that event fires, an UnlockChestEvent for chestToOpen is dispatched.
/// </summary>
public class StarsRewardsPopup : BaseBehaviour
{
    [HideInInspector]
    public int chestToOpen;

    [HideInInspector]
    public int starsNumber;

    private PopupManager _popupManager;
    private GameModel _gameModel;
    private PopupDelegate _delegator;

    protected override void Init()
    {
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _delegator = gameObject.AddComponent<PopupDelegate>();
        _gameModel = _mainController.GetModel("Game") as GameModel;
    }

    protected override void Clean()
    {
        _popupManager = null;
        // Drops the onPopupEnd subscription, so the delegate no longer calls into this popup.
        _delegator.onPopupFinishEnd = null;
        _delegator = null;
        _gameModel = null;
    }

    // Use this for initialization
    void Start()
    {
        Button closeBtn = gameObject.transform.FindChild("closeBtn").GetComponent<Button>();
        closeBtn.onTapEnd += close;

        gameObject.transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("label_treasure");
        // The "info_treasure" template gets the chest number and then the star count; the result
        // is wrapped at 35 characters per line.
        gameObject.transform.FindChild("descriptionText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(ConversionUtils.addValueToString(_gameModel.GetText("info_treasure"), new string[] { chestToOpen.ToString(), starsNumber.ToString() }), 35, true);
        _delegator.onPopupFinishEnd += onPopupEnd;
    }

    void close(GameObject button)
    {
        _popupManager.HideLastPopup();
    }
    
    void onPopupEnd()
    {
        EventManager.Instance.DispatchEvent(new UnlockChestEvent(chestToOpen));
    }
}
