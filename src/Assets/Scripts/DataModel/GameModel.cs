using UnityEngine;
using System.Collections.Generic;
using System;

public class GameModel : BaseModel {
	private Dictionary<string,string> _lang = null;
	private List<GiftRecived> _giftsRecived = new List<GiftRecived>();
	private List<BaseData> _items;
	private List<BaseData> _gifts;
	private List<RandomFriend> _randomFriends;
	 
	public string currentLang = string.Empty;
	/// <summary>
	/// Current timestamp from server.
	/// </summary>
	public double timestamp;
	/// <summary>
	/// Gift cool down.
	/// </summary>
	public double giftTime;
	/// <summary>
	/// UserLives.
	/// </summary>
	public double lives;
	/// <summary>
	/// User maximum lives.
	/// </summary>
	public int maxLives;
	/// <summary>
	/// User free Lives.
	/// </summary>
	public double freeLives;
	/// <summary>
	/// Current level.
	/// </summary>
	public int currentLevel;
	/// <summary>
	/// Has the level been complete.
	/// </summary>
	public bool levelComplete = false;
	/// <summary>
	/// Has the area been complete.
	/// </summary>
	public bool areaComplete = false;

	/// <summary>
	/// Initializes a new instance of the <see cref="GameModel"/> class.
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	public GameModel(string name):base(name)
	{
		
	}

	/// <summary>
	/// Throws while no language table is set; a key that is missing gives an empty string, never
	/// null.
	/// </summary>
	public string GetText(string name){
		if(_lang==null){
			throw new Exception("Lang not defined");	
		}
		string text = null;	
		if(_lang.TryGetValue(name,out text))
		{
			return text;
		}

		return string.Empty;
	}
	
	public ItemData getItem(int item){
		if(_items==null)
			return null;
		// Out-of-range indexes throw; an element that is not an ItemData gives null.
		return _items[item] as ItemData;
	}
	
	public ItemData getItem(string itemName){
		if(_items==null)
			return null;
		
			foreach(BaseData item in _items){
				// The hard cast throws if any entry is not an ItemData, so the list must hold only
				// ItemData.
				if(((ItemData)item).name==itemName)
					return item as ItemData;
			}
		
		
		return null;
	}
	
	public GiftData GetGift(string giftName){
		if(_gifts==null)
			return null;
		
		foreach(BaseData item in _gifts){
			if(((GiftData)item).label==giftName)
				return item as GiftData;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the name of the first item whose level matches, or an empty string when nothing
	/// matches or no items are set.
	/// </summary>
	public string BoosterForLevel(int level){
		if(_items==null)
			return string.Empty;
		
		foreach(BaseData item in _items){
			if(((ItemData)item).level==level)
				return ((ItemData)item).name;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Seconds until lives are full, e.g. maxLives 5, lives 2, timeGap 1800 gives 3 * 1800 = 5400.
	/// The result is negative if lives exceed maxLives.
	/// </summary>
	public int TimeToFullRefill(int timeGap){
		double time = timestamp;
		time += (maxLives - this.lives)*timeGap;
		return (int)(time-timestamp);
	}
	
	public Dictionary<string,string> Language{
		set{
			_lang = value;
		}
	}
	
	public List<BaseData> Items{
		set{
			_items= value;
		}
	}

	public List<BaseData> Gifts{
		set{
			_gifts = value;
		}
	}
	
	public List<GiftRecived> GiftsRecived {
		get {
			return _giftsRecived;
		}
		set {
			_giftsRecived = value;
		}
	}
	
	public List<RandomFriend> RandomFriends {
			get {
				return _randomFriends;
			}
			set {
				_randomFriends = value;
			}
		}
		
		
}
