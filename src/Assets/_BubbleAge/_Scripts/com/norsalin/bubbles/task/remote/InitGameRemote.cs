/*
 * Requests the initial game state from the server and spreads the answer over the config, user and
 * game models. Init looks up the remote manager and the three models. Execute sends an initGame
 * call with an empty list and the current language. On success the response is split by key into
 * levels, areas, user data, friends, locale strings, items, gifts, lives and config, and each
 * section is converted into model objects through the data factory. Then complete fires and the
 * component is destroyed. On failure a connection problem event is dispatched, fail fires and the
 * component is destroyed.
 */
using System.Collections.Generic;

using UnityEngine;

using Amf;
using Prime31;

public class InitGameRemote : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private RemoteManager _remoteManager;
	private ConfigModel _configModel;
	private UserModel _userModel;
	private GameModel _gameModel;

	protected override void Init()
	{
		_remoteManager = _mainController.GetController(BubbleConsts.REMOTE_MANAGER) as RemoteManager;
		_configModel = _mainController.GetModel("Config") as ConfigModel;
		_userModel = _mainController.GetModel("User") as UserModel;
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}
	
	protected override void Clean()
	{
		_remoteManager = null;
		_configModel = null;
		_userModel = null;
		_gameModel = null;
	}

	public void Execute()
	{
		Amf3Array requestParamters = new Amf3Array();
		// The parameter list holds two entries in order: the dense list of a new empty AMF array,
		// then the current language.
		requestParamters.DenseArray.Add((new Amf3Array()).DenseArray);
		requestParamters.DenseArray.Add(LanguageSettings.CURRENT_LANGUAGE);
		
		
		AMFRequest requestData = new AMFRequest("InitService", "initGame", requestParamters);
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);
		Debug.Log("DEBUG - remote url: " + _remoteManager.url);
		_remoteManager.Call(requestData);
	}

	/// <summary>
	/// Turns a list of AMF objects into model data keyed by position, from 0 to Count-1, and the
	/// factory picks the concrete type from each object's class definition name. Any entry that is
	/// not an Amf3Object makes the cast throw.
	/// </summary>
	private Dictionary<int, BaseData> parseCollectionToDict(IList<object> collection)
	{
		int len = collection.Count;
		Dictionary<int, BaseData> newCollection = new Dictionary<int, BaseData>();
		BaseData bubbleObject = null;
		Amf3Object bubbleData = null;

		for (int i = 0; i < len; i++)
		{
			bubbleData = (Amf3Object)collection[i];
			bubbleObject = BubbleDataFactory.CreateInstance(bubbleData.ClassDef.Name);
			bubbleObject.FillData(bubbleData);
			newCollection.Add(i, bubbleObject);
		}

		return newCollection;
	}
	
	/// <summary>
	/// Same conversion as parseCollectionToDict, but keeps the objects in a list in response order.
	/// </summary>
	private List<BaseData> parseCollectionToList(IList<object> collection)
	{
		int len = collection.Count;
		List<BaseData> newCollection = new List<BaseData>();
		BaseData bubbleObject = null;
		Amf3Object bubbleData = null;

		for (int i = 0; i < len; i++)
		{
			bubbleData = (Amf3Object)collection[i];
			bubbleObject = BubbleDataFactory.CreateInstance(bubbleData.ClassDef.Name);
			bubbleObject.FillData(bubbleData);
			newCollection.Add(bubbleObject);
		}
		
		return newCollection;
	}

	private BaseData parseDataItem(Amf3Object item)
	{
		BaseData newItem = BubbleDataFactory.CreateInstance(item.ClassDef.Name);
		newItem.FillData(item);
		
		return newItem;
	}

	/// <summary>
	/// Builds a typed object from a whole AMF array, using the type the caller names instead of a
	/// class definition. The response handler fills four config objects from the same config array
	/// this way.
	/// </summary>
	private BaseData parseDataItem(Amf3Array item, string type)
	{
		BaseData newItem = BubbleDataFactory.CreateInstance(type);
		newItem.FillData(item);
		
		return newItem;
	}

	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		Debug.Log("InitGameRemote::onRemoteResponse: response= " + result.ToString());
		Amf3Array lives 	= (Amf3Array)Resolver.Resolve(result, "lives");
		Amf3Array config 	= (Amf3Array)Resolver.Resolve(result, "config");
		Amf3Array locale 	= (Amf3Array)Resolver.Resolve(result, "locale");
		Amf3Array levels 	= (Amf3Array)Resolver.Resolve(result, "levels");
		Amf3Array areas 	= (Amf3Array)Resolver.Resolve(result, "areas");
		Amf3Array items 	= (Amf3Array)Resolver.Resolve(result, "items");
		Amf3Array gifts 	= (Amf3Array)Resolver.Resolve(result, "gifts");
		Amf3Array friends 	= (Amf3Array)Resolver.Resolve(result, "friends");
		Amf3Object userData = (Amf3Object)Resolver.Resolve(result, "userData");
		// freeLives may come back as int or double, and the conversion happens where it is stored.
		object freeLives = Resolver.Resolve(lives, "freeLives");

		_configModel.Levels = parseCollectionToDict(levels.DenseArray);
		_configModel.Areas = parseCollectionToDict(areas.DenseArray);
		_userModel.InitUser(userData);
		// friends is the only section checked for null. levels, areas, locale, items and gifts are
		// dereferenced without a check.
		if (friends != null)
		{
			_userModel.Friends = parseCollectionToDict(friends.DenseArray);
		}

		// Locale section
		Dictionary<string, string> languageData = new Dictionary<string, string>();

		foreach (KeyValuePair<string, object> pair in locale.AssociativeArray)
		{
			// Null locale values become empty strings, so every key maps to a string.
			languageData.Add(pair.Key, (pair.Value == null) ? string.Empty : pair.Value.ToString());
		}

		_gameModel.Language = languageData;
		_gameModel.Items = parseCollectionToList(items.DenseArray);
		_gameModel.Gifts = parseCollectionToList(gifts.DenseArray);
		// giftTime and timestamp both start from the same server timestamp.
		_gameModel.giftTime = _gameModel.timestamp = (double)Resolver.Resolve(result, "timestamp");
		_gameModel.lives = (double)Resolver.Resolve(lives, "lives");
		_gameModel.maxLives = (int)Resolver.Resolve(lives, "lifeSlots");
		// The ternary's type is double, so an int result is widened and both numeric forms land in
		// freeLives. Any other type makes the cast throw.
		_gameModel.freeLives = (freeLives is int) ? (int)freeLives : (double)freeLives;
		_configModel.gameConfig 	= (GameConfigData)parseDataItem(config, "com.lorvizo.bubbles.GameConfig");
		_configModel.appConfig 		= (AppConfigData)parseDataItem(config, "com.lorvizo.bubbles.AppCofing");
		_configModel.bubblesConfig 	= (BubblesConfigData)parseDataItem(config, "com.lorvizo.bubbles.BubblesConfig");
		_configModel.storeConfig 	= (StoreConfigData)parseDataItem(config, "com.lorvizo.bubbles.StoreConfig");

		// Promotions host 
		if (_configModel.appConfig != null)
		{
			// The promotion host is set only when the config array produced an app config.
			PromotionController.Instance.PromoHost = _configModel.appConfig.NorsalinPromoHost;
		}

		// complete fires after every model is filled, so listeners see the new data, and Destroy
		// follows.
		complete(this);
		Destroy(this);
	}
	
	private void onRemoteFail(object data)
	{
		Debug.Log("DEBUG - init data error: " + data);
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
		fail(this);
		Destroy(this);
	}
}
