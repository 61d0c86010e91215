/*
 * Links game systems through parameterless broadcasts keyed by EventKind. A persistent singleton
 * MonoBehaviour maps each kind to a UnityEvent that is created on first subscription. TriggerEvent
 * invokes every listener added for that kind, while triggering or unsubscribing a kind nobody has
 * subscribed to does nothing. The dictionary exists only after Awake, so subscribing through
 * Instance works once this object has woken.
 */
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
    LOCATION_SWITCHED,
    START_BOOST,
    STOP_BOOST,
    NEW_SLIDE_PACK,
    NEW_SLIDE,
    NEW_SLIDE_CLOSE,
    CUSTOMER_HIT_POOL,
    CUSTOMER_BUS_ARRIVED,
    OPEN_CASTLE_MENU,
    OPEN_ORNAMENT_MENU,
    OPEN_LOCATIONS_MENU,
    OPEN_SETTINGS_MENU,
    OPEN_LEVEL_UP,
    CLOSE_CASTLE_UPGRADES,
    CLOSE_ORNAMENT_MENU,
    CLOSE_LOCATIONS,
    PROFIT_DOUBLED_10MINS,
    PROFIT_DOUBLED_10MINS_ENDED,
    PROFIT_DOUBLED_30SECS,
    PROFIT_DOUBLED_30SECS_ENDED,
    PASSIVE_INCOME_TRIPLED,
    DRONE_AD_WATCHED,
    SHOW_COIN_SPLASH
}

public class EventManager: MonoBehaviour
{
    Dictionary <EventKind, UnityEvent> eventDictionary;
    public static EventManager Instance;

    /// <summary>
    /// Keeps the first instance alive across scene loads; any later copy destroys its GameObject,
    /// so only one set of subscriptions exists.
    /// </summary>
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

    /// <summary>
    /// Listeners get no arguments, so they read any state they need, such as GameManager.Instance,
    /// for themselves.
    /// </summary>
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

    /// <summary>
    /// Removal matches by delegate equality, so it needs the same method on the same target that
    /// was added.
    /// </summary>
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
