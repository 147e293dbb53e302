/*
 * Event carrying a message string, named ConnectionProblemEvent.
 */
using UnityEngine;

public class ConnectionProblemEvent : IEvent {
	
	public string messageToSend;
	
	public ConnectionProblemEvent (string message) {
		messageToSend = message;
	}
	
	public string GetName () {
		return "ConnectionProblemEvent";
	}
}
