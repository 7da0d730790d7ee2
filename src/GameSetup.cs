using UnityEngine;

/// <summary>
/// Sits in the main menu scene: loads the levels, the dictionary and the saved hints once a run.
/// </summary>
public class GameSetup : MonoBehaviour
{
    static bool loaded;

    void Awake()
    {
        if (loaded)
        {
            return;
        }
        loaded = true;
        DictionaryManager.Setup();
        LevelManager.Setup();
        HintManager.Load();
    }
}
