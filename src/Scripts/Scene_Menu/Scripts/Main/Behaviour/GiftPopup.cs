using UnityEngine;
using System.Collections.Generic;

// Gift_popup: a GiftMessageSlot row for each gift friends sent (GameModel.GiftsRecived); a row asks here to be shown again once its gift is accepted, and to go once one is sent back
public class GiftPopup : BaseBehaviour
{
	public GiftMessageSlot[] messageSlots;
	
	private PopupManager _popupManager;
	private GameModel _gameModel;
	private EventManager _eventManager;
	
	protected override void Init ()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_eventManager = _mainObject.GetComponent<EventManager>();
	}
	
	protected override void Clean ()
	{
		messageSlots = null;
		_popupManager = null;
		_gameModel = null;
		_eventManager = null;
	}
	
	void Start ()
	{
		transform.FindChild("closeBtn").GetComponent<Button>().onTapEnd += close;
		showMessageSlots();
	}
	
	private void showMessageSlots()
	{
		for(int i = 0; i < messageSlots.Length; i++)
		{
			messageSlots[i].gameObject.SetActive(i < _gameModel.GiftsRecived.Count);
			if(i < _gameModel.GiftsRecived.Count)
			{
				initMessageSlot(i);
			}
		}
	}
	
	private void initMessageSlot(int index)
	{
		messageSlots[index].cleanSlot();
		messageSlots[index].index = index;
		messageSlots[index].CurrentGiftRecived = _gameModel.GiftsRecived[index];
	}
	
	// the gift is accepted: the row's gift, now to be sent back, is kept in the model
	private void refreshMessageSlot(int index)
	{
		_gameModel.GiftsRecived[index] = messageSlots[index].CurrentGiftRecived;
		initMessageSlot(index);
	}
	
	private void removeMessageSlot(int index)
	{
		_gameModel.GiftsRecived.RemoveAt(index);
		_eventManager.DispatchEvent(new GiftEvent(_gameModel.GiftsRecived.Count));
		// refilled once the row's own call, which still writes to the row, has ended
		Invoke("showMessageSlots", 0f);
	}
	
	private void close(GameObject button)
	{
		_popupManager.HideLastPopup();
	}
}
