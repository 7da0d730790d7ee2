using UnityEngine;

/// <summary>
/// One instance, kept across scenes; a copy in a scene loaded later removes itself.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioSource click;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayClick()
    {
        click.Play();
    }
}
