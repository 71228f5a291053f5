/*
 * Listeners are kept in one table keyed by event name, each entry holding all its handlers
 * combined into a single delegate. Adding goes through OnListenerAdding. Broadcast looks the name
 * up and calls the entry only when its delegate type matches the broadcast's argument types
 * exactly; otherwise nothing happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

/// <summary>
/// Named broadcast messages with 0, 1 or 2 arguments. The first listener creates the
/// MessengerHelper, which clears all listeners when it is disabled.
/// </summary>
public static class Messenger
{
	private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	private static MessengerHelper helper;

	private static void OnListenerAdding(string eventType, Delegate listener)
	{
		if (helper == null)
		{
			helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		}
		Delegate d;
		// When the name is absent, d stays null and Delegate.Combine returns the listener alone.
		// Handlers under one name must share a signature, or Delegate.Combine throws
		// ArgumentException. A handler added twice runs twice.
		eventTable.TryGetValue(eventType, out d);
		eventTable[eventType] = Delegate.Combine(d, listener);
	}

	public static void AddListener(string eventType, Callback handler)
	{
		OnListenerAdding(eventType, handler);
	}

	public static void AddListener<T>(string eventType, Callback<T> handler)
	{
		OnListenerAdding(eventType, handler);
	}

	public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
	{
		OnListenerAdding(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d) && d is Callback)
		{
			((Callback)d)();
		}
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Delegate d;
		// T is inferred from the argument, so Broadcast("x", 5) checks for Callback<int> and
		// silently skips a Callback<long> listener.
		if (eventTable.TryGetValue(eventType, out d) && d is Callback<T>)
		{
			((Callback<T>)d)(arg1);
		}
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d) && d is Callback<T, U>)
		{
			((Callback<T, U>)d)(arg1, arg2);
		}
	}

	public static void Cleanup()
	{
		eventTable.Clear();
	}
}
