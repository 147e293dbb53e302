/*
 * Holds one level's number, area, bubble count, columns to win, star list and layout string,
 * copied from an AMF object.
 */
using Amf;
using System.Collections.Generic;

public  class  LevelData:BaseData
{

   public int number;
   public int area;
   public int bubblesNum;
   public int columnsToWin;
   public List<int> stars;
   public string layout;

   public LevelData()
   { 
   }
   protected override void fillData (Amf3Object data)
   {
      number = (int)data["number"];
      area = (int)data["area"];
      bubblesNum = (int)data["bubblesNum"];
      columnsToWin = (int)data["columnsToWin"];
      layout = (string)data["layout"];
      // stars arrives as an AMF array. Its dense part is cast to List<object> and each element is
      // unboxed to int, so [1000, 2500, 4000] becomes a List<int> with the same values in the same
      // order.
      stars = ((List<object>)((Amf3Array)data["stars"]).DenseArray).ConvertAll<int>(
      delegate(object i)
      {
         return (int)i;
      }
      );
   }
   public override string ToString()
   {
      return "Level: " + number + " , Area: " + area;
   }
}
