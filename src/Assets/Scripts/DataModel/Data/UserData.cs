/*
 * Holds the player's profile, progress and currency from an AMF object. Each int is unboxed
 * directly, so it must arrive as a boxed int. highScores is kept as the raw string, without the
 * parsing that FriendData applies.
 */
using Amf;



public class UserData:BaseData
{
   public string userId;
   public string username;
   public string photoPath;
   public int currentLevel;
   public int maxLevel;
   public int overallScore;
   public int coins;
   public int cash;
   public string highScores;
   public int treasures;
   public int value;


   public UserData()
   { 
   }

   protected override void fillData(Amf3Object data)
   {
      userId = (string)data["userId"];
      username = valid<string>((string)data["username"]);
      photoPath = valid<string>((string)data["photoPath"]);
      currentLevel = (int)data["currentLevel"];
      maxLevel = (int)data["maxLevel"];
      overallScore = (int)data["overallScore"];
      coins = (int)data["coins"];
      cash = (int)data["cash"];
      highScores = (string)data["highScores"];
      treasures = (int)data["treasures"];
      value = (int)data["value"];
   }
}
