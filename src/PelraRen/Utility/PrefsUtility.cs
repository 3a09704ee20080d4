using UnityEngine;

namespace PelraRen.Utility
{
    /// <summary>
    /// Keys of the preferences the library itself keeps.
    /// </summary>
    public enum BasePref
    {
        ShowSplash,
        VideoIntro
    }

    /// <summary>
    /// Reads and writes the player's preferences; a key never written reads as 0 or "".
    /// </summary>
    public static class PrefsUtility
    {
        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, "");
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
