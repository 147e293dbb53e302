/*
 * Holds a friend's profile and scores from an AMF object. fillData copies the fields and then
 * parses the comma-separated highScores string into highScoresList.
 */
using System;
using Amf;
using System.Collections.Generic;

public class FriendData:BaseData
{
   public string userId;
   public string username;
   public string photoPath;
   public double overallScore;
   public string highScores;
   public int maxLevel;
   public bool isFriend;
   public List<int> highScoresList = new List<int>();

   public FriendData()
   {
   }

   protected override void fillData(Amf3Object data)
   {
      userId = (string)data["userId"];
      username = (string)data["username"];
      photoPath = (string)data["photoPath"];
      // Going through ToString and Parse accepts a boxed int or a boxed double alike, whereas a
      // direct cast would demand one exact type.
      overallScore = double.Parse( data["overallScore"].ToString());
      highScores = (string)data["highScores"];
      maxLevel = int.Parse(data["maxLevel"].ToString());
      isFriend = (bool)data["isFriend"];
      parseHighScores();
   }
   /// <summary>
   /// "120-3,340-2," gives [120, 340]: only the part before '-' is kept, and empty segments, such
   /// as the one after a trailing comma, are skipped. Entries are appended, so a second call adds
   /// the same scores again.
   /// </summary>
   public void parseHighScores()
   {
      string[] splited = highScores.Split(',');

      foreach (string score in splited)
      {
         if (score.Length > 0)
         {
            string[] singleScore = score.Split('-');
            highScoresList.Add(int.Parse(singleScore[0]));
         }
      }
   }
   public override string ToString()
   {
      return "Name: " + username + " , max level: " + maxLevel;

   }
}
