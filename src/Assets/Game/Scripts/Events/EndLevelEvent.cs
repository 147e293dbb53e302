/*
 * Event holding a level's score and whether the level was completed, identified by the name string
 * "EndLevelEvent".
 */
using UnityEngine;

public class EndLevelEvent : IEvent 
{
	private int levelScore;
	private bool isLevelDone;
	
	public EndLevelEvent(int score, bool levelDone)
	{
		levelScore = score;
		isLevelDone = levelDone;
	}
	
	public string GetName()
	{
		return "EndLevelEvent";
	}
}
