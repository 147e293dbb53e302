/*
 * Holds the identifiers the game shares: version, config keys with default endpoints, controller
 * and model keys, service and method names, event names, store product ids and the allowed
 * languages.
 */
using System.Collections.Generic;



public class BubbleConsts {
	
	public const string VERSION = "1.3.0";
	
	public const string ANDROID_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	public const string APP_DOMAIN = "com.norsalin.bubbleAge";
	public const string SEED = "YOUR_SEED";
	/// <summary>
	/// Fixed gateway endpoints, separate from the configurable URLs that BubbleApiConfig resolves
	/// through API_CONFIG_DEFAULTS.
	/// </summary>
	public const string HARRY_END_POINT = "https://www.game-server.example/bubbleAge/gateway_uri.php";
	public const string HARRY_LIVE_END_POINT = "https://www.game-server.example/bubbleAge/live_gateway_uri.php";
	public const string KRZYSIEK_END_POINT = "https://203.0.113.10/slots/public/bubbleage_json.php";
	
	/// <summary>
	/// Keys into API_CONFIG_DEFAULTS; BubbleApiConfig.GetConfigValue falls back to that dictionary
	/// when its loaded table lacks the key.
	/// </summary>
	public const string FACEBOOK_APPREQUEST_URL_KEY = "FACEBOOK_APPREQUESTS_URL";
	public const string FACEBOOK_FRIENDS_URL_KEY = "FACEBOOK_FRIENDS_URL";
	public const string FACEBOOK_RANDOM_FRIENDS_URL_KEY = "FACEBOOK_RANDOM_FRIENDS_URL";
	public const string MOBILE_API_URL_KEY = "MOBILE_API_URL";
	public const string FACEBOOK_API_URL_KEY = "FACEBOOK_API_URL";
	public const string FACEBOOK_GRAPH_URL_KEY = "FACEBOOK_GRAPH_URL";
	
	public const string FEEDBACK_EMAIL = "help@game-support.example";
	
	/// <summary>
	/// A static field rather than const, so any code can change these defaults at run time;
	/// GetConfigValue still rewrites http: to https: on whatever it returns.
	/// </summary>
	public static Dictionary<string, string> API_CONFIG_DEFAULTS = new Dictionary<string, string>() {
		{FACEBOOK_APPREQUEST_URL_KEY, "https://www.game-server.example/appreqi.php"},
		{FACEBOOK_FRIENDS_URL_KEY, "https://www.game-server.example/return_fb_friends.php"},
		{FACEBOOK_RANDOM_FRIENDS_URL_KEY, "https://www.game-server.example/return_friends.php"},
		{MOBILE_API_URL_KEY, "https://game-server.example/bubbleAge/bubbleShooterMobi/public/gateway.php"},
		{FACEBOOK_API_URL_KEY, "https://game-server.example/bubbleAge/bubbleShooter/public/gateway.php"},
		{FACEBOOK_GRAPH_URL_KEY, "https://graph.facebook.com/"}
	};
	
	/// <summary>
	/// Integer keys that BubbleAgeManager.initControllers adds to its controller table. They must
	/// stay distinct, because Dictionary.Add throws on a repeated key.
	/// </summary>
	public const int REMOTE_MANAGER = 1;
	public const int SCENE_MANAGER = 2;
	public const int TASK_MANAGER = 3;
	public const int POPUP_MANAGER = 4;
	public const int ATLAS_MANAGER = 5;
	
	/// <summary>
	/// Passed to the model constructors in BubbleAgeManager.initModels; GetModel is then called
	/// with the same strings.
	/// </summary>
	public const string CONFIG_MODEL = "Config";
	public const string USER_MODEL = "User";
	public const string GAME_MODEL = "Game";
	
	/// <summary>
	/// Names of remote services and of the methods called on them.
	/// </summary>
	public const string INIT_SERVICE = "InitService";
	public const string USER_SERVICE = "UserService";
	public const string MOBILE_SERVICE = "MobileService";
	public const string LIVE_SERVICE = "LivesService";
	public const string GIFTS_SERVICE = "GiftsService";
	public const string STORE_SERVICE = "StoreService";
	public const string LANGUAGE_SERVICE = "LocalService";
	
	public const string INIT_GAME = "initGame";
	public const string ADDITIONAL_SETUP = "setup";
	public const string SAVE_USER_DATA = "saveUserData";
	public const string SAVE_USER_CURRENCY = "saveUserCurrency";
	public const string CREATE_USER = "createUser";
	public const string CREATE_FB_USER = "createFbUser";
	public const string FB_MERGE = "fbMerge";
	public const string REMOVE_LIFE = "removeLife";
	public const string GET_LIVES = "getLives";
	public const string ADD_ITEM = "addItem";
	public const string PRE_LEVEL_POWER_UPS = "updatePreLevelPowerups";
	public const string PURCHASE_POWER_UP = "purchasePowerUp";
	public const string ACCEPT_GIFT = "acceptGift";
	public const string PURCHASE_VALUE = "purchaseValue";
	public const string BUY_AREA = "buyArea";
	public const string CLAIM_AREA = "claimArea";
	public const string IOS_PAYMENT = "iosPayment";
	public const string ANDROID_PAYMENT = "androidPayment";
	public const string UPDATE_IN_LEVEL_POWERUPS = "updateInLevelPowerups";
	
	//EVENTS
	public const string END_LEVEL_EVENT = "EndLevelEvent";
	/// <summary>
	/// The event classes return matching string literals from GetName rather than reading these
	/// constants, so each pair must match character for character, including spelling.
	/// </summary>
	public const string CASH_UPDATE_EVENT = "CashUpdateEvent";
	public const string COINS_UPDATE_EVENT = "CoinsUpdateEvent";
	public const string GIFT_UPDATE_EVENT = "GiftUpdateEvent";
	public const string SCORE_UPDATE_EVENT = "ScoreUpdateEvent";
	public const string EXTRA_BUBBLES_EVENT = "ExtraBubblesEvent";
	public const string PERNAMENT_BOOSTER_BOUGHT_EVENT = "PernamenetBoosterBoughtEvent";
	public const string PERNAMENR_BOOSTER_UNLOCK_EVENT = "PernamenetBoosterUnlockEvent";
	public const string LANG_UPDATE_EVENT = "LangUpdateEvent";
	public const string CHEST_UNLOCK_EVENT = "ChestUnlockEvent";
	public const string LIFE_UPDATE_EVENT = "LifeUpdateEvent";
		
	public const string CONNECTION_PROBLEM_EVENT = "ConnectionProblemEvent";
	
	/// <summary>
	/// Outcome names for a finished level or area.
	/// </summary>
	public const string OUTCOME_LEVEL_COMPLETE = "levelComplete";
	public const string OUTCOME_AREA_COMPLETE = "areaComplete";
	
	/// <summary>
	/// A static mutable flag, false until some code sets it.
	/// </summary>
	public static bool SHOW_NO_BUBBLES_POPUP = false;
	
	/// <summary>
	/// The iOS and Android prefixes differ only in letter case, and each product list below uses
	/// its own platform's prefix.
	/// </summary>
	public const string IOS_PRODUCT_EXTENSION = "com.norsalin.bubbleAge";
	public const string ANDROID_PRODUCT_EXTENSION = "com.norsalin.bubbleage";
	
	public const string COINS_PRODUCT = "coins";
	public const string CASH_PRODUCT = "cash";
	public const string LIFE_PRODUCT = "life";
	
	/// <summary>
	/// 16 ids: coins 0 to 5, cash 0 to 5, life 0 to 3.
	/// </summary>
	public static List<string> IOS_PRODUCTS_IDS = new List<string>
	{
		"com.norsalin.bubbleAge.coins0",
		"com.norsalin.bubbleAge.coins1",
		"com.norsalin.bubbleAge.coins2",
		"com.norsalin.bubbleAge.coins3",
		"com.norsalin.bubbleAge.coins4",
		"com.norsalin.bubbleAge.coins5",
		
		"com.norsalin.bubbleAge.cash0",
		"com.norsalin.bubbleAge.cash1",
		"com.norsalin.bubbleAge.cash2",
		"com.norsalin.bubbleAge.cash3",
		"com.norsalin.bubbleAge.cash4",
		"com.norsalin.bubbleAge.cash5",
		
		"com.norsalin.bubbleAge.life0",
		"com.norsalin.bubbleAge.life1",
		"com.norsalin.bubbleAge.life2",
		"com.norsalin.bubbleAge.life3"
	};
	
	/// <summary>
	/// 14 ids: coins 0 to 4, cash 0 to 4, life 0 to 3. The same position does not name the same
	/// product on both platforms: index 5 is coins5 on iOS but cash0 here.
	/// </summary>
	public static List<string> ANDROID_PRODUCTS_IDS = new List<string>
	{
		"com.norsalin.bubbleage.coins0",
		"com.norsalin.bubbleage.coins1",
		"com.norsalin.bubbleage.coins2",
		"com.norsalin.bubbleage.coins3",
		"com.norsalin.bubbleage.coins4",
		
		"com.norsalin.bubbleage.cash0",
		"com.norsalin.bubbleage.cash1",
		"com.norsalin.bubbleage.cash2",
		"com.norsalin.bubbleage.cash3",
		"com.norsalin.bubbleage.cash4",
		
		"com.norsalin.bubbleage.life0",
		"com.norsalin.bubbleage.life1",
		"com.norsalin.bubbleage.life2",
		"com.norsalin.bubbleage.life3"
	};
		
	/// <summary>
	/// Six two-letter language codes.
	/// </summary>
	public static List<string> ALOWABLE_LANGUAGES = new List<string> 
	{
		"en",
		"de",
		"es",
		"fr",
		"it",
		"tr"
	};
	
	
	
}
