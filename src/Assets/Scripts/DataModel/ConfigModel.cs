/*
 * Holds game configuration: the four parsed config objects, level and area tables keyed by int,
 * and billing flags with a product map keyed by string. The tables are handed in through
 * write-only setters and read back through GetLevel and GetArea, both of which go through the
 * inherited getData. The billing flags start false and the product map starts empty.
 */
using System.Collections.Generic;
using UnityEngine;



public class ConfigModel : BaseModel
{
   private Dictionary<int, BaseData> _levels;
   private Dictionary<int, BaseData> _areas;

   public AppConfigData appConfig;
   public GameConfigData gameConfig;
   public BubblesConfigData bubblesConfig;
   public StoreConfigData storeConfig;

   public bool isBillingSupported = false;
   public bool isProductToConsume = false;
   public Dictionary<string, GoogleSkuInfo> mobileProducts = new Dictionary<string, GoogleSkuInfo>();
      
   public ConfigModel(string name) : base(name)
   {
   }
   /// <summary>
   /// Callers number levels from 1 but the table is keyed from 0, so GetLevel(1) reads key 0 and
   /// GetLevel(12) reads key 11. The as-cast yields null if the stored entry is not a LevelData.
   /// </summary>
   public LevelData GetLevel(int level)
   {
     return getData (level - 1, _levels) as LevelData;
   }

   /// <summary>
   /// Areas use the number exactly as given, with no shift, so GetArea(0) reads key 0.
   /// </summary>
   public AreaData GetArea(int area)
   {
      return getData(area, _areas) as AreaData;
   }



   public Dictionary<int, BaseData> Levels { set { _levels = value; } }
   public Dictionary<int, BaseData> Areas { set { _areas = value; } }
   /// <summary>
   /// Reads _levels directly, so the Levels setter must have run first or this throws a
   /// NullReferenceException.
   /// </summary>
   public int LevelsNumber
   {
      get
      {
         return _levels.Count;
      }
   }


}
