// Stand-in for PlayerPrefsX (an outside PlayerPrefs helper script, not available here): ints, strings,
// bools (as 0/1) and int arrays (as comma-separated text) over UnityEngine.PlayerPrefs.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
    public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
    public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static string GetString(string key) { return PlayerPrefs.GetString(key); }
    public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
    public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

    // a missing key gives `defaultSize` copies of `defaultValue`
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            int[] def = new int[defaultSize];
            for (int i = 0; i < defaultSize; i++) def[i] = defaultValue;
            return def;
        }
        string s = PlayerPrefs.GetString(key);
        return s.Length == 0 ? new int[0] : Array.ConvertAll(s.Split(','), int.Parse);
    }

    /// <summary>
    /// Arrays are saved as comma-separated text, whereas PlayerPrefsX stores an encoded binary
    /// string, so values written by one cannot be read by the other.
    /// </summary>
    public static void SetIntArray(string key, int[] values) { PlayerPrefs.SetString(key, string.Join(",", values)); }
}
