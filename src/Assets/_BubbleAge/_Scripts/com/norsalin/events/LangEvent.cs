/*
 * Event carrying a new language code, named LangUpdateEvent.
 */
using UnityEngine;

public class LangEvent : IEvent {
	
	public string newLang;
	
	public LangEvent (string lang) {
		newLang = lang;
	}
	
	public string GetName () {
		return "LangUpdateEvent";
	}
}
