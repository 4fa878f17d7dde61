// Stand-in for the FlurryAndroid analytics binding and EtceteraTwoBinding's local notifications
// (native plugins, not available here): calls are logged; scheduled notifications are remembered.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey) { Debug.Log("[flurry] start session " + apiKey); }
    public static void onEndSession() { Debug.Log("[flurry] end session"); }
    public static void logEvent(string eventName, bool isTimed) { Debug.Log("[flurry] " + eventName + (isTimed ? " (timed)" : "")); }
    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) { Debug.Log("[flurry] " + eventName + " " + parameters.toJson() + (isTimed ? " (timed)" : "")); }
    public static void endTimedEvent(string eventName) { Debug.Log("[flurry] end timed event " + eventName); }
}

public static class EtceteraTwoBinding
{
    public class LocalNotification { public int secondsFromNow; public string text, action; }

    /// <summary>
    /// Entries stay in this list until cancelAllLocalNotifications is called. Unlike the plugin,
    /// this stub never shows anything when their time comes.
    /// </summary>
    public static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

    public static void cancelAllLocalNotifications() { scheduled.Clear(); Debug.Log("[notifications] cancel all"); }

    public static void scheduleLocalNotification(int secondsFromNow, string text, string action)
    {
        scheduled.Add(new LocalNotification { secondsFromNow = secondsFromNow, text = text, action = action });
        Debug.Log("[notifications] in " + secondsFromNow + " s: " + text);
    }
}
