/*
 * Static holder of the game event list: init stores the given list reference, and getEvents
 * returns it, which is null until init has run.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

[System.Serializable]
public class EventNames 
{
    private static List<GameEventHolder> events;

    public static List<GameEventHolder> getEvents()
    {
        return events;
    }

    public static void init(List<GameEventHolder> gameEvents)
    {
        events = gameEvents;
    }
}
