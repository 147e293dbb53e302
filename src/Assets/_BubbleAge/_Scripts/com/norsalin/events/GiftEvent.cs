/*
 * Event carrying a gift number, named GiftUpdateEvent.
 */
using UnityEngine;

public class GiftEvent : IEvent {
	
	public int giftToAdd;
	
	public GiftEvent (int giftNumber) {
		giftToAdd = giftNumber;
	}
	
	public string GetName () {
		return "GiftUpdateEvent";
	}
}
