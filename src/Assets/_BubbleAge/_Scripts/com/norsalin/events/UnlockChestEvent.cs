/*
 * Event carrying a chest number, named ChestUnlockEvent.
 */
using UnityEngine;

public class UnlockChestEvent : IEvent {
	
	public int chestToUnclock;
	
	public UnlockChestEvent (int chest) {
		chestToUnclock = chest;
	}
	
	public string GetName () {
		return "ChestUnlockEvent";
	}
}
