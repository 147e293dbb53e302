/// <summary>
/// Value type carrying one received gift request: request id, quantity, label, sender and receiver
/// names and ids, a timestamp, and two flags set through setSendMode and ResetCounter.
/// </summary>
public struct GiftRecived
{
   public string requestId;
   public int quantity;
   public string label;
   public string reciverName;
   public string reciverId;
   public string senderName;
   public string senderId;
   public bool resendGift;
   public bool resetCounter;
   public int timeStamp;
   public override string ToString()
   {
      return "Request id: " + requestId + " ,from: " + senderName + " (" + senderId + ")";
   }
   /// <summary>
   /// Because this is a struct, calling the method on a copy, such as an element read from a list,
   /// changes only that copy.
   /// </summary>
   public void setSendMode(bool mode)
   {
      resendGift = mode;
   }
   public void ResetCounter(bool mode)
   {
      resetCounter = mode;
   }
}
