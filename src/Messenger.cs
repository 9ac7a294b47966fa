/*
 * Routes string-named events to registered handlers through three static front ends that differ
 * only in argument count: none, one T, or a T and a U. Every add, remove and count call is passed
 * straight to MessengerInternal, which holds the listener state all three classes use. Each
 * broadcast first calls MessengerInternal.OnBroadcasting with the event name and mode, then
 * fetches the invocation list for the delegate type matching its arguments and calls each entry in
 * list order. Overloads without a mode pass MessengerInternal.DEFAULT_MODE, and overloads taking a
 * returnCall read Func listeners and hand every result to that callback.
 */
using System;
using System.Linq;
using UnityEngine;

#pragma warning disable 0168

//
// Broadcaster for Messenger
//
public static class Messenger {
    #region debug

    /// <summary>
    /// Returns whatever total MessengerInternal reports; nothing else is kept in this class.
    /// </summary>
    public static int TotalListenerCount() => MessengerInternal.TotalListenerCount();

    #endregion

    #region Add / Remove Listener for Messenger

    /// <summary>
    /// Action listeners are the ones read by Broadcast without a returnCall, while Func listeners
    /// from the next overload are read only by the returnCall overloads.
    /// </summary>
    public static void AddListener(string eventType, Action handler) => MessengerInternal.AddListener(eventType, handler);

    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler) => MessengerInternal.AddListener(eventType, handler);

    public static void RemoveListener(string eventType, Action handler) => MessengerInternal.RemoveListener(eventType, handler);

    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler) => MessengerInternal.RemoveListener(eventType, handler);

    #endregion

    #region Broadcast for Messenger

    /// <summary>
    /// Fills in MessengerInternal.DEFAULT_MODE; every mode-less overload in the three classes does
    /// the same.
    /// </summary>
    public static void Broadcast(string eventType) => Broadcast(eventType, MessengerInternal.DEFAULT_MODE);

    public static void
        Broadcast<TReturn>(string eventType, Action<TReturn> returnCall) => Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);

    // broadcast
    public static void Broadcast(string eventType, MessengerMode mode) {
        // OnBroadcasting runs before the listener list is read, so it is called even when no
        // listener is registered for the event.
        MessengerInternal.OnBroadcasting(eventType, mode);

        // Only listeners stored as plain Action are requested here; Func<TReturn> listeners under
        // the same name are fetched by the returnCall overload.
        var invocationList = MessengerInternal.GetInvocationList<Action>(eventType);
        foreach (var callback in invocationList)
            callback.Invoke();
    }

    // broadcast with return
    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Select is lazy, so handlers run one at a time as the loop pulls them: with handlers A
        // and B the order is A(), returnCall(a), B(), returnCall(b), not both handlers first.
        var invocationList = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType)
                                              .Select(del => del());
        foreach (var state in invocationList)
            returnCall.Invoke(state);
    }

    #endregion
}

//
// Broadcaster for Messenger<T>
//
public static class Messenger<T> {
    #region Add / Remove Listener for Messenger<T>

    /// <summary>
    /// One-argument listeners go through the same MessengerInternal.AddListener as the other two
    /// classes, with Action&lt;T&gt; as the delegate type.
    /// </summary>
    public static void AddListener(string eventType, Action<T> handler) => MessengerInternal.AddListener(eventType, handler);

    public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler) => MessengerInternal.AddListener(eventType, handler);

    public static void RemoveListener(string eventType, Action<T> handler) => MessengerInternal.RemoveListener(eventType, handler);

    public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler) => MessengerInternal.RemoveListener(eventType, handler);

    #endregion

    #region Broadcast for Messenger<T>

    // broadcast
    public static void Broadcast(string eventType, T arg1) => Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);

    // broadcast with return
    public static
        void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall) => Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);

    // broadcast with mode
    public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);

        // The same arg1 is passed to every callback, so if T is a mutable reference type, changes
        // made by one listener are seen by the ones after it.
        var invocationList = MessengerInternal.GetInvocationList<Action<T>>(eventType);
        foreach (var callback in invocationList)
            callback.Invoke(arg1);
    }

    // broadcast with return, mode
    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);

        // As in Messenger, each Func<T, TReturn> runs with arg1 only when the loop reaches it,
        // just before its result goes to returnCall.
        var invocationList = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType)
                                              .Select(del => del(arg1));
        foreach (var state in invocationList)
            returnCall(state);
    }

    #endregion
}

//
// Broadcaster for Messenger<T, U>
//
public static class Messenger<T, U> {
    #region Add / Remove Listener for Messenger<T,U>

    /// <summary>
    /// Mirrors Messenger&lt;T&gt;, using Action&lt;T, U&gt; and Func&lt;T, U, TReturn&gt; as the
    /// delegate types.
    /// </summary>
    public static void AddListener(string eventType, Action<T, U> handler) => MessengerInternal.AddListener(eventType, handler);

    public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler) => MessengerInternal.AddListener(eventType, handler);

    public static void RemoveListener(string eventType, Action<T, U> handler) => MessengerInternal.RemoveListener(eventType, handler);

    public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler) => MessengerInternal.RemoveListener(eventType, handler);

    #endregion

    #region Broadcast for Messenger<T,U>

    // broadcast
    public static void Broadcast(string eventType, T arg1, U arg2) => Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);

    // broadcast with return
    public static void
        Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall) => Broadcast(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);

    // broadcast with mode
    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var invocationList = MessengerInternal.GetInvocationList<Action<T, U>>(eventType);
        foreach (var callback in invocationList)
            callback.Invoke(arg1, arg2);
    }

    // broadcast with return, mode
    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);

        // Each listener is called lazily during the loop, so its result reaches returnCall before
        // the next listener runs.
        var invocationList = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType)
                                              .Select(del => del(arg1, arg2));
        foreach (var state in invocationList)
            returnCall(state);
    }

    #endregion
}
