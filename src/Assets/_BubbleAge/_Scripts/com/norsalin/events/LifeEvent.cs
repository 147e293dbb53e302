/*
 * Event with no payload, identified only as LifeUpdateEvent.
 */
using UnityEngine;

public class LifeEvent : IEvent {
	
	public LifeEvent () {
	}
	
	public string GetName () {
		return "LifeUpdateEvent";
	}
}
