// Stand-in for the Flurry analytics service (FlurryAgent): prints each call ("Flurry: ...") and keeps the lines; sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Timed events only get "(timed)" in their line and no duration is measured, unlike Flurry, which
/// times them until endTimedEvent.
/// </summary>
public class FlurryAgent
{
    public static readonly FlurryAgent Instance = new FlurryAgent();
    public readonly List<string> log = new List<string>();   // the printed lines, in order

    public void onStartSession(string apiKey) { Print("start session " + apiKey); }
    public void onEndSession() { Print("end session"); }
    public void logEvent(string eventName, Dictionary<string, string> data) { logEvent(eventName, data, false); }
    public void logEvent(string eventName, Dictionary<string, string> data, bool timed)
    {
        Print("event " + eventName + (timed ? " (timed) " : " ") + Format(data));
    }
    public void endTimedEvent(string eventName, Dictionary<string, string> data) { Print("end timed event " + eventName + " " + Format(data)); }

    static string Format(Dictionary<string, string> data)
    {
        return "{" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}";
    }

    void Print(string line)
    {
        line = "Flurry: " + line;
        log.Add(line);
        Console.WriteLine(line);
    }
}
