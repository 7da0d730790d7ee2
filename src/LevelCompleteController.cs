/*
 * Runs the end-of-level panel. Show scales the panel in and fills three parts: the three best-word
 * slots, the missed list and the additional list, built from the level's word dictionary and the
 * words gm reports as played. When the scale-in ends, StartProgressBar either adds XP or reveals
 * the next button. The XP bar reports back through ProgressBarCompleted, which offers a hint claim
 * or the next button. Both choices go through Hide, whose shrink ends in NextLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LevelCompleteController : MonoBehaviour
{
    /// <summary>
    /// Written by Show and read only after the scale-in tween, by StartProgressBar, to decide
    /// whether XP is awarded.
    /// </summary>
    bool firstTimeComplete = true;

    public GameObject levelCompleteGroup;

    public XPVisualController xpVisual;
    public GameObject levelUpGroup;

    public GamePlayManager gm;

    public Text levelCompleteText, bestWordsText1, bestWordsText2, bestWordsText3, additionalWordsText, missedWordsText;

    public GameObject claimButton;
    public GameObject nextGroup;
    public GameObject check1, check2, check3;
    void Start()
    {
        levelCompleteGroup.SetActive(false);
        levelUpGroup.SetActive(false);
        nextGroup.SetActive(false);
    }

    public void Show(bool firstTimeComplete)
    {
        this.firstTimeComplete = firstTimeComplete;

        levelCompleteGroup.SetActive(true);
        levelCompleteGroup.transform.localScale = Vector2.zero;
        // The panel grows from zero to full size over 0.6 s, and StartProgressBar runs only when
        // this tween finishes.
        levelCompleteGroup.transform.DOScale(1, 0.6f).SetEase(Ease.InOutExpo).OnComplete(StartProgressBar);

        levelUpGroup.SetActive(false);
        nextGroup.SetActive(false);

        // xpVisual is given ProgressBarCompleted as its callback; the bool it passes picks the
        // level-up panel or the next button.
        xpVisual.SetCallback(ProgressBarCompleted);
        
        if (!firstTimeComplete)
        {
            levelCompleteText.text = "Previously Completed";
        }
        xpVisual.Show();

        // Get the possible amount of words
        Dictionary<string, List<int[]>> wordsDict = LevelManager.GetWordsDict(LevelManager.CurrentLevel - 1);
        // Candidates start as the words of level CurrentLevel - 1; played words outside that level
        // are appended below, so extra words can also reach the top three.
        List<string> possibleWords = new List<string>();
        foreach (string s in wordsDict.Keys)
        {
            possibleWords.Add(s);
        }

        // Get which words were found
        List<string> wordsFound = gm.GetPlayedWords();
        List<string> foundWords = new List<string>();
        List<string> missedWords = new List<string>();
        // Each level word lands in exactly one of foundWords or missedWords, depending on whether
        // it appears among the played words.
        foreach (string s in wordsDict.Keys)
        {
            if (wordsFound.Contains(s))
            {
                foundWords.Add(s);
            }
            else
            {
                missedWords.Add(s);
            }
        }

        // Extra played words are added only if absent, so possibleWords holds no duplicates.
        foreach (string w in wordsFound)
        {
            if (!possibleWords.Contains(w))
            {
                possibleWords.Add(w);
            }
        }

        // Sort by length of word
        List<string> sortedWords = new List<string>();
        // Selection sort by descending length: each pass takes the first untaken word strictly
        // longer than the best so far, so ties keep list order. Example: [cat, horse, dog] gives
        // [horse, cat, dog].
        for (int i = 0; i < possibleWords.Count; i++)
        {
            int maxLength = 0;
            string longestWord = string.Empty;
            for (int j = 0; j < possibleWords.Count; j++)
            {
                if (possibleWords[j].Length > maxLength && !sortedWords.Contains(possibleWords[j]))
                {
                    maxLength = possibleWords[j].Length;
                    longestWord = possibleWords[j];
                }
            }
            sortedWords.Add(longestWord);
        }

        // put found words above most be found words
        for (int i = 0; i < Mathf.Min(3, sortedWords.Count - 1); i++)
        {
            if (!wordsFound.Contains(sortedWords[i]))
            {
                for (int j = i + 1; j < sortedWords.Count; j++)
                {
                    if (sortedWords[i].Length == sortedWords[j].Length && wordsFound.Contains(sortedWords[j]))
                    {
                        string temp = sortedWords[i];
                        sortedWords[i] = sortedWords[j];
                        sortedWords[j] = temp;
                        break;
                    }
                }
            }
        }


        // Checks and texts are cleared first, so slots beyond sortedWords.Count stay blank and
        // unchecked.
        check1.SetActive(false);
        check2.SetActive(false);
        check3.SetActive(false);

        bestWordsText1.text = string.Empty;
        bestWordsText2.text = string.Empty;
        bestWordsText3.text = string.Empty;

        // A played word shows bold with its check and is removed from wordsFound; an unplayed one
        // shows plain and is removed from missedWords. Either way it won't repeat in the lists
        // below; the next two slots follow the same rule.
        if (sortedWords.Count > 0)
        {
            if (wordsFound.Contains(sortedWords[0]))
            {
                bestWordsText1.text = "<b>" + sortedWords[0].ToUpper() + "</b>";
                wordsFound.Remove(sortedWords[0]);
                check1.SetActive(true);
            }
            else
            {
                bestWordsText1.text = sortedWords[0].ToUpper();
                missedWords.Remove(sortedWords[0]);
            }
        }

        if (sortedWords.Count > 1)
        {
            if (wordsFound.Contains(sortedWords[1]))
            {
                bestWordsText2.text = "<b>" + sortedWords[1].ToUpper() + "</b>";
                wordsFound.Remove(sortedWords[1]);

                check2.SetActive(true);
            }
            else
            {
                bestWordsText2.text = sortedWords[1].ToUpper();
                missedWords.Remove(sortedWords[1]);
            }
        }

        if (sortedWords.Count > 2)
        {
            if (wordsFound.Contains(sortedWords[2]))
            {
                bestWordsText3.text = "<b>" + sortedWords[2].ToUpper() + "</b>";
                wordsFound.Remove(sortedWords[2]);
                check3.SetActive(true);
            }
            else
            {
                bestWordsText3.text = sortedWords[2].ToUpper();
                missedWords.Remove(sortedWords[2]);
            }
        }

        
        // Get missed words text
        string missedWordsString = string.Empty;
        // Up to five missed words, longest first by the same strict-length pick, joined with
        // commas; more than five adds an ellipsis. Example: seven missed words show the five
        // longest, then "...".
        if (missedWords.Count > 0)
        {
            List<string> neededWords = new List<string>();
            for (int i = 0; i < Mathf.Min(5, missedWords.Count); i++)
            {
                int maxLength = 0;
                string longestWord = string.Empty;
                for (int j = 0; j < missedWords.Count; j++)
                {
                    if (missedWords[j].Length > maxLength && !neededWords.Contains(missedWords[j]))
                    {
                        maxLength = missedWords[j].Length;
                        longestWord = missedWords[j];
                    }
                }
                neededWords.Add(longestWord);
            }

            for (int i = 0; i < neededWords.Count; i++)
            {
                missedWordsString += neededWords[i].ToUpper();
                if (i < neededWords.Count - 1)
                {
                    missedWordsString += ", ";
                }
            }
        }
        if (missedWords.Count > 5) {
            missedWordsString += "...";
        }

        missedWordsText.text = missedWordsString;

        // Get extra words
        string additionalWordsString = string.Empty;
        // What remains in wordsFound after the top-three removals, level words or not, in its own
        // order: the first five comma-separated, plus an ellipsis when more remain.
        int num = Mathf.Min(5, wordsFound.Count);
        for (int i = 0; i < num; i++)
        {
            additionalWordsString += wordsFound[i].ToUpper();
            if (i < num - 1)
            {
                additionalWordsString += ", ";
            }
        }
        if (num < wordsFound.Count)
        {
            additionalWordsString += "...";
        }
        additionalWordsText.text = additionalWordsString;
    }

    public void ProgressBarCompleted(bool hasLeveledUp)
    {
        // On level-up the claim button pulses to 1.1 scale and back, one second each way, looping
        // without end; otherwise only the next button appears.
        if (hasLeveledUp)
        {
            levelUpGroup.SetActive(true);

            Sequence seq = DOTween.Sequence();
            {
                seq.Append(claimButton.transform.DOScale(1.1f, 1.0f));
                seq.Append(claimButton.transform.DOScale(1f, 1.0f));
                seq.SetLoops(-1);
            }
        }
        else
        {
            nextGroup.SetActive(true);
        }
    }

    public void Hide()
    {
        // NextLevel runs only when the 0.6 s shrink completes.
        levelCompleteGroup.transform.DOScale(0, 0.6f).SetEase(Ease.InOutExpo).OnComplete(NextLevel);
    }

    public void ClaimLevelUpHint()
    {
        // The button goes at once, so a second tap during the hide cannot claim or load again.
        claimButton.SetActive(false);
        HintManager.AddHints(1);
        SoundManager.Instance.PlayClick();
        Hide();
    }

    IEnumerator DoWaitThenHide(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        levelCompleteGroup.transform.DOScale(0, 0.6f).SetEase(Ease.InOutExpo).OnComplete(NextLevel);
    }

    public void NextLevel()
    {
        // Every exit from this panel ends here, with the ad call made before PlayScene is loaded.
        AdManager.instance.ShowAd();
        SceneManager.LoadScene("PlayScene");
    }

    public void NextButton()
    {
        // The button is hidden before the shrink starts, so a second tap cannot call Hide again.
        nextGroup.SetActive(false);
        SoundManager.Instance.PlayClick();
        Hide();
    }

    private void StartProgressBar()
    {
        // XP equal to gm.totalUses is added only on a first completion; a repeat skips the bar and
        // goes straight to the next button.
        if (firstTimeComplete)
        {
            xpVisual.AddAndShowPoints(gm.totalUses);
        }
        else
        {
            nextGroup.SetActive(true);
        }
    }


    // Update is called once per frame
    void Update()
    {
    }
}
