/*
 * Parses the application config from the associative part of an AMF array into private fields
 * exposed as read-only properties. fillData unboxes the plain numbers directly. It turns three
 * comma-separated strings into lookup tables: tutorials and invites become int dictionaries and
 * chests becomes a list of ChestInfo. It also stores a promo host string. Each property returns
 * its default (0 or null) until fillData has run, and GetChestInfo and chceckTutorialStatus read
 * the parsed tables.
 */
using System;
using System.Collections.Generic;
using Amf;


/**
 * {"free_life_time":36000, 
 * "cash_for_5_day":50, 
 * "coins_for_day":20, 
 * "gift_life_qty":5, 
 * "gift_paint_qty":12, 
 * "invite_display":"45,90,135,180,225,270,315,360,405,450", 
 * "daily_bonus":4000, 
 * "friend_value":20, 
 * "cash_value":60, 
 * "extra_bubbles_price_in_level":5, 
 * "coins_powerup_bonus":60, 
 * "gift_paint_cooldown":3600, 
 * "gift_life_cooldown":3600, 
 * "extra_bubbles_qty_in_level":4, 
 * "max_gifts":15, 
 * "tips_interval":2100, 
 * "chests":"15_1000_50_bomb_1,30_2000_80_shock_3,40_3000_100_paint_3,60_4000_120_flame_3,80_5000_150_meteor_3,100_6000_180_meteor_3,130_7000_250_flame_3,150_8000_300_shock_3,180_9000_350_shock_3,210_10000_500_paint_3,250_10000_800_bomb_5,300_10000_900_flame_5,350_10000_1000_paint_5,400_15000_1500_meteor_5,450_15000_2000_shock_5,500_50000_9000_meteor_10", 
 * "gift_shock_qty":3, 
 * "gift_shock_cooldown":3600}
 */
public class AppConfigData : BaseData
{

   /// <summary>
   /// Each int field takes its value from one associative key in fillData. Some names differ from
   /// their keys: for example, _lifeRefillTime comes from free_life_time and _cashForDays comes
   /// from cash_for_5_day.
   /// </summary>
   private int _friendValue;
   private int _cashValue;
   private int _lifeRefillTime;
   private int _dailyBonus;
   private int _coinsPowerupBonus;
   private int _coinsForDay;
   private int _cashForDays;
   private int _maxGifts;
   private int _tipInterval;
   private int _lifeGiftCooldown;
   private int _paintGiftCooldown;
   private int _shockGiftCooldawn;
   private int _lifeGiftAmount;
   private int _paintGiftAmount;
   private int _shockGiftAmount;

   private int _extraBubblesPriceInLevel;
   private int _extraBubblesQuantityInLevel;

   /// <summary>
   /// Maps tutorial id to level; filled by tutorialStringToDict.
   /// </summary>
   private Dictionary<int, int> _tutorials;
   /// <summary>
   /// Used as a set of invite levels, since every value is 1.
   /// </summary>
   private Dictionary<int, int> _invites;
   private List<ChestInfo> _chests;


   private string _norsalinPromoHost;
	
   public AppConfigData()
   {
   }
	
   public string NorsalinPromoHost {
      get {
         return _norsalinPromoHost;
      }
   }
	
   /// <summary>
   /// Each (int) cast unboxes, so every numeric key must hold a boxed int. A string such as "20"
   /// makes the cast throw, leaving the earlier fields already set.
   /// </summary>
   protected override void fillData (Amf3Array data)
   {
      _friendValue = (int)data.AssociativeArray["friend_value"];
      _cashValue = (int)data.AssociativeArray["cash_value"];
      _lifeRefillTime = (int)data.AssociativeArray["free_life_time"];
      _dailyBonus = (int)data.AssociativeArray["daily_bonus"];
      _coinsPowerupBonus = (int)data.AssociativeArray["coins_powerup_bonus"];
      _coinsForDay = (int)data.AssociativeArray["coins_for_day"];
      _cashForDays = (int)data.AssociativeArray["cash_for_5_day"];
      _maxGifts = (int)data.AssociativeArray ["max_gifts"];
      _tipInterval = (int)data.AssociativeArray["tips_interval"];
		
      _lifeGiftCooldown = (int)data.AssociativeArray["gift_life_cooldown"];
      _paintGiftCooldown = (int)data.AssociativeArray["gift_paint_cooldown"];
      _shockGiftCooldawn = (int)data.AssociativeArray["gift_shock_cooldown"];
      _lifeGiftAmount = (int)data.AssociativeArray["gift_life_qty"];
      _paintGiftAmount = (int)data.AssociativeArray["gift_paint_qty"];
      _shockGiftAmount = (int)data.AssociativeArray["gift_shock_qty"];
      _extraBubblesPriceInLevel = (int)data.AssociativeArray["extra_bubbles_price_in_level"];
      _extraBubblesQuantityInLevel = (int)data.AssociativeArray["extra_bubbles_qty_in_level"];

      _tutorials = tutorialStringToDict((string)data.AssociativeArray["tutorials"]);
      _invites = inviteStringToDict((string)data.AssociativeArray["invite_display"]);

      _chests = chestStringToList((string)data.AssociativeArray["chests"]);
      string _tempPromoHost=(string)data.AssociativeArray["norsalinXpromoHost"];
      // String.Replace swaps every "http:" occurrence for "https:", so an address already using
      // https is left unchanged. The log line prints the value as received, before the swap.
      _norsalinPromoHost=_tempPromoHost.Replace("http:", "https:");
      UnityEngine.Debug.Log("AppConfigData::fillData: promoHost="+_tempPromoHost);
   }
   /// <summary>
   /// Expects comma-separated "key_value" pairs: "1_3,2_7" gives {1:3, 2:7}. A repeated key makes
   /// Dictionary.Add throw. An empty string fails in int.Parse, and a pair without '_' fails on the
   /// missing second index.
   /// </summary>
   private Dictionary<int, int> tutorialStringToDict (string tutorial)
   {
      Dictionary<int, int> result = new Dictionary<int, int> ();
      string[] tutorials = tutorial.Split (',');
      foreach (string t in tutorials) {
         string[] singleTutorial = t.Split ('_');
         result.Add (int.Parse (singleTutorial [0]), int.Parse (singleTutorial [1]));
      }
      return result;
   }
	
   /// <summary>
   /// Reverse lookup that returns the tutorial key whose level equals currentLevel. With {1:3,
   /// 2:7}, a call with 7 returns 2, and 0 means no tutorial is set for that level. If several keys
   /// share a level, which key is returned depends on dictionary enumeration order.
   /// </summary>
   public int chceckTutorialStatus (int currentLevel)
   {
      foreach (KeyValuePair<int,int> pair in _tutorials) {
         if (pair.Value == currentLevel) {
            return pair.Key;
         }
      }
      return 0;
   }
	
   /// <summary>
   /// "45,90,135" becomes {45:1, 90:1, 135:1}, so only the keys carry information. A repeated
   /// number makes Dictionary.Add throw.
   /// </summary>
   private Dictionary<int, int> inviteStringToDict (string invite)
   {
      Dictionary<int, int> result = new Dictionary<int, int> ();
      string[] invites = invite.Split (',');
      foreach (string i in invites) {
         result.Add (int.Parse (i), 1);
      }
      return result;
   }
	
   /// <summary>
   /// Each chest entry is amount_coins_cash_booster, and any further parts are not read.
   /// "15_1000_50_bomb_1" yields amount 15, coins 1000, cash 50 and booster "bomb". An entry with
   /// fewer than four parts throws IndexOutOfRangeException, and list order gives each chest its
   /// index.
   /// </summary>
   private List<ChestInfo> chestStringToList (string chest)
   {
      List<ChestInfo> result = new List<ChestInfo> ();
      string[] chests = chest.Split (',');
      foreach (string c in chests) {
         string[] chestData = c.Split ('_');
         // ChestInfo is a value type, so the list stores a copy of this local with all four fields
         // assigned.
         ChestInfo singleChest;
         singleChest.amount = int.Parse (chestData [0]);
         singleChest.coins = int.Parse (chestData [1]);
         singleChest.cash = int.Parse (chestData [2]);
         singleChest.booster = chestData [3];
			
         result.Add (singleChest);
      }
      return result;
   }

   /// <summary>
   /// chestId is zero-based. An index at or past the end returns a default ChestInfo with zero
   /// amount, coins and cash and a null booster. A negative index passes the check and the list
   /// indexer throws.
   /// </summary>
   public ChestInfo GetChestInfo(int chestId)
   {
      if(_chests.Count>chestId)
      {
	      return _chests[chestId];
      }
      else
      {
	      return new ChestInfo();
      }
      
      
   }
   public int CashValue {
      get {
         return _cashValue;
      }
   }
	
   public int FriendValue {
      get {
         return _friendValue;
      }
   }
	
   public int LifeRefillTime {
      get {
         return _lifeRefillTime;
      }
   }
	
   public int CashForDays {
      get {
         return _cashForDays;
      }
   }
	
   public int CoinsForDay {
      get {
         return _coinsForDay;
      }
   }
	
   public int CoinsPowerupBonus {
      get {
         return _coinsPowerupBonus;
      }
   }
	
   public int DailyBonus {
      get {
         return _dailyBonus;
      }
   }
	
   public int MaxGifts {
      get {
         return _maxGifts;
      }
   }
	
   public int TipInterval {
      get {
         return _tipInterval;
      }
   }
	
   public int LifeGiftAmount {
      get {
         return _lifeGiftAmount;
      }
   }
	
   public int LifeGiftCooldown {
      get {
         return _lifeGiftCooldown;
      }
   }
	
   public int PaintGiftAmount {
      get {
         return _paintGiftAmount;
      }
   }
	
   public int PaintGiftCooldown {
      get {
         return _paintGiftCooldown;
      }
   }
	
   public int ShockGiftAmount {
      get {
         return _shockGiftAmount;
      }
   }
	
   public int ShockGiftCooldawn {
      get {
         return _shockGiftCooldawn;
      }
   }
	
   public Dictionary<int, int> Tutorials {
      get {
         return _tutorials;
      }
   }
	
   public Dictionary<int, int> Invites {
      get {
         return _invites;
      }
   }
	
   /// <summary>
   /// Requires fillData to have run, because _chests is null before that.
   /// </summary>
   public int ChestNumber {
      get {
         return _chests.Count;
      }
   }

   public int ExtraBubblesPriceInLevel
   {
      get
      {
         return _extraBubblesPriceInLevel;
      }
   }

   public int ExtraBubblesQuantityInLevel
   {
      get
      {
         return _extraBubblesQuantityInLevel;
      }
   }
}
