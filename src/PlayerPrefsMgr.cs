using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's saved per-account settings (party slots, selected items and tabs, battle options,
/// banner end times) on top of PlayerPrefs. It keeps a list of the keys it wrote, so that a new
/// account can drop them all while the device settings saved straight through PlayerPrefs
/// (sound, language, login) stay.
/// </summary>
public static class PlayerPrefsMgr
{
    // PlayerPrefs entry holding the keys written through this class, one per line.
    private const string KeyListKey = "PlayerPrefsMgr.Keys";

    private static List<string> s_Keys;

    private static List<string> Keys
    {
        get
        {
            if (s_Keys == null)
            {
                s_Keys = new List<string>();
                string saved = PlayerPrefs.GetString(KeyListKey, string.Empty);
                if (!string.IsNullOrEmpty(saved))
                    s_Keys.AddRange(saved.Split('\n'));
            }
            return s_Keys;
        }
    }

    private static void Remember(string key)
    {
        if (Keys.Contains(key))
            return;
        Keys.Add(key);
        PlayerPrefs.SetString(KeyListKey, string.Join("\n", Keys.ToArray()));
    }

    public static void SaveValue(string key, int value)
    {
        Remember(key);
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static void SaveValue(string key, string value)
    {
        Remember(key);
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static int LoadValueInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string LoadValueString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        if (Keys.Remove(key))
            PlayerPrefs.SetString(KeyListKey, string.Join("\n", Keys.ToArray()));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// bAll true (the account was deleted) clears every saved preference of the device; false (a
    /// new account was created) clears only the keys saved through this class.
    /// </summary>
    public static void DeleteAll(bool bAll)
    {
        if (bAll)
        {
            PlayerPrefs.DeleteAll();
        }
        else
        {
            for (int i = 0; i < Keys.Count; i++)
                PlayerPrefs.DeleteKey(Keys[i]);
            PlayerPrefs.DeleteKey(KeyListKey);
        }
        Keys.Clear();
        PlayerPrefs.Save();
    }
}
