/*
 * Event carrying a booster name, identified as PernamenetBoosterBoughtEvent.
 */
using UnityEngine;

public class PernamentBoosterEvent : IEvent {
	
	public string boosterName;
	
	public PernamentBoosterEvent (string name) {
		boosterName = name;
	}
	
	public string GetName () {
		return "PernamenetBoosterBoughtEvent";
	}
}
