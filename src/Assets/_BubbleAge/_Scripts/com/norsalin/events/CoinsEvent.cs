/*
 * Event carrying a number of coins to add, named CoinsUpdateEvent.
 */
using UnityEngine;

public class CoinsEvent : IEvent {
	
	public int coinsToAdd;
	
	public CoinsEvent (int coins) {
		coinsToAdd = coins;
	}
	
	public string GetName () {
		return "CoinsUpdateEvent";
	}
}
