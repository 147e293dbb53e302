/*
 * Creates empty data objects from a type-name string. A private constructor registers each name
 * constant against a BaseData subclass, and the static CreateInstance looks the name up and
 * instantiates that type by reflection. The caller then fills the returned object through
 * BaseData.FillData. Of the types shown here, the six value-object types read an Amf3Object and
 * the four config types read an Amf3Array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class BubbleDataFactory
{
   public const string USER = "com.torlatec.bubbleShooter.model.vo.UserVO";
   public const string GIFT = "com.torlatec.bubbleShooter.model.vo.GiftVO";
   public const string LEVEL = "com.torlatec.bubbleShooter.model.vo.LevelVO";
   public const string AREA = "com.torlatec.bubbleShooter.model.vo.AreaVO";
   public const string ITEM = "com.torlatec.bubbleShooter.model.vo.ItemVO";
   public const string FRIEND = "com.torlatec.bubbleShooter.model.vo.FriendVO";

   public const string APP_CONFIG = "com.lorvizo.bubbles.AppCofing";
   public const string GAME_CONFIG = "com.lorvizo.bubbles.GameConfig";
   public const string STORE_CONFIG = "com.lorvizo.bubbles.StoreConfig";
   public const string BUBBLES_CONFIG = "com.lorvizo.bubbles.BubblesConfig";



   /// <summary>
   /// Single shared instance, built on the first CreateInstance call and reused by every later
   /// call.
   /// </summary>
   private static BubbleDataFactory _internal = null;
   private Dictionary<string,Type> _data;
   /// <summary>
   /// Keys must be unique, because Dictionary.Add throws if two constants ever hold the same
   /// string.
   /// </summary>
   private BubbleDataFactory()
   {
      _data = new Dictionary<string, Type>();
      _data.Add(USER, typeof(UserData));
      _data.Add(LEVEL, typeof(LevelData));
      _data.Add(AREA, typeof(AreaData));
      _data.Add(ITEM, typeof(ItemData));
      _data.Add(GIFT, typeof(GiftData));
      _data.Add(FRIEND, typeof(FriendData));

      _data.Add(APP_CONFIG, typeof(AppConfigData));
      _data.Add(GAME_CONFIG, typeof(GameConfigData));
      _data.Add(STORE_CONFIG, typeof(StoreConfigData));
      _data.Add(BUBBLES_CONFIG, typeof(BubblesConfigData));


   }
   /// <summary>
   /// Returns a new, unfilled object for a registered name. An unknown name throws instead of
   /// returning null.
   /// </summary>
   public static BaseData CreateInstance(string name)
   {
      if(_internal == null)
      {
         _internal = new BubbleDataFactory();
      
      }
      Type type;
      if(_internal._data.TryGetValue(name, out type))
      {
         // Activator.CreateInstance needs a public parameterless constructor, and each registered
         // type declares one.
         return Activator.CreateInstance(type) as BaseData;
      }
      else
      {
         throw new Exception("Data type not exist");
      }
   }
}
