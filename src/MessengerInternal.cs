using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Whether a broadcast must find a listener for its event.
/// </summary>
public enum MessengerMode {
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

/// <summary>
/// The listener table behind Messenger: each event name keeps its listeners, of any delegate type, in the order
/// they were added.
/// </summary>
public static class MessengerInternal {
    public static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

    public static void AddListener(string eventType, Delegate handler) {
        if (!eventTable.TryGetValue(eventType, out var listeners)) {
            listeners = new List<Delegate>();
            eventTable.Add(eventType, listeners);
        }
        listeners.Add(handler);
    }

    public static void RemoveListener(string eventType, Delegate handler) {
        if (!eventTable.TryGetValue(eventType, out var listeners)) return;
        listeners.Remove(handler);
        // An event whose last listener is gone counts as having none.
        if (listeners.Count == 0) eventTable.Remove(eventType);
    }

    /// <summary>
    /// A snapshot of the event's listeners of delegate type T, so a handler may add or remove listeners while a
    /// broadcast runs.
    /// </summary>
    public static T[] GetInvocationList<T>(string eventType) where T : Delegate =>
        eventTable.TryGetValue(eventType, out var listeners) ? listeners.OfType<T>().ToArray() : new T[0];

    public static void OnBroadcasting(string eventType, MessengerMode mode) {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
            throw new InvalidOperationException("Broadcasting message " + eventType + " but no listener found.");
    }

    public static int TotalListenerCount() => eventTable.Values.Sum(listeners => listeners.Count);
}
