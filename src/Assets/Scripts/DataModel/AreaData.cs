/*
 * Holds one map area's number, name, description, coin and cash prizes, value and owned flag.
 * fillData copies each field from an AMF object by direct cast, so every int and bool value must
 * arrive as that exact boxed type or the cast throws.
 */
using Amf;

public class AreaData:BaseData
{
   public int number;
   public string name;
   public string description;
   public int coinPrize;
   public int cashPrize;
   public int value;
   public bool owned;

   public AreaData()
   {
   }

   protected override void fillData(Amf3Object data)
   {
      number = (int)data["number"];
      name = (string)data["name"];
      description = (string)data["description"];
      coinPrize = (int)data["coinPrize"];
      cashPrize = (int)data["cashPrize"];
      value = (int)data["value"];
      owned = (bool)data["owned"];
   }
}
