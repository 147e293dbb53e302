/// <summary>
/// Plain value holding a chest's amount, coins, cash and booster name.
/// </summary>
public struct ChestInfo
{
   public int amount;
   public int coins;
   public int cash;
   public string booster;
}
