/*
 * Reports gameplay and purchase events to the Flurry analytics service and echoes each event name
 * to the Unity console. Every public method follows the same pattern: build an event name,
 * sometimes add a LEVEL parameter taken from SaveData, then pass them to one of the protected
 * wrappers that call FlurryAndroid. StartSession opens the analytics session with an API key read
 * from Setting, and EndSession closes it. Arcade play is tracked as a timed event that
 * OnAracdeStart begins and OnAracdeEnd ends under the same name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static and the class holds no fields, so instances carry no state.
/// </summary>
public class FlurryLogger
{
    public FlurryLogger()
    {
    }

    public static void StartSession()
    {
        // The API key is read from the settings store on each call under the path
        // "/setting/flurry/api_key".
        startSession(Setting.instance.GetStringValue("/setting/flurry/api_key"));
    }

    public static void EndSession()
    {
        endSession();
    }

    public static void OnArcadeGoalFailed(int situationIndex)
    {
        // The index is part of the event name, not a parameter, so each situation is counted as a
        // separate event; situationIndex 3 gives "ARCADE_GOAL_FAILED_3".
        string eventName = "ARCADE_GOAL_FAILED_" + situationIndex;
        logEvent(eventName, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnTraningStart(int stage)
    {
        string eventName = "TRAINING_" + stage;
        logEvent(eventName, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyItem(int itemID)
    {
        // A new dictionary is built on each call, so the two Add calls never meet an existing key
        // and cannot throw for a duplicate.
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("ITEM_ID", itemID.ToString());
        // The raw level is appended without banding; level 12 gives "USER_LEVEL_12".
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        string eventName = "BUY_ITEM";
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyCombo(int itemID)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("ITEM_ID", itemID.ToString());
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        string eventName = "BUY_COMBO";
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyGachapon(int itemID)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("ITEM_ID", itemID.ToString());
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        string eventName = "BUY_GACHAPON";
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyLevel()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        string eventName = "BUY_LEVEL";
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyGold(int gold)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        // The amount is joined to the name with no separator, so gold 100 gives the event
        // "BUY_GOLD100" and each amount is counted as its own event.
        string eventName = "BUY_GOLD" + gold;
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyCoco(int cash)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        // The event name uses "BUY_CASH" followed by the amount; cash 50 gives "BUY_CASH50".
        string eventName = "BUY_CASH" + cash;
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnAracdeStart()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        string eventName = "ARCADE";
        // Passing true starts a timed event, which stays open until endTimedEvent is called with
        // the identical name "ARCADE".
        logEventWithParameters(eventName, parameters, true);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnAracdeEnd()
    {
        string eventName = "ARCADE";
        // This string must match the one in OnAracdeStart exactly, or the timed event begun there
        // is not closed.
        endTimedEvent(eventName);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnAracdeMenu()
    {
        string eventName = "ARCADE_MENU";
        logEvent(eventName, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnAracdeRetry()
    {
        string eventName = "ARCADE_RETRY";
        logEvent(eventName, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnModeAracde()
    {
        string eventName = "MODE_ARCADE";
        // The three mode events are logged with isTimed set to true, unlike the menu and retry
        // events.
        logEvent(eventName, true);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnModeTraining()
    {
        string eventName = "MODE_TRAINING";
        logEvent(eventName, true);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnModeMatchup()
    {
        string eventName = "MODE_MATCHUP";
        logEvent(eventName, true);
        Debug.Log("FlurryLogger " + eventName);
    }

    public static void OnBuyEnergyDrink(int energyDrink)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("LEVEL", "USER_LEVEL_" + SaveData.GetLevel());

        // As with gold, the quantity becomes part of the name; energyDrink 5 gives
        // "BUY_ENERGYDRINK5".
        string eventName = "BUY_ENERGYDRINK" + energyDrink;
        logEventWithParameters(eventName, parameters, false);
        Debug.Log("FlurryLogger " + eventName);
    }

    protected static string LevelToString(int level)
    {
        // Groups the given level into bands of ten, so 1–10 gives "A" and 11–20 gives "B".
        // Levels of 0 or less, or above 100, give "?". For example, 101 gives (101+9)/10 = 11.
        switch ((level + 9) / 10)
        {
            case 1:
                return "A";
            case 2:
                return "B";
            case 3:
                return "C";
            case 4:
                return "D";
            case 5:
                return "E";
            case 6:
                return "F";
            case 7:
                return "G";
            case 8:
                return "H";
            case 9:
                return "I";
            case 10:
                return "J";
            default:
                return "?";
        }
    }

    protected static string DictionaryToString(Dictionary<string, string> dict)
    {
        List<string> entries = new List<string>();
        foreach (KeyValuePair<string, string> kvPair in dict) {
            // Each pair becomes "(key:value)", and the pairs are joined with ", " in the
            // dictionary's enumeration order. For example, a single LEVEL entry of "USER_LEVEL_5"
            // gives "(LEVEL:USER_LEVEL_5)", and an empty dictionary gives an empty string.
            entries.Add(string.Format("({0}:{1})", kvPair.Key, kvPair.Value));
        }
        return string.Join(", ", entries.ToArray());
    }

    /// <summary>
    /// These protected wrappers are the only places that call FlurryAndroid, so the event methods
    /// above do not depend on that class directly.
    /// </summary>
    protected static void startSession(string apiKey)
    {
        FlurryAndroid.onStartSession(apiKey);
    }

    protected static void endTimedEvent(string eventName)
    {
        FlurryAndroid.endTimedEvent(eventName);
    }

    protected static void logEvent(string eventName, bool isTimed)
    {
        FlurryAndroid.logEvent(eventName, isTimed);
    }

    protected static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        FlurryAndroid.logEvent(eventName, parameters, isTimed);
    }

    protected static void endSession()
    {
        FlurryAndroid.onEndSession();
    }
}
