// Stand-in of the Flurry analytics agent: records the calls in memory and sends nothing.
using System.Collections.Generic;

public class FlurryAgent
{
    public static readonly List<string> Calls = new List<string>();

    public void onStartSession(string apiKey) { Calls.Add("onStartSession"); }
    public void onEndSession() { Calls.Add("onEndSession"); }
    public void logEvent(string eventName) { Calls.Add(eventName); }
    public void logEvent(string eventName, Dictionary<string, string> parameters) { Calls.Add(eventName); }
}
