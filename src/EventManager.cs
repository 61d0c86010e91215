using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public enum EventKind
{
    UPDATE_PLAYER_PROGRESS,
    UPGRADE_TICKET,
    UPGRADE_LOBBY_CAPACITY,
    UPGRADE_SPEED,
    UPGRADE_SLIDES,
    UPGRADE_QUEUE_CAPACITY,
    UPGRADE_QUEUE_FREQUENCY,
    UPGRADE_ORNAMENT,
    PLAYER_SOFT_CURRENCY_UPDATED,
    LEVEL_UP,
    LOCATION_SWITCHED
}

public class EventManager: MonoBehaviour
{
    Dictionary <EventKind, UnityEvent> eventDictionary;
    public static EventManager Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<EventKind, UnityEvent>();
        }
    }

    public void StartListening(EventKind eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public void StopListening(EventKind eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public void TriggerEvent(EventKind eventName)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
