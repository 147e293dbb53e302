/*
 * Reads one int per bubble, booster and obstacle kind from the associative part of an AMF array
 * and exposes each value through a read-only property. fillData must run before the properties are
 * read; until then each property returns 0.
 */
using System;
using Amf;

/**
 * {"booster_acid":{"ID":"booster_acid","cost":20}, 
 * "obstacle_coconut":{"ID":"obstacle_coconut","hits":6}, 
 * "booster_bomb":{"ID":"booster_bomb","cost":10}, 
 * "booster_disarm":{"ID":"booster_disarm","cost":30}, 
 * "booster_fire":{"ID":"booster_fire","cost":10}, 
 * "ordinary_bubbles_num":{"ID":"ordinary_bubbles_num","hits":8}, 
 * "obstacle_bomb":{"ID":"obstacle_bomb","hits":3}, 
 * "obstacle_doom":{"ID":"obstacle_doom","nb_shots":12}, 
 * "obstacle_rotten":{"ID":"obstacle_rotten","nb_shots":35}, 
 * "obstacle_spider":{"ID":"obstacle_spider","nb_shots":40}, 
 * "booster_meteor":{"ID":"booster_meteor","cost":10}, 
 * "obstacle_mystery":{"ID":"obstacle_mystery"}, 
 * "obstacle_infected_zero":{"ID":"obstacle_infected_zero"}, 
 * "obstacle_spider_nest":{"ID":"obstacle_spider_nest","hits":8}, 
 * "booster_shatter":{"ID":"booster_shatter","cost":10}, 
 * "bubble_random":{"ID":"bubble_random"}, 
 * "obstacle_infected":{"ID":"obstacle_infected","hits":40}, 
 * "obstacle_spawner_colored":{"ID":"obstacle_spawner_colored"}, 
 * "booster_paint":{"ID":"booster_paint","cost":10}, 
 * "booster_lava":{"ID":"booster_lava","cost":15}, 
 * "obstacle_spawner":{"ID":"obstacle_spawner"}, 
 * "obstacle_spider_nest_offset":{"ID":"obstacle_spider_nest_offset","hits":4}, 
 * "booster_shock":{"ID":"booster_shock","cost":10}, 
 * "obstacle_switcher":{"ID":"obstacle_switcher"}, 
 * "obstacle_crystal":{"ID":"obstacle_crystal"}, 
 * "obstacle_half_infected":{"ID":"obstacle_half_infected","hits":20}, 
 * "obstacle_lock":{"ID":"obstacle_lock","nb_shots":10}
 * }
 */
public class BubblesConfigData:BaseData
{
   /// <summary>
   /// _normal comes from ordinary_bubbles_num and _random comes from bubble_random.
   /// </summary>
   private int _normal;
   private int _random;
   /// <summary>
   /// Booster fields, each read from the booster_ key of the same kind; for example, _fireBooster
   /// comes from booster_fire.
   /// </summary>
   private int _bombBooster;
   private int _lavaBooster;
   private int _meteorBooster;
   private int _paintBooster;
   private int _shockBooster;
   private int _shatterBooster;
   private int _fireBooster;
   private int _disarmBooster;
   private int _acidBooster;
   /// <summary>
   /// Obstacle fields, each read from an obstacle_ key. A few names differ from their keys:
   /// _cocountObstacle comes from obstacle_coconut, _fullInfectedObstacle from obstacle_infected
   /// and _zeroInfectedObstacle from obstacle_infected_zero.
   /// </summary>
   private int _cocountObstacle;
   private int _stoneObstacle;
   private int _bombObstacle;
   private int _rottenObstacle;
   private int _switcherObstacle;
   private int _spiderObstacle;
   private int _doomObstabcle;
   private int _mysteryObstacle;
   private int _crystalObstacle;
   private int _lockObstacle;
   private int _zeroInfectedObstacle;
   private int _halfInfectedObstacle;
   private int _fullInfectedObstacle;
   private int _spawnerObstacle;
   private int _colorSpawnerObstacle;
   private int _spiderNestObstacle;
   private int _spiderNestOffsetObstacle;

   public BubblesConfigData()
   {
   }
   /// <summary>
   /// Every read is a direct (int) unbox, so each listed key must hold a boxed int. A value of any
   /// other type stops the fill partway, leaving the fields read so far already set.
   /// </summary>
   protected override void fillData(Amf.Amf3Array data)
   {
      _normal = (int)data.AssociativeArray["ordinary_bubbles_num"];
      _random = (int)(data.AssociativeArray["bubble_random"]);

      _bombBooster = (int)data.AssociativeArray["booster_bomb"];
      _lavaBooster= (int)data.AssociativeArray["booster_lava"];
      _meteorBooster= (int)data.AssociativeArray["booster_meteor"];
      _paintBooster= (int)data.AssociativeArray["booster_paint"];
      _shockBooster= (int)data.AssociativeArray["booster_shock"];
      _shatterBooster= (int)data.AssociativeArray["booster_shatter"];
      _fireBooster= (int)data.AssociativeArray["booster_fire"];
      _disarmBooster= (int)data.AssociativeArray["booster_disarm"];
      _acidBooster= (int)data.AssociativeArray["booster_acid"];

      _cocountObstacle = (int)data.AssociativeArray["obstacle_coconut"];
      _stoneObstacle= (int)data.AssociativeArray["obstacle_stone"];
      _bombObstacle= (int)data.AssociativeArray["obstacle_bomb"];
      _rottenObstacle= (int)data.AssociativeArray["obstacle_rotten"];
      _switcherObstacle= (int)data.AssociativeArray["obstacle_switcher"];
      _spiderObstacle= (int)data.AssociativeArray["obstacle_spider"];
      _doomObstabcle= (int)data.AssociativeArray["obstacle_doom"];
      _mysteryObstacle= (int)data.AssociativeArray["obstacle_mystery"];
      _crystalObstacle= (int)data.AssociativeArray["obstacle_crystal"];
      _lockObstacle= (int)data.AssociativeArray["obstacle_lock"];
      _zeroInfectedObstacle= (int)data.AssociativeArray["obstacle_infected_zero"];
      _halfInfectedObstacle= (int)data.AssociativeArray["obstacle_half_infected"];
      _fullInfectedObstacle= (int)data.AssociativeArray["obstacle_infected"];
      _spawnerObstacle= (int)data.AssociativeArray["obstacle_spawner"];
      _colorSpawnerObstacle= (int)data.AssociativeArray["obstacle_spawner_colored"];
      _spiderNestObstacle= (int)data.AssociativeArray["obstacle_spider_nest"];
      _spiderNestOffsetObstacle = (int)data.AssociativeArray["obstacle_spider_nest_offset"];
   }

   public int AcidBooster
   {
      get
      {
         return _acidBooster;
      }
   }

   public int BombBooster
   {
      get
      {
         return _bombBooster;
      }
   }
  
   public int BombObstacle
   {
      get
      {
         return _bombObstacle;
      }
   }
   

   /// <summary>
   /// Backed by obstacle_coconut.
   /// </summary>
   public int CocountObstacle
   {
      get
      {
         return _cocountObstacle;
      }
   }

   public int ColorSpawnerObstacle
   {
      get
      {
         return _colorSpawnerObstacle;
      }
   }

   public int CrystalObstacle
   {
      get
      {
         return _crystalObstacle;
      }
   }

   public int DisarmBooster
   {
      get
      {
         return _disarmBooster;
      }
   }

   public int DoomObstabcle
   {
      get
      {
         return _doomObstabcle;
      }
   }

   public int FireBooster
   {
      get
      {
         return _fireBooster;
      }
   }

   /// <summary>
   /// Backed by obstacle_infected; the half and zero variants have their own properties.
   /// </summary>
   public int FullInfectedObstacle
   {
      get
      {
         return _fullInfectedObstacle;
      }
   }

   public int HalfInfectedObstacle
   {
      get
      {
         return _halfInfectedObstacle;
      }
   }

   public int LavaBooster
   {
      get
      {
         return _lavaBooster;
      }
   }

   public int LockObstacle
   {
      get
      {
         return _lockObstacle;
      }
   }

   public int MeteorBooster
   {
      get
      {
         return _meteorBooster;
      }
   }

   public int MysteryObstacle
   {
      get
      {
         return _mysteryObstacle;
      }
   }

   /// <summary>
   /// Backed by ordinary_bubbles_num.
   /// </summary>
   public int Normal
   {
      get
      {
         return _normal;
      }
   }

   public int PaintBooster
   {
      get
      {
         return _paintBooster;
      }
   }

   /// <summary>
   /// Backed by bubble_random.
   /// </summary>
   public int Random
   {
      get
      {
         return _random;
      }
   }

   public int RottenObstacle
   {
      get
      {
         return _rottenObstacle;
      }
   }

   public int ShatterBooster
   {
      get
      {
         return _shatterBooster;
      }
   }

   public int ShockBooster
   {
      get
      {
         return _shockBooster;
      }
   }

   public int SpawnerObstacle
   {
      get
      {
         return _spawnerObstacle;
      }
   }

   public int SpiderNestObstacle
   {
      get
      {
         return _spiderNestObstacle;
      }
   }

   public int SpiderNestOffsetObstacle
   {
      get
      {
         return _spiderNestOffsetObstacle;
      }
   }

   public int SpiderObstacle
   {
      get
      {
         return _spiderObstacle;
      }
   }

   public int StoneObstacle
   {
      get
      {
         return _stoneObstacle;
      }
   }

   public int SwitcherObstacle
   {
      get
      {
         return _switcherObstacle;
      }
   }

   /// <summary>
   /// Backed by obstacle_infected_zero.
   /// </summary>
   public int ZeroInfectedObstacle
   {
      get
      {
         return _zeroInfectedObstacle;
      }
   }
}
