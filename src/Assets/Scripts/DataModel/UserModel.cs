/*
 * Holds the signed-in player's profile: a UserData record filled from an AMF3 object, plus
 * per-level high scores and star counts parsed from its highScores string. InitUser must run
 * first; it clears and rebuilds both per-level lists. GetLevelScore and GetLevelStars read those
 * lists by 1-based level. UpdateLevelScore and UpdateLevelStar raise the values as levels are
 * played and recompute the overall score and the star total. The remaining accessors read or write
 * fields of the same UserData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Amf;

public class UserModel : BaseModel {
	/// <summary>
	/// Per-level lists indexed by level minus one, filled in the same loop so that entries at one
	/// index belong to the same level.
	/// </summary>
	private List<int> _highscores = new List<int>();
	private List<int> _stars = new List<int>();
	//user`s friends
	private Dictionary<int,BaseData> _friends;
	private UserData _user = new UserData();
	/// <summary>
	/// Cached sum of _stars, refreshed by InitUser and UpdateLevelStar.
	/// </summary>
	private int _starsNumber;
	
	public bool inviteToShow = false;
	

	public UserModel(string name):base(name)
	{
		
	}
	
	#region Acessors
	public Dictionary<int,BaseData> Friends{
		get {return _friends;}
		set {_friends = value;}
	}

	public string Username{
		get{
			return _user.username;
		}
	}
	
	public int MaxLevel{
		get{
			return _user.maxLevel;
		}
		set{ _user.maxLevel = value;}
	}
	
	public string PhotoPath{
		get{
			return _user.photoPath;
		}
	}

	public int Cash{
		get{
			return _user.cash;
		}
		set {_user.cash = value;}
	}
	
	public int Coins{
		
		get{
			return _user.coins;
		}
		set {
			_user.coins = value;
		}
	}
	
	public int Score{
		get{
			return _user.overallScore;
		}
	}
	
	public int Stars{
		get{
			return _starsNumber;
		}
	}

	public int Treasuers{
		get{
			return _user.treasures;		
		}
		set{ _user.treasures = value;}
	}

	public int SocialValue{
		get{
			return _user.value;		
		}
		set{ _user.value = value;}
	}
	
	public int CurrentLevel{
		get{
			return _user.currentLevel;		
		}
		set{ _user.currentLevel = value;}
	}

	public string Id{
		get{
			return _user.userId;
		}
	}
	#endregion
	
	#region Methods

	public FriendData GetFriend(int index){
		if(_friends==null)
			return null;
		return getData(index,_friends) as FriendData;
	}

	public FriendData GetFriend(string id){
		if(_friends==null)
			return null;
		int length = _friends.Count;
		FriendData item = null;
		for(int i=0;i<length;i++){
			 item = (FriendData)_friends[i];
			if(item.userId == id)
				return item;
		}
		return null;
	}
	
	public int GetLevelStars(int level){
		int index = level - 1;
		// Level 1 maps to index 0. Level 0 or below, or a level past the recorded ones, returns 0
		// instead of reading the list; with 3 entries, level 4 gives 0.
		if(index < 0 || level > _stars.Count)
			return 0;
		return _stars[index];
	}
	
	public int GetLevelScore(int level){
		int index = level - 1;
		if(index < 0 || level > _highscores.Count)
			return 0;
		return _highscores[index];
	}
	
	public void InitUser(Amf3Object data){
		_highscores.Clear();
		_stars.Clear();
		_user.FillData(data);
		// highScores is a comma-separated list of "score-stars" pairs in level order;
		// "1200-2,900-3," gives scores [1200,900] and stars [2,3], and the length check skips the
		// empty piece after the trailing comma.
		string[] levels = _user.highScores.Split(',');
		foreach(string item in levels){
			if(item.Length>0){
				string[] _tmp = item.Split('-');
				_highscores.Add(int.Parse(_tmp[0]));
				_stars.Add(int.Parse(_tmp[1]));
			}
		}
		
		_starsNumber = _stars.Sum();
	}
	
	public void UpdateLevelScore(int score, int level){
		int index = level - 1;
		// A level already in the list keeps the better of the stored and new score; a new level is
		// appended and becomes maxLevel, so the append lands at index level-1 only when levels
		// arrive in order.
		if(index<_highscores.Count)
		{
			_highscores[index] = Math.Max(_highscores[index],score);
		}else{
			_highscores.Add(score);
			_user.maxLevel = level;
		}
		
		// overallScore is always the sum of per-level bests; [1200,900] with level 2 raised to
		// 1000 gives 2200.
		_user.overallScore = _highscores.Sum();
	}
	
	public void UpdateLevelStar(int stars, int level){
		int index = level - 1;
		if(index<_stars.Count)
		{
			_stars[index] = Math.Max(_stars[index],stars);
		}else{
			_stars.Add(stars);
		}
		
		_starsNumber = _stars.Sum();
	}
	#endregion
}
