// Stand-in of the OneSignal push SDK: records the calls in memory; no notification ever arrives.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    public static void Init(string appId, string googleProjectNumber, NotificationReceived onNotification) { }
    public static void SendTag(string key, string value) { Tags[key] = value; }
}
