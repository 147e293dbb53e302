/*
 * Event carrying a count of bubbles to add, named ExtraBubblesEvent.
 */
using UnityEngine;

public class ExtraBubblesEvent : IEvent {
	
	public int bubblesToAdd;
	
	public ExtraBubblesEvent (int bubbles) {
		bubblesToAdd = bubbles;
	}
	
	public string GetName () {
		return "ExtraBubblesEvent";
	}
}
