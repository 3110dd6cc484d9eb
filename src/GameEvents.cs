/*
 * Keeps one multicast Action per GameEvent: RegisterEvent appends a handler, TriggerEvent invokes
 * whatever is registered, and UnregisterAllEvents drops every handler at once.
 */
using System;
using System.Collections.Generic;

public static class GameEvents
{
	private static Dictionary<GameEvent, Action> events = new Dictionary<GameEvent, Action>();

	public static void RegisterEvent(GameEvent gameEvent, Action action)
	{
		Action registered;
		events.TryGetValue(gameEvent, out registered);
		events[gameEvent] = registered + action;
	}

	public static void TriggerEvent(GameEvent gameEvent)
	{
		Action action;
		if (events.TryGetValue(gameEvent, out action) && action != null)
		{
			action();
		}
	}

	public static void UnregisterAllEvents()
	{
		events.Clear();
	}
}
