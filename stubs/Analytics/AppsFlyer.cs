// Stand-in of the AppsFlyer SDK: records the events in memory and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> Calls = new List<string>();

    public static void setCurrencyCode(string currencyCode) { Calls.Add("setCurrencyCode:" + currencyCode); }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { Calls.Add(eventName); }
}

public static class AFInAppEvents
{
    public const string PURCHASE = "af_purchase";
    public const string REVENUE = "af_revenue";
    public const string CURRENCY = "af_currency";
}
