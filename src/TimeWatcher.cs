using System;

/// <summary>
/// Global counters of the game's events (shots, kills, landings), one per element.
/// </summary>
public class TimeWatcher
{
    private static TimeWatcher instance = new TimeWatcher();

    public enum StatElements { NONE, GROUND_TARGETS, AIRCRAFTS, SOLDIERS, SHIPS, NAVAL_LANDING }

    private int[] counts = new int[Enum.GetValues(typeof(StatElements)).Length];

    public static TimeWatcher Instance
    {
        get
        {
            return TimeWatcher.instance;
        }
    }

    /// <summary>
    /// Adds one to the element's count; NONE (a weapon that is not counted) counts nothing.
    /// important is true for the rare events worth telling the player about (a downed aircraft, a
    /// sunk ship, a carrier landing) and false for the frequent ones; it does not change the count.
    /// </summary>
    public void incrementStatistic(StatElements element, bool important)
    {
        if (element != StatElements.NONE)
        {
            this.counts[(int)element]++;
        }
    }

    public int getStatistic(StatElements element)
    {
        return this.counts[(int)element];
    }
}
