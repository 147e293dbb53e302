/*
 * Controls one row of a received-gift list: gift icon, sender photo, message text, and a button
 * that accepts the gift or sends one back. Assigning CurrentGiftRecived runs initMessageSlot,
 * whose property setters cascade. GiftName loads the icon, SenderUid starts the photo download,
 * and SenderName builds the text and computes the gift type's cooldown, so GiftName must be set
 * before SenderName. Each frame, Update counts the cooldown down and locks the button while it
 * runs or while lives are full for a life gift. Accepting updates the model and removes the
 * Facebook request; sending posts a request. Both notify the parent through SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftMessageSlot : BaseBehaviour
{
	public GameObject photoFrame;
	public GameObject giftFrame;
	public GameObject greenButton;
	/// <summary>
	/// Assign through CurrentGiftRecived so that initMessageSlot runs.
	/// </summary>
	public GiftRecived _currentGiftRecived;
	public TextMesh btnText;
	public string assetRoot = "Graphics";
	public string assetPaht = "Popups";
	public string lifeTexturePath = "popup_gift_icon_live";
	public string paintTexturePath = "popup_gift_icon_paintBubble";
	public string shockTexturePath = "popup_gift_icon_shockBubble";
	public string senderText;
	public string giftName;
	public string senderUid;
	public string senderName;
	public string reciverId;
	public string requestId;
	public int giftQuantity;
	/// <summary>
	/// Passed to the parent in refreshMessageSlot and removeMessageSlot so that it can find this
	/// row.
	/// </summary>
	public int index;
	public float giftCoolDown;
	
	private GameModel _gameModel;
	private AppConfigData _appConfigData;
	private ConfigModel _configModel;
	
	public double currentGiftTimestamp;
	private double timestampDiv;
	
	/// <summary>
	/// Seconds left in the cooldown, decremented by Time.deltaTime in Update. For example, 90 shows
	/// a countdown until it reaches 0.
	/// </summary>
	private double timeToUnlock;
		
	public TextMesh messageText;
	public TextMesh messageHead;
	public TextMesh timeText;
	private string[] userName;
	private string[] messageTextValue;
	
	public GiftData currentGift;
	
	/// <summary>
	/// Tracks the lock state, so lockGift in the cooldown branch and unlockGift each run only on a
	/// change of state.
	/// </summary>
	private bool giftAvailable = true;
	
	public Dictionary<string, string> giftPathDictionary;
	public bool sendMode;
	
	public Shader grayShader;
	public Shader normalShader;

	
	protected override void Init ()
	{
		createPowerUpPathDictionary();
		
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_configModel = _mainController.GetModel("Config") as ConfigModel;
		_appConfigData = _configModel.appConfig;
		
		// Captures the button's starting shader so that unlockGift and cleanSlot can restore it
		// after the gray shader.
		normalShader = greenButton.renderer.material.shader;
		greenButton.GetComponent<Button>().onTapEnd += onAcceptButtonTouch;
		timeText.renderer.enabled = false;
		
		btnText.text = _gameModel.GetText("btn_accept");
	}
	
	private void Update()
	{
		// In send mode the cooldown and max-lives checks do not apply, so the button stays as it
		// is.
		if(sendMode)
		{
			return;
		}
		
		if(timeToUnlock > 0)
		{
			timeText.text = "Time: " + ConversionUtils.parseTime(timeToUnlock, true, false);
			messageText.text = _gameModel.GetText("text_cooldown");
			timeText.renderer.enabled = true;
			timeToUnlock -= Time.deltaTime;
			
			if(giftAvailable)
				lockGift(true);
		} 
		else if(giftName == "life" && (_gameModel.maxLives == _gameModel.lives)) 
		{
			lockGift(false);
			
			if(messageText != null)
				messageText.text = _gameModel.GetText("text_maxLives");
		} 
		else if(!giftAvailable)
		{
			unlockGift();
		}
	}
	
	private void initMessageSlot()
	{
		greenButton.GetComponent<Button>().onTapEnd += onAcceptButtonTouch;
		sendMode = _currentGiftRecived.resendGift;
		GiftName = _currentGiftRecived.label;
		SenderName = _currentGiftRecived.senderName;
		SenderUid = _currentGiftRecived.senderId;
		reciverId = _currentGiftRecived.reciverId;
		requestId = _currentGiftRecived.requestId;
		giftQuantity = _currentGiftRecived.quantity;
		
		if(sendMode)
			btnText.text = _gameModel.GetText("btn_send");
		else
			btnText.text = _gameModel.GetText("btn_accept");
	}
	
	#region Touch Enable/Disable
	
	private void unlockGift()
	{
		greenButton.renderer.material.shader = normalShader;
		greenButton.GetComponent<ButtonSprite>().IgnotTouch = false;
		greenButton.GetComponent<Button>().onTapEnd += onAcceptButtonTouch;
		if(messageText != null)
			messageText.text = ConversionUtils.addValueToString(_gameModel.GetText("text_accept"), messageTextValue);
		giftAvailable = true;
		timeText.renderer.enabled = false;
	}
	
	private void lockGift(bool showTime)
	{
		greenButton.renderer.material.shader = grayShader;
		greenButton.GetComponent<ButtonSprite>().IgnotTouch = true;
		greenButton.GetComponent<Button>().onTapEnd -= onAcceptButtonTouch;
		timeText.renderer.enabled = showTime;
		giftAvailable = false;
	}

	private void onAcceptButtonTouch(GameObject button)
	{
		if(!sendMode)
		{
			AcceptGiftRemote acceptGift = greenButton.GetComponent<AcceptGiftRemote>();
			if(giftName != "life")
			{
				// Non-life gifts go into the item inventory here, while a life gift raises lives
				// further down.
				_gameModel.getItem(giftName).quantity ++;
			}
			// For example, giftTime 100 and Time.time 30.5 give giftTime 130 and a stored
			// timestamp of 99.5, which getGiftTimestamp later reads.
			_gameModel.giftTime = (int)(_gameModel.giftTime + Time.time);
			currentGift.timestamp = _gameModel.giftTime - Time.time;
				
			acceptGift.giftName = giftName;
			acceptGift.Execute();

			FacebookDeleteRequest deleteRequest = gameObject.AddComponent<FacebookDeleteRequest>();
			
			deleteRequest.reciverId = reciverId;
			deleteRequest.requestId = requestId;
			deleteRequest.Send();
			// After accepting, the row switches to send mode, so the next tap sends a gift back to
			// the sender.
			sendMode = true;
			_currentGiftRecived.setSendMode(true);
			if(giftName == "life")
				_gameModel.lives ++;
			
			// The parent must handle refreshMessageSlot; the row is refreshed rather than removed.
			transform.parent.SendMessage("refreshMessageSlot", index);
		}
		else
		{
			FacebookSendRequest sendRequest = gameObject.AddComponent<FacebookSendRequest>();
			sendMode = false;
			giftAvailable = true;
			Hashtable data = new Hashtable();
			Hashtable dataGift = new Hashtable();
			dataGift["gift"] = giftName;
			// Always sends a quantity of 1, whatever giftQuantity the received gift had.
			dataGift["qty"] = 1;
			data["data"] = dataGift;
			sendRequest.message = "Play with me at Bubble Age, the latest Bubble Game! Enjoy this Free Gift!";
			sendRequest.title = "Bubble Age";
			List<string> uidResiver = new List<string>();
			uidResiver.Add(senderUid);
			sendRequest.to = uidResiver;
			sendRequest.data = data;
			sendRequest.Send();
			// After sending, the parent removes the row by its index.
			transform.parent.SendMessage("removeMessageSlot", index);
			btnText.text = _gameModel.GetText("btn_accept");
		}
	}
	
	#endregion
	
	#region Gift Create
	
	/// <summary>
	/// The keys match the only gift names handled here; setGiftTexture throws for any other name.
	/// </summary>
	private void createPowerUpPathDictionary()
	{
		giftPathDictionary = new Dictionary<string, string>();
		giftPathDictionary.Add("life", lifeTexturePath);
		giftPathDictionary.Add("paint", paintTexturePath);
		giftPathDictionary.Add("shock", shockTexturePath);
	}
	
	private void setGiftTexture(string textureName)
	{
		
		string path = giftPathDictionary[textureName];
		// For example, a life gift builds "Graphics/" + GraphicPrefix +
		// "/Popups/popup_gift_icon_live". Resources.Load returns null if no texture exists there.
		string realPath = assetRoot + "/" + DeviceSupportInfo.GraphicPrefix + "/" + assetPaht + "/" + path;
		giftFrame.transform.renderer.material.mainTexture = Resources.Load(realPath, typeof(Texture2D)) as Texture2D;
	}
	
	private void initMessageText()
	{
		// Only the first space-separated word of the sender's name appears in the texts.
		userName = senderName.Split(' ');
		messageTextValue = new string[] {giftName, userName[0]};
		messageText.text = ConversionUtils.addValueToString(_gameModel.GetText("text_accept"), messageTextValue);
		string[] headerText = {userName[0], giftName};
		messageHead.text = ConversionUtils.addValueToString(_gameModel.GetText("text_giftRecieved"), headerText);
		
		// The cooldown is computed only when the model holds a positive timestamp for this gift
		// type.
		if(getGiftTimestamp())
		{	
			giftDelayTime();
		}
	}
	
	private bool getGiftTimestamp()
	{
		currentGift = _gameModel.GetGift(giftName);
		
		currentGiftTimestamp = currentGift.timestamp;
		if(currentGiftTimestamp > 0)
		{
			// The difference between the model's giftTime and the stored timestamp feeds the
			// cooldown formula in giftDelayTime.
			timestampDiv = _gameModel.giftTime - currentGiftTimestamp;
			print(timestampDiv + "div");
			return true;
		}
		else
			return false;
	}
	
	private void giftDelayTime()
	{
		if(giftName == "life")
		{
			giftCoolDown = _appConfigData.LifeGiftCooldown;
		}
		else if(giftName == "paint")
		{
			giftCoolDown = _appConfigData.PaintGiftCooldown;
		}
		else if(giftName == "shock")
		{
			giftCoolDown = _appConfigData.ShockGiftCooldawn;
		}
		// For example, a cooldown of 600, timestampDiv 100 and Time.time 50 give 450 seconds. A
		// gift name outside the three listed keeps the previous giftCoolDown.
		timeToUnlock = giftCoolDown - timestampDiv - Time.time;
	}
	
	public string GiftName
	{
		get{
			return giftName;
		}
		set
		{
			giftName = value;
			giftAvailable = true;
			setGiftTexture(value);
		}
	}
	
	public string SenderUid
	{
		get{
			return senderUid;
		}
		set
		{
			senderUid = value;
			addPhoto(value);
		}
	}
	
	public string SenderName
	{
		get{
			return senderName;
		}
		set
		{
			senderName = value;
			initMessageText();
		}
	}

	#endregion
	
	// Function For Load Sender Photo using Facebook Graph
	
	private void addPhoto(string facebookId)
	{
		StartCoroutine(loadImage(facebookId));
	}
 
	private IEnumerator loadImage(string facebookId)
	{
		// The URL is the configured Graph base, then the Facebook id, then "/picture".
		WWW photoLoader = new WWW(_mainController.apiConfig.GetConfigValue(BubbleConsts.FACEBOOK_GRAPH_URL_KEY) + facebookId + "/picture");
		yield return photoLoader;
		
		Texture2D photo = photoLoader.texture;
		// Images of 10 pixels or fewer in either dimension are destroyed, and the frame keeps its
		// current texture.
		if(photo.width > 10 && photo.height > 10){
			photoFrame.renderer.material.mainTexture = photo;
		} else {
			Destroy(photo);
		}
		photoLoader.Dispose();
   	}

	public GiftRecived CurrentGiftRecived
	{
		get{
			return _currentGiftRecived;
		}
		set
		{
			_currentGiftRecived = value;
			sendMode = false;
			initMessageSlot();
		}
	}
	
	/// <summary>
	/// Resets the row for reuse by detaching the tap handler, restoring the shader, blanking texts
	/// and stopping the countdown. Assigning CurrentGiftRecived again reattaches the handler.
	/// </summary>
	public void cleanSlot()
	{
		greenButton.GetComponent<Button>().onTapEnd -= onAcceptButtonTouch;
		greenButton.renderer.material.shader = normalShader;
		messageText.text = "";
		messageHead.text = "";
		timeToUnlock = 0;
		timeText.text = "";
		sendMode = false;
	}
	
	/// <summary>
	/// Drops references when BaseBehaviour cleans up, and zeroes the countdown.
	/// </summary>
	protected override void Clean ()
	{
		photoFrame = null;
		giftFrame = null;
		greenButton = null;
		messageText = null;
		messageHead = null;
		timeText = null;
		giftPathDictionary = null;
		timeToUnlock = 0;
		_gameModel = null;
		_appConfigData = null; 
		_configModel = null;
		grayShader = null;
		normalShader = null;
	}
}
