/*
 * Event carrying a booster name, identified as PernamenetBoosterUnlockEvent.
 */
using UnityEngine;

public class UnlockBoosterEvent : IEvent {
	
	public string boosterName;
	
	public UnlockBoosterEvent (string name) {
		boosterName = name;
	}
	
	public string GetName () {
		return "PernamenetBoosterUnlockEvent";
	}
}
