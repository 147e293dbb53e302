// a store package: "value-prize" in the store config
public struct PaymentOffer
{
   /// <summary>
   /// The struct default leaves both strings null; assignment copies both fields.
   /// </summary>
   public string value;
   public string prize;
}
