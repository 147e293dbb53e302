/*
 * Queues events and delivers them later, in Update, to handlers registered by name. DispatchEvent
 * drops an event that has no handler at dispatch time. Update checks again, because handlers may
 * have been removed since. Handlers for one name are combined into one multicast delegate, and the
 * key is removed when its last handler goes. Events dispatched during delivery join the same queue
 * and can be delivered in the same frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EventManager : Singleton<EventManager>
{	
	public bool isLimitQueueProcesing = false;
	public float queueProcessTime;	

	private Queue _eventsQueue = new Queue();

	Dictionary<string, Action<IEvent>> _events = new Dictionary<string, Action<IEvent>>();
	
	public bool AddHandler(string eventName, Action<IEvent> handler)
	{
		if(eventName == null || handler == null)
		{
			return false;
		}
		
		if (!_events.ContainsKey(eventName))
		{
			_events.Add(eventName, null);
		}

		// Adding the same handler twice makes it run twice per event.
		_events[eventName] = (Action<IEvent>)Delegate.Combine(_events[eventName], handler);
		
		return true;
	}
	
	public bool RemoveHandler(string eventName, Action<IEvent> handler)
	{
		if (_events.ContainsKey(eventName))
		{
			_events[eventName] = (Action<IEvent>)Delegate.Remove(_events[eventName], handler);
			
			if(_events[eventName] == null)
		 	{
				_events.Remove (eventName);
			}
			
			return true;
		}
		
		return false;
	}

	public void DispatchEvent(IEvent evt)
	{
		string eventName = evt.GetName();

		if (_events.ContainsKey(eventName))
		{
			_eventsQueue.Enqueue(evt);
		}
	}

	void Update()
	{
		float limit = 0;
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while(_eventsQueue.Count > 0)
		{
			// The elapsed time is measured only after an event runs, so each frame delivers at
			// least one event, and the event that crosses the budget still runs. With
			// queueProcessTime left at 0, this means about one event per frame.
			if(isLimitQueueProcesing == true && limit > queueProcessTime)
			{
				break;
			}

			IEvent evt = _eventsQueue.Dequeue() as IEvent;
			string eventName = evt.GetName();

			if (_events.ContainsKey(eventName))
			{
				_events[eventName].Invoke(evt);
			}

			// skip time limit if queue will process all events
			if(isLimitQueueProcesing == true)
			{
				limit = (float)watch.Elapsed.TotalSeconds;
			}
		}
	}
	
	public void OnApplicationQuit()
	{
		_eventsQueue.Clear();
	}
}
