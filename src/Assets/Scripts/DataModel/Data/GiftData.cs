/*
 * Holds one gift's timestamp, quantity and label, copied from an AMF object.
 */
using Amf;

public class GiftData:BaseData
{

   public double timestamp;
   public int quantity;
   public string label;


   public GiftData()
   {
   }
   protected override void fillData(Amf3Object data)
   {
      // The timestamp may arrive as a boxed int or a boxed double, and both end up as a double.
      // Any other type makes the cast throw.
      timestamp = data["timestamp"] is int?(int)data["timestamp"]:(double)data["timestamp"];
      quantity = (int)data["quantity"];
      label = (string)data["label"];
   }

   public override string ToString()
   {
      return "Gift: " + label + " , quantity: " + quantity;
   }
}
