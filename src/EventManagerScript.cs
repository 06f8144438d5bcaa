using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named events with one object payload. A firing calls the handlers listening when it began, so a
/// handler that stops or starts listening from inside its call does not disturb the rest.
/// </summary>
public class EventManagerScript : Singleton<EventManagerScript>
{
    private Dictionary<string, List<Action<object>>> mEvents = new Dictionary<string, List<Action<object>>>();

    protected EventManagerScript()
    {
    }

    public void StartListening(string eventName, Action<object> listener)
    {
        List<Action<object>> listeners;
        if (!mEvents.TryGetValue(eventName, out listeners))
        {
            listeners = new List<Action<object>>();
            mEvents.Add(eventName, listeners);
        }
        listeners.Add(listener);
    }

    public void StopListening(string eventName, Action<object> listener)
    {
        List<Action<object>> listeners;
        if (mEvents.TryGetValue(eventName, out listeners))
        {
            listeners.Remove(listener);
        }
    }

    public void TriggerEvent(string eventName, object payload)
    {
        List<Action<object>> listeners;
        if (mEvents.TryGetValue(eventName, out listeners))
        {
            foreach (Action<object> listener in listeners.ToArray())
            {
                listener(payload);
            }
        }
    }
}
