/*
 * Holds one item's id, name, description, price, level and quantity, copied from an AMF object.
 */
using Amf;

public class ItemData:BaseData
{

   public int id;
   public string name;
   public string description;
   public int price;
   public int level;
   public int quantity;
   

   public ItemData()
   {

   }

   protected override void fillData(Amf3Object data)
   {
      id = (int)data["id"];
      name = (string)data["name"];
      description = (string)data["description"];
      price = (int)data["price"];
      level = (int)data["level"];
      // Unboxing null to int throws, so a null quantity is turned into 0 first. The other int
      // fields have no such guard.
      if (data["quantity"] == null)
         quantity = 0;
      else
         quantity = (int)data["quantity"];
   }
}
