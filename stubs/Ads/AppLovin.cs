// Stand-in of the AppLovin SDK: an interstitial never fills; ShowInterstitial sends "LOADFAILED" to the listener object, as the SDK does by message.
using UnityEngine;

public static class AppLovin
{
    static string listenerName;

    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

    public static void ShowInterstitial()
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", "LOADFAILED");
    }
}
