/*
 * Event named ScoreUpdateEvent that keeps its score in a private field.
 */
using UnityEngine;

public class ScoreEvent : IEvent {
	
	private int newScore;
	
	public ScoreEvent (int score) {
		newScore = score;
	}
	
	public string GetName () {
		return "ScoreUpdateEvent";
	}
}
