/*
 * Event carrying an amount of cash to add, named CashUpdateEvent.
 */
using UnityEngine;

public class CashEvent : IEvent {
	
	public int cashToAdd;
	
	public CashEvent (int cash) {
		cashToAdd = cash;
	}
	
	public string GetName () {
		return "CashUpdateEvent";
	}
}
