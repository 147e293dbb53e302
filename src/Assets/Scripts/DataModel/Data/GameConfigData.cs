/*
 * Parses gameplay tuning values from the associative part of an AMF array into private ints
 * exposed as read-only properties, plus the pots list. Values go through Convert.ToInt32, so each
 * may arrive as a number or as a numeric string, as in the sample above.
 */
using System;
using Amf;
using System.Collections.Generic;


/**
 * 
 * {"drops_for_acid_bubble":"20", 
 * "great_pop":"100", 
 * "repair_price":"15", 
 * "good_pop":"0", 
 * "bomb_time":"30", 
 * "awesome_pop":"400", 
 * "multiplier_step":2, 
 * "eat_bubble_score":"10", 
 * "multiplier_base":10, 
 * "great_drop":"1", 
 * "pots":"0_500,1_1000,2_2000", 
 * "good_drop":"0", 
 * "awesome_drop":"3", 
 * "drops_for_free_bubble":"10", 
 * "drops_for_free_bubble_booster":"10"}
 * 
 */

public class GameConfigData:BaseData
{
   /// <summary>
   /// Read from the drops_for_ keys.
   /// </summary>
   private int _acidBubbleDrop;
   private int _freeBubbleDrop;
   private int _freeBubbleBoosterDrop;

   /// <summary>
   /// _goodDrop, _greatDrop and _aweasomeDrop come from good_drop, great_drop and awesome_drop. The
   /// pop trio below follows the same pattern with the _pop keys.
   /// </summary>
   private int _goodDrop;
   private int _greatDrop;
   private int _aweasomeDrop;

   private int _goodPop;
   private int _greatPop;
   private int _aweasomePop;

   private int _bombTime;
   private int _repairPrice;

   private int _eatBubbleScore;

   private List<int> _potsScore;

   /// <summary>
   /// The Level pair comes from the extra_bubbles_*_in_level keys and the End pair from the
   /// *_on_end keys.
   /// </summary>
   private int _extraBubblePriceLevel;
   private int _extraBubbleNumberLevel;
   private int _extraBubblePriceEnd;
   private int _extraBubbleNumberEnd;

   /// <summary>
   /// Read from multiplier_base and multiplier_step.
   /// </summary>
   private int _baseMultiplier;
   private int _stepMultiplier;

   /// <summary>
   /// Read from max_rows, max_columns and max_visible_rows.
   /// </summary>
   private int _maxRows;
   private int _maxColumns;

   private int _maxVisibleRows;

   public GameConfigData()
   {
   }
   /// <summary>
   /// Convert.ToInt32 turns a null value into 0 and throws FormatException on a non-numeric string.
   /// A failure stops the fill with the earlier fields already set.
   /// </summary>
   protected override void fillData(Amf.Amf3Array data)
   {
      _acidBubbleDrop = Convert.ToInt32(data.AssociativeArray["drops_for_acid_bubble"]);
      _freeBubbleDrop = Convert.ToInt32(data.AssociativeArray["drops_for_free_bubble"]);
      _freeBubbleBoosterDrop = Convert.ToInt32(data.AssociativeArray["drops_for_free_bubble_booster"]);

      _goodDrop= Convert.ToInt32(data.AssociativeArray["good_drop"]);
      _greatDrop= Convert.ToInt32(data.AssociativeArray["great_drop"]);
      _aweasomeDrop= Convert.ToInt32(data.AssociativeArray["awesome_drop"]);

      _goodPop= Convert.ToInt32(data.AssociativeArray["good_pop"]);
      _greatPop= Convert.ToInt32(data.AssociativeArray["great_pop"]);
      _aweasomePop= Convert.ToInt32(data.AssociativeArray["awesome_pop"]);

      _eatBubbleScore= Convert.ToInt32(data.AssociativeArray["eat_bubble_score"]);

      // Unlike the other values, pots is cast to string directly, so it must arrive as a string.
      _potsScore= stringToPotScore((string)(data.AssociativeArray["pots"]));

      _bombTime= Convert.ToInt32(data.AssociativeArray["bomb_time"]);
      _repairPrice= Convert.ToInt32(data.AssociativeArray["repair_price"]);

      _extraBubblePriceLevel = Convert.ToInt32(data.AssociativeArray["extra_bubbles_price_in_level"]);
      _extraBubbleNumberLevel = Convert.ToInt32(data.AssociativeArray["extra_bubbles_qty_in_level"]);
      _extraBubblePriceEnd= Convert.ToInt32(data.AssociativeArray["extra_bubbles_price_on_end"]);
      _extraBubbleNumberEnd= Convert.ToInt32(data.AssociativeArray["extra_bubbles_qty_on_end"]);

      _baseMultiplier = Convert.ToInt32(data.AssociativeArray["multiplier_base"]);
      _stepMultiplier =Convert.ToInt32(data.AssociativeArray["multiplier_step"]); 

      _maxRows = Convert.ToInt32(data.AssociativeArray["max_rows"]);
      _maxColumns = Convert.ToInt32(data.AssociativeArray["max_columns"]);
      _maxVisibleRows = Convert.ToInt32(data.AssociativeArray["max_visible_rows"]);
   }

   /// <summary>
   /// Keeps only the part after '_' in each comma-separated entry, so "0_500,1_1000,2_2000" gives
   /// [500, 1000, 2000]. The leading number is ignored and list position serves as the index. An
   /// entry without '_' throws IndexOutOfRangeException.
   /// </summary>
   private List<int> stringToPotScore(string data)
   {
      string[] splitted=data.Split(',');
      string[] floatingDataSplit;
      List<int> result=new List<int>();
      foreach(string text in splitted)
      {
         floatingDataSplit=text.Split('_');
         result.Add(int.Parse(floatingDataSplit[1]));
      }
      return result;
   }

   public int AcidBubbleDrop
   {
      get
      {
         return _acidBubbleDrop;
      }
   }

   public int FreeBubbleBoosterDrop
   {
      get
      {
         return _freeBubbleBoosterDrop;
      }
   }

   public int FreeBubbleDrop
   {
      get
      {
         return _freeBubbleDrop;
      }
   }

   public int EatBubbleScore
   {
      get
      {
         return _eatBubbleScore;
      }
   }

   /// <summary>
   /// Returns the stored list itself, so any change a caller makes shows up here.
   /// </summary>
   public List<int> PotsScore
   {
      get
      {
         return _potsScore;
      }
   }

   public int RepairPrice
   {
      get
      {
         return _repairPrice;
      }
   }

   public int BombTime
   {
      get
      {
         return _bombTime;
      }
   }   

   public int ExtraBubbleNumberEnd
   {
      get
      {
         return _extraBubbleNumberEnd;
      }
   }   
   public int ExtraBubbleNumberLevel
   {
      get
      {
         return _extraBubbleNumberLevel;
      }
   }   
   public int ExtraBubblePriceEnd
   {
      get
      {
         return _extraBubblePriceEnd;
      }
   }   
   public int ExtraBubblePriceLevel
   {
      get
      {
         return _extraBubblePriceLevel;
      }
   }   

   public int GoodDrop
   {
      get
      {
         return _goodDrop;
      }
   }   
   public int GreatDrop
   {
      get
      {
         return _greatDrop;
      }
   }   
   public int AweasomeDrop
   {
      get
      {
         return _aweasomeDrop;
      }
   }   

   public int GoodPop
   {
      get
      {
         return _goodPop;
      }
   }   
   public int GreatPop
   {
      get
      {
         return _greatPop;
      }
   }   
   public int AweasomePop
   {
      get
      {
         return _aweasomePop;
      }
   }   

   public int BaseMultiplier
   {
      get
      {
         return _baseMultiplier;
      }
   }   

   public int StepMultiplier
   {
      get
      {
         return _stepMultiplier;
      }
   }   

   public int MaxColumns
   {
      get
      {
         return _maxColumns;
      }
   }   
   public int MaxRows
   {
      get
      {
         return _maxRows;
      }
   }   
   public int MaxVisibleRows
   {
      get
      {
         return _maxVisibleRows;
      }
   }
}
