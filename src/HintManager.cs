/*
 * Keeps a static hint count that starts at 10 and is written to PlayerPrefs "hints" on every
 * change. Load reads it back, with 10 as the default.
 */
using UnityEngine;

public class HintManager {
    private static int hints = 10;

    public static int GetHints() {
        return hints;
    }

    public static void AddHints(int amount) {
    	hints += amount;
        Save();
    }

    /// <summary>
    /// Returns false without changing anything when the count is zero.
    /// </summary>
    public static bool UseHint() {
        if(hints > 0) {
            hints--;
            Save();
            return true;
        }
        return false;
    }

    static void Save() {
        PlayerPrefs.SetInt("hints", hints);
        PlayerPrefs.Save();
    }

    public static void Load() {
    	hints = PlayerPrefs.GetInt("hints", 10);
    }
}
