/*
 * Shows one level in the selection grid as completed, current or locked, compared with
 * LevelManager.HighestLevel, and starts play when an unlocked level is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour {

    public Color completedColor;
    public Color lockedColor;
    public Color currentColor;

    public int levelNumber = 1;
    public Text levelText;
    Image im;

    public GameObject lockImg;

    void Awake() {

        im = GetComponent<Image>();
        lockImg.SetActive(false);
    }

    void Start () {
    }

    /// <summary>
    /// Levels below the highest reached are completed, the highest is current, and higher ones are
    /// locked. A locked level hides its number, dims the text to 40% alpha and shows the lock
    /// image.
    /// </summary>
    public void Setup(int levelNum) {
        this.levelNumber = levelNum;
        if (LevelManager.HighestLevel > levelNumber) {
            levelText.text = levelNumber.ToString();
            im.color = completedColor;
            levelText.color = new Color(levelText.color.r, levelText.color.g, levelText.color.b, 1f);
            lockImg.SetActive(false);
        }
        else if (LevelManager.HighestLevel == levelNumber) {
            levelText.text = levelNumber.ToString();
            im.color = currentColor;
            levelText.color = new Color(levelText.color.r, levelText.color.g, levelText.color.b, 1f);
            lockImg.SetActive(false);
        }
        else {
            levelText.text = string.Empty;
            im.color = lockedColor;
            levelText.color = new Color(levelText.color.r, levelText.color.g, levelText.color.b, 0.4f);
            lockImg.SetActive(true);
        }
    }

    public void SelectLevel() {
        
        // Taps are ignored while the list scrolls, and locked levels never load.
        if (!LevelSelectionUI.isScrolling && levelNumber <= LevelManager.HighestLevel) {
            LevelManager.CurrentLevel = levelNumber;
            SceneManager.LoadScene("PlayScene");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
