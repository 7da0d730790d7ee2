/*
 * Main menu: shows the XP bar on start, and Play clicks, then fades out into the play scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public XPVisualController xpBar;

    void Start()
    {
        xpBar.Show();
    }

    public void Play()
    {
        SoundManager.Instance.PlayClick();
        FadeTransition.FadeOut("PlayScene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
