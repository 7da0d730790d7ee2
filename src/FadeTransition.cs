/*
 * Fades a panel image to transparent when a scene starts, then hides it, and fades it back to
 * opaque before loading another scene. Start stores the latest instance in a static field for
 * FadeOut to use; with none set, FadeOut loads the scene at once. BeginFadeOut keeps the scene
 * name for Load, which Invoke calls once the fade's delay has passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeTransition : MonoBehaviour
{
    public Image panel;

    private string sceneToLoad;
    private static FadeTransition instance;

    /// <summary>
    /// Seconds each fade takes, and also how long to wait before the panel is hidden or the next
    /// scene loads.
    /// </summary>
    float delay = 0.4f;

    public static void FadeOut(string sceneName)
    {
        if (instance != null)
        {
            instance.BeginFadeOut(sceneName);
        }
        else
        {
            Debug.Log("ERR: Tried to fade, but this scene has no fader! Loading scene anyways...");
            if (sceneName != null)
            {
                SceneManager.LoadScene(sceneName);
            }
            else
            {
                Debug.Log("ERR: Could not load scene, name was null!");
            }
        }
    }

    void Start()
    {
        panel.gameObject.SetActive(true);
        panel.CrossFadeAlpha(0.0f, delay, false);
        instance = this;
        StartCoroutine(SetPanelInactiveDelay());
    }

    IEnumerator SetPanelInactiveDelay()
    {
        yield return new WaitForSeconds(delay);
        panel.gameObject.SetActive(false);
    }

    public void BeginFadeOut(string sceneName)
    {
        panel.gameObject.SetActive(true);
        panel.CrossFadeAlpha(1.0f, delay, false);
        sceneToLoad = sceneName;

        if (sceneName != null)
        {
            Invoke("Load", delay);
        }
        else
        {
            Debug.Log("ERR: Could not load scene, name was null!");
        }
    }

    void Load()
    {
        SceneManager.LoadScene(sceneToLoad);
    }
}
