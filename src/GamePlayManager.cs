/*
 * Builds a letter board from the current level's string grid, lets the player submit chains of
 * tiles as words, and counts down each tile's remaining uses until none are left. Start calls
 * SetupBoard, which creates the tiles in gameBoardData; it then restores the saved uses and played
 * words, but only when the saved grid matches the board size and the current level is the highest
 * one reached. PlayWord joins the letters of the selected tiles and checks the word against
 * DictionaryManager or the level's word list. An accepted word spends a use on each tile, and the
 * grid and word list are saved. Timed coroutines drive the feedback. GetNeighbors defines
 * adjacency on rows offset by half a tile. CheckWin ends the level once no tile has uses left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using DG.Tweening;
using UnityEngine.UI;

public class GamePlayManager : MonoBehaviour {

    /// <summary>
    /// Indexed [row, col] with the same dimensions as the level's string array, so level data,
    /// count arrays and saved grids share indices; cells with no letter stay null.
    /// </summary>
    public Tile[,] gameBoardData;

    public GameObject tilePrefab;

    /// <summary>
    /// Accepted words in the order they were played, each with its tile positions; saved after
    /// every accepted word and replaced by the saved queue when Start restores progress.
    /// </summary>
    private Queue<PlayedWord> playedWords;
    private Queue<string> dictQueue;

    public TextMesh wordDisplay;
    public TextMesh playedWordsDisplay;

    public TextMesh alreadyPlayedMessage;
    public string playedWordsText;

    public TextMesh tooShortMessage;

    public Color correctColor;
    public Color wrongColor;
    public Color alreadyPlayedColor;

    public Text gameOverLevelText;
    public Text hintButtonText;

    public StoreMenuController store;
    public LevelCompleteController lvlComplete;

    public Coroutine showWordCoroutine;

    public AudioSource winSound;
    public AudioSource wrongSound;
    public AudioSource correctSound;

    public GameObject correctBorder;
    public GameObject longWordPopup;
    public GameObject quickWordPopup;

    public TutorialController tut;
    public TooShortController tooShortController;

    public int levelNumber = 1;

    private string currHint = string.Empty;

    public int totalUses;

    private float startTime;
    private int hintsUsed;

    /// <summary>
    /// Tile scale derived from the grid spacing in LoadBoardFrom2DStringArr.
    /// </summary>
    float scale;
    int hintIdx;
    /// <summary>
    /// Counts consecutive two-letter submissions; any other length resets it to zero.
    /// </summary>
    int twoWordsInARow;
    /// <summary>
    /// Time of the last accepted word; it drives the quick-word popup.
    /// </summary>
    float lastWordPlayedTime;

    /// <summary>
    /// Mirrors the persisted "hasSeenTooShortMessage" flag so the first-time too-short panel is
    /// shown once across sessions.
    /// </summary>
    bool hasSeenTooShortMessage;

    private void Start() {
        startTime = Time.time;
        playedWords = new Queue<PlayedWord>();
        playedWordsText = string.Empty;
        alreadyPlayedMessage.gameObject.SetActive(false);
        quickWordPopup.SetActive(false);
        tooShortMessage.gameObject.SetActive(false);
        correctBorder.SetActive(false);
        SetWordDisplayForExplanation();

        hintButtonText.text = "Hint (" + HintManager.GetHints().ToString() + ")";

        longWordPopup.gameObject.SetActive(false);

        // Must run before the restore below, which writes saved uses into the tiles SetupBoard
        // creates.
        SetupBoard();

        if(PlayerPrefs.GetInt("hasSeenTooShortMessage", 0)==0) {
            hasSeenTooShortMessage = false;
        } else {
            hasSeenTooShortMessage = true;
        }

        //check if there are any current grid or playedwords to load
        int[,] grid = LevelManager.GetCurrentGrid();

        //make sure that it is the latest level played
        if (grid!=null&&gameBoardData!=null&&LevelManager.CurrentLevel==LevelManager.HighestLevel&&grid.GetLength(0)==gameBoardData.GetLength(0)&&grid.GetLength(1)==gameBoardData.GetLength(1)) {
            //make sure that the grid has something on it

            bool isZeroGrid = true;

            // A saved grid of all zeros is treated as "nothing saved", so the board keeps the use
            // counts from the level data.
            for(int r=0; r<grid.GetLength(0);r++) {
                for (int c = 0; c < grid.GetLength(1); c++) {
                    if (grid[r,c]>0) {
                        isZeroGrid = false;
                    }
                }
            }

            if(!isZeroGrid) {
                for (int r = 0; r < grid.GetLength(0); r++) {
                    for (int c = 0; c < grid.GetLength(1); c++) {
                        if(gameBoardData[r,c]!=null) {
                            gameBoardData[r,c].SetUses(grid[r,c]);
                        }
                    }
                }
                // Played words are restored only together with a non-empty grid, so used tiles and
                // the played-word list stay consistent.
                playedWords = LevelManager.GetPlayedWords();
            }
        }

        // Read after setup; PlayWord uses it to look up the level's word list and CheckWin uses it
        // for analytics.
        levelNumber = LevelManager.CurrentLevel;



        // The first level opens the tutorial with board touches turned off.
        if (levelNumber==1) {
            Analytics.CustomEvent("Level1Start");
            GetComponent<TouchRaycaster>().SetAcceptTouches(false);
            tut.Show();
        }
    }

    /// <summary>
    /// The button label is refreshed every frame, so hint counts changed elsewhere (store, rewards)
    /// show up without an explicit call.
    /// </summary>
    private void Update() {
        if (HintManager.GetHints() > 0) {
            hintButtonText.text = "Hint (" + HintManager.GetHints().ToString() + ")";
        } else {
            hintButtonText.text = "Get more hints";
        }
    }
	
    /// <summary>
    /// Returns only the word strings, in play order; the same word played on different tiles
    /// appears more than once.
    /// </summary>
    public List<string> GetPlayedWords() {
        List<string> retList = new List<string>();
        foreach(PlayedWord pWord in playedWords) {
            retList.Add(pWord.word);
        }
        return retList;
    }

    //hint current tile
    public void GiveHint() {
        SoundManager.Instance.PlayClick();
        // UseHint spends a hint only when one is left. Otherwise the else branch opens the store
        // instead.
        if (HintManager.UseHint()) {
            hintsUsed++;
            Analytics.CustomEvent("GaveHint");

            print("true");
            Dictionary<string, List<int[]>> words = LevelManager.GetWordsDict(LevelManager.CurrentLevel);

            bool stop = false;

            // Takes the first word, in dictionary enumeration order, that has not been played on
            // these exact tiles and that still has at least one tile with uses remaining.
            foreach (string word in words.Keys) {
                if (!HasPlayedWord(words[word], word)) {
                    foreach (int[] pos in words[word]) {
                        if (gameBoardData[pos[0], pos[1]] != null && gameBoardData[pos[0],pos[1]].uses > 0) {
                            SetHints(words[word]);
                            stop = true;
                            break;
                        }

                    }
                }
                if (stop) {
                    break;
                }
            }
        }
        else {
            // Touches are disabled while the store is open so the board cannot be played behind
            // it.
            store.Show();
            GetComponent<TouchRaycaster>().SetAcceptTouches(false);
        }
    }

    void ShowHint() {
        
    }

    /// <summary>
    /// Each tile gets its index in the word and the word length. Tile coroutines are stopped first
    /// so running tile animations don't override the hint state.
    /// </summary>
    void SetHints(List<int[]> pos) {
        for(int i = 0; i < pos.Count; i++) {
            int[] cell = pos[i];
            if (gameBoardData[cell[0], cell[1]] != null) {
                gameBoardData[cell[0], cell[1]].StopAllCoroutines();
                gameBoardData[cell[0], cell[1]].SetHint(i, pos.Count);
            }
        }
    }

    /// <summary>
    /// A word counts as played only if a stored entry has the same text and every stored position
    /// is in pos; the same word on other tiles is allowed.
    /// </summary>
    private bool HasPlayedWord(List<int[]> pos, string word) {
        foreach(PlayedWord pw in playedWords) {
            if (pw.Compare(word, pos)) {
                return true;
            }
        }
        return false;
    }

    private void RemoveHints() {
        for (int r = 0; r < gameBoardData.GetLength(0); r++) {
            for (int c = 0; c < gameBoardData.GetLength(1); c++) {
                if (gameBoardData[r, c] != null) {
                    gameBoardData[r, c].RemoveHint();
                }
            }
        }
    }

    /// <summary>
    /// Letters are joined in queue order and pos is built in parallel, so pos[i] is the cell of the
    /// i-th letter; a tile that is not on the board yields {-1,-1}.
    /// </summary>
    public bool PlayWord(Queue<Tile> queue) {
        string word = string.Empty;

        List<int[]> pos = new List<int[]>();

        foreach (Tile tile in queue) {
            word += tile.letter;

            pos.Add(FindTilePos(tile));
        }

        alreadyPlayedMessage.gameObject.SetActive(false);
        tooShortMessage.gameObject.SetActive(false);
        correctBorder.SetActive(false);

        bool wordExists;

        // A word is accepted if it is in the global dictionary or in this level's word list, so
        // level-specific words need not be in the dictionary.
        if (DictionaryManager.IsWord(word)||LevelManager.GetWordsDict(levelNumber).ContainsKey(word)) {
            wordExists = true;
        }
        else {
            wordExists = false;
        }

        bool wasCorrect = false;

        // Stops every pending feedback coroutine on this component, including the pending
        // word-text reset, so each submission restarts the timers. The popups are hidden right
        // after because their hide coroutines were just cancelled.
        StopAllCoroutines();
        quickWordPopup.gameObject.SetActive(false);
        longWordPopup.gameObject.SetActive(false);

        // Only words longer than two letters, known, and not yet played on these tiles are scored.
        if (word.Length > 2 && wordExists && !HasPlayedWord(pos, word)) {
            foreach (Tile tile in queue) {
                RemoveHints();
                tile.UseTile();

                // The grid snapshot is rebuilt and saved after each tile's use is spent, so the
                // last save in the loop holds the final uses.
                int[,] grid = new int[gameBoardData.GetLength(0),gameBoardData.GetLength(1)];

                for (int r=0; r<grid.GetLength(0); r++) {
                    for(int c = 0; c < grid.GetLength(1); c++) {
                        if(gameBoardData[r,c]!=null) {
                            grid[r,c] = gameBoardData[r,c].uses;
                        }
                    }
                }

                LevelManager.SaveCurrentGrid(grid);
            }

            // Saved with its positions so HasPlayedWord can tell repeats of the same path from new
            // paths.
            playedWords.Enqueue(new PlayedWord(word, pos));
            LevelManager.SavePlayedWords(playedWords);

            wordDisplay.color = correctColor;

            wasCorrect = true;

            correctSound.Play();

            StartCoroutine(ShowCorrectBorder());

            // A long-word popup takes priority. For example, a 4-letter word 1.5 s after the
            // previous accepted word gets the quick popup, but a 5-letter word shows only the
            // long-word popup.
            if (word.Length>=5) {
                longWordPopup.gameObject.SetActive(true);
                longWordPopup.transform.localScale = Vector3.zero;
                longWordPopup.transform.DOScale(1, 0.75f).SetEase(Ease.OutElastic);
                StartCoroutine(HideLongWordPopup());
            }
            else if (Time.time-lastWordPlayedTime<2f) {
                quickWordPopup.gameObject.SetActive(true);
                quickWordPopup.transform.localScale = Vector3.zero;
                quickWordPopup.transform.DOScale(1, 0.75f).SetEase(Ease.OutElastic);
                StartCoroutine(HideQuickWordPopup());
            }
            // Updated only on accepted words, so rejected attempts in between do not break a quick
            // streak.
            lastWordPlayedTime = Time.time;
        }
        else if (word.Length>2&&wordExists) {
            // A valid word already played on these tiles gets its own color and message, and no
            // sound.
            wordDisplay.color = alreadyPlayedColor;
            StartCoroutine(ShowAlreadyPlayedText());
        }
        else if (word.Length==2&&wordExists) {
            // A real two-letter word is marked wrong but without the wrong sound; the too-short
            // handling below explains it.
            wordDisplay.color = wrongColor;
        }
        else {
            wrongSound.Play();
            wordDisplay.color = wrongColor;
        }

        // Every two-letter submission flashes the too-short text. The panel opens on the first
        // two-letter word ever (the flag is then persisted). After that it opens on every third in
        // a row: counts 1, 2, 3 trigger it at 3 and reset to 0.
        if (word.Length == 2) {
            twoWordsInARow++;
            StartCoroutine(ShowTooShortText());

            if (twoWordsInARow>0 && !hasSeenTooShortMessage) {
                tooShortController.Show();
                twoWordsInARow = 0;
                hasSeenTooShortMessage = true;
                PlayerPrefs.SetInt("hasSeenTooShortMessage", 1);
            } else {
                if(twoWordsInARow > 2) {
                    tooShortController.Show();
                    twoWordsInARow = 0;
                }
            }

        }
        else {
            twoWordsInARow = 0;
        }

        // Kept in a public field so other code can stop the pending text reset.
        showWordCoroutine = StartCoroutine(WaitThenHideWordText());
        return wasCorrect;
    }

    IEnumerator HideLongWordPopup() {
        yield return new WaitForSeconds(1);
        longWordPopup.gameObject.SetActive(false);
    }

    IEnumerator HideQuickWordPopup() {
        yield return new WaitForSeconds(1);
        quickWordPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each feedback coroutine shows its object for about one second; PlayWord's StopAllCoroutines
    /// can cut it short.
    /// </summary>
    IEnumerator ShowCorrectBorder() {
        correctBorder.SetActive(true);
        yield return new WaitForSeconds(1f);
        correctBorder.SetActive(false);
    }

    IEnumerator ShowTooShortText() {
        tooShortMessage.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        tooShortMessage.gameObject.SetActive(false);
    }

    IEnumerator WaitThenHideWordText() {
        yield return new WaitForSeconds(1);
        SetWordDisplayForExplanation();
    }

    /// <summary>
    /// The larger font is for a word being spelled; the smaller one fits the instruction text
    /// restored after each submission.
    /// </summary>
    public void SetWordDisplayForWord() {
        wordDisplay.fontSize = 72;
    }

    void SetWordDisplayForExplanation() {
        wordDisplay.color = Color.white;
        wordDisplay.fontSize = 58;
        wordDisplay.text = "Turn all tiles green";
    }

    IEnumerator ShowAlreadyPlayedText() {
        alreadyPlayedMessage.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        alreadyPlayedMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty level array sends the player to level selection. That scene switch does not happen
    /// at once, so the rest of Start runs with gameBoardData still null, which Start's restore
    /// check allows.
    /// </summary>
    void SetupBoard() {

        string[,] data = LevelManager.GetLevelArray(LevelManager.CurrentLevel);
        if(data.Length == 0) {
            SceneManager.LoadScene("LevelSelection");
        }
        else {
            LoadBoardFrom2DStringArr(data);
        }
    }

    /// <summary>
    /// Linear scan by reference. If the tile is not on the board it returns {-1,-1}.
    /// </summary>
    public int[] FindTilePos(Tile tile) {
        int row = -1;
        int col = -1;
        for (int r = 0; r < gameBoardData.GetLength(0); r++) {
            for (int c = 0; c < gameBoardData.GetLength(1); c++) {
                if (gameBoardData[r, c] != null &&gameBoardData[r,c] == tile) {
                    row = r;
                    col = c;
                }
            }
        }

        return new int[]{row, col};
    }

    /// <summary>
    /// The row and column are found the same way as in FindTilePos. A tile that is not on the board
    /// gets an empty list.
    /// </summary>
    public List<Tile> GetNeighbors(Tile tile) {

        int row = -1;
        int col = -1;

        //get index of the tile
        for (int r = 0; r < gameBoardData.GetLength(0); r++) {
            for (int c = 0; c < gameBoardData.GetLength(1); c++) {
                if (gameBoardData[r, c] != null &&gameBoardData[r,c] == tile) {
                    row = r;
                    col = c;
                }
            }
        }

        List<Tile> retList = new List<Tile>();

        if (row>=0&&col>=0) {

            if(_neighborAddHelper(row+1,col)) {
                retList.Add(gameBoardData[row+1,col]);
            }
            if (_neighborAddHelper(row - 1, col)) {
                retList.Add(gameBoardData[row - 1, col]);
            }
            if (_neighborAddHelper(row, col+1)) {
                retList.Add(gameBoardData[row, col+1]);
            }
            if (_neighborAddHelper(row, col-1)) {
                retList.Add(gameBoardData[row, col-1]);
            }

            // Even rows are drawn half a tile to the right. An odd row's diagonal neighbors above
            // and below are therefore at col-1 and col, and an even row's are at col and col+1.
            // Example: (1,2) links to (0,1) and (0,2), and (2,2) links to (1,2) and (1,3).
            if (row%2==1) {
                if (_neighborAddHelper(row + 1, col - 1)) {
                    retList.Add(gameBoardData[row + 1, col - 1]);
                }
                if (_neighborAddHelper(row - 1, col - 1)) {
                    retList.Add(gameBoardData[row - 1, col - 1]);
                }
            }

            else {
                if (_neighborAddHelper(row + 1, col + 1)) {
                    retList.Add(gameBoardData[row + 1, col + 1]);
                }
                if (_neighborAddHelper(row - 1, col + 1)) {
                    retList.Add(gameBoardData[row - 1, col + 1]);
                }
            }
           

            

        }

        return retList;
    }

    /// <summary>
    /// Rejects out-of-range indices and empty cells, so callers can probe all six directions
    /// without checking edges.
    /// </summary>
    private bool _neighborAddHelper(int row, int col) {

        //out of bounds checks
        if (row >= gameBoardData.GetLength(0) || row<0) {
            return false;
        }
        if (col >= gameBoardData.GetLength(1) || col < 0) {
            return false;
        }

        //if neighbor is null
        if (gameBoardData[row, col] == null) {
            return false;
        }

        return true;
    }

    // Go through all the tiles to see if there's any left to use
    public bool CheckWin() {

        bool result = true;
        // A single tile with uses above zero means the level is not won. The break leaves only the
        // inner loop, but result stays false.
        for (int r = 0; r < gameBoardData.GetLength(0); r++) {
            for (int c = 0; c < gameBoardData.GetLength(1); c++) {
                if(gameBoardData[r,c]!=null&&gameBoardData[r,c].uses>0) {
                    result = false;
                    break;
                }
            }
        }

        if (result) {
            print("win");

            correctBorder.SetActive(false);
            quickWordPopup.SetActive(false);
            longWordPopup.SetActive(false);

            winSound.Play();

            // Shrink is applied to every placed tile, including tiles used up earlier.
            for (int r = 0; r < gameBoardData.GetLength(0); r++) {
                for (int c = 0; c < gameBoardData.GetLength(1); c++) {
                    if (gameBoardData[r, c] != null) {
                        gameBoardData[r, c].Shrink();
                    }
                }
            }

            // Touches are disabled so no more words can be played behind the completion screen.
            GetComponent<TouchRaycaster>().SetAcceptTouches(false);

            // The finished level number is read from CurrentLevel before IncLevel is called.
            gameOverLevelText.text = LevelManager.CurrentLevel.ToString();
            lvlComplete.Show(LevelManager.IncLevel());

            // Time is measured from Start, and levelNumber is the value captured there.
            Analytics.CustomEvent("LevelComplete", new Dictionary<string, object>
            {
                {"LevelNumber", levelNumber },
                {"Time", Time.time-startTime },
                {"Hints", hintsUsed }
            });

            // Milestone levels also get their own named event.
            if(levelNumber==1) {
                Analytics.CustomEvent("Level1Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            } else if(levelNumber==5) {
                Analytics.CustomEvent("Level5Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            }
                else if(levelNumber==10) {
                Analytics.CustomEvent("Level10Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            } else if (levelNumber == 25) {
                Analytics.CustomEvent("Level25Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            } else if (levelNumber == 100) {
                Analytics.CustomEvent("Level100Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            } else if (levelNumber == 200) {
                Analytics.CustomEvent("Level200Complete", new Dictionary<string, object>
                {
                    {"Time", Time.time-startTime },
                    {"Hints", hintsUsed }
                });
            }
        }

        return result;
    }

    /// <summary>
    /// Reloads the play scene after 2.5 seconds.
    /// </summary>
    IEnumerator WaitThenNextLevel() {
        yield return new WaitForSeconds(2.5f);
        SceneManager.LoadScene("PlayScene");
    }

    public void Back() {
        SoundManager.Instance.PlayClick();
        SceneManager.LoadScene("LevelSelection");
    }

    /// <summary>
    /// Returns the board width in tile units and a horizontal shift. Odd-row columns are tracked in
    /// left/right and the half-tile-shifted even rows in leftMin/rightMax; 100 is a starting value
    /// larger than any expected column index.
    /// </summary>
    public float[] GetBoardWidth(string[,] data) {

        float left = 100;
        float right = 0;

        float leftMin = 100;
        float rightMax = 0;

        for (int r = 0; r < data.GetLength(0); r++) {
            for (int c = 0; c < data.GetLength(1); c++) {
                if (data[r, c] != null) {
                    if (r % 2 == 1) {
                        if(c < left) {
                            left = c;
                        }
                        if(c > right) {
                            right = c;
                        }
                    }
                    else {
                        if (c < leftMin) {
                            leftMin = c;
                        }
                        if (c > rightMax) {
                            rightMax = c;
                        }
                    }
                }
            }
        }

        // An even row spans leftMin+0.5 to rightMax+1.5 and an odd row spans left to right+1.
        // Example: even cols 0..3 and odd cols 1..3 give max(4.5,4)-min(0.5,1) = 4, and because
        // the even row starts further left the shift is -0.5.
        if (leftMin < left) {
            return new float[] {Mathf.Max(rightMax+1.5f,right+1)-Mathf.Min(leftMin + 0.5f, left), -0.5f};
        } else {
            return new float[] { Mathf.Max(rightMax+1.5f,right+1)-Mathf.Min(leftMin + 0.5f, left), 0f};
        }

        
    }

    /// <summary>
    /// Crops the array to the bounding box of its non-null cells, with the same bounds search as
    /// LoadBoardFrom2DStringArr.
    /// </summary>
    private string[,] Trim (string[,] data) {
        int left = 100;
        int right = 0;

        int top = 100;
        int bottom = 0;

        for (int r = 0; r < data.GetLength(0); r++) {
            for (int c = 0; c < data.GetLength(1); c++) {
                if (data[r, c] != null) {
                    if (r < top) {
                        top = r;
                    }
                    if (r > bottom) {
                        bottom = r;
                    }
                }
                if (data[r, c] != null) {
                    if (c < left) {
                        left = c;
                    }
                    if (c > right) {
                        right = c;
                    }
                }
            }
        }

        // The bounds are inclusive, hence the +1; the crop keeps null cells inside the box.
        string[,] retData = new string[bottom - top + 1, right - left + 1];

        for (int r = 0; r < retData.GetLength(0); r++) {
            for (int c = 0; c < retData.GetLength(1); c++) {
                retData[r, c] = data[top + r, left + c];
            }
        }

        return retData;
    }

    /// <summary>
    /// The loops below place tiles only inside the bounding box of filled cells, measured from left
    /// and top, so empty outer rows and columns take no screen space.
    /// </summary>
    public void LoadBoardFrom2DStringArr(string[,] data) {

        //find the bounds of the filled cells
        int left = 100;
        int right = 0;

        int top = 100;
        int bottom = 0;

        for(int r = 0; r < data.GetLength(0); r++) {
            for(int c = 0; c < data.GetLength(1); c++) {
                if (data[r,c] != null) {
                    if (r < top) {
                        top = r;
                    }
                    if (r > bottom) {
                        bottom = r;
                    }
                }
                if (data[r,c] != null) {
                    if (c < left) {
                        left = c;
                    }
                    if (c > right) {
                        right = c;
                    }
                }
            }
        }

        print(left);
        print(right);

        // Full source dimensions, not trimmed ones, so [i, j] matches data and countArray
        // directly.
        gameBoardData = new Tile[data.GetLength(0), data.GetLength(1)];

        for (int r = 0; r < data.GetLength(0); r++) {
            for (int c = 0; c < data.GetLength(1); c++) {
                gameBoardData[r, c] = null;
            }
        }

        float[] widthAndXShift = GetBoardWidth(data);

        print(widthAndXShift[0].ToString() + "," + widthAndXShift[1].ToString());

        float width = widthAndXShift[0];
        float xShift = widthAndXShift[1];

        float tileMargin = 1.15f;

        float startx = -2.5f;

        // The board fits a 5-unit span (x from -2.5 to 2.5). The spacing is the smaller of 5/width
        // and 5/(rows-1). With one row, 5/0f is infinity, so the width limit wins.
        float minScaleX = startx * -2 / width;
        float minScaleY = 5 / ((float)(data.GetLength(0) - 1));

        float actualX = Mathf.Min(minScaleX, minScaleY);

        // Centers the rows vertically below y = 2.75. Example: 6 rows and width 4 give spacing
        // min(1.25, 1.0) = 1.0, so the offset is 2.75-(5-5)/2 = 2.75.
        float startyActual = 2.75f - (5 - actualX * (data.GetLength(0) - 1)) / 2; 

        scale = actualX/2.24f;

        // Uses the old startx (-2.5) on the right side. It adds half a tile and centers the
        // leftover span. In the example above: -2.5+0.5+(5-4)/2 = -1.5.
        startx = startx + actualX * 0.5f + (startx * -2 - actualX * width) / 2;

        int[,] countArray = LevelManager.GetCountArray(LevelManager.CurrentLevel);

        //create board from 2d array

        //j indices are col, i indicies are row
        for (int i = top; i < bottom+1; i++) {
            // Even rows get a half-tile shift, which matches the offset rows in GetNeighbors and
            // GetBoardWidth.
            float additionalShift = actualX / 2;
            if (i % 2 == 1) {
                additionalShift = 0;
            }
            for (int j = left; j < right+1; j++) {
                if (data[i, j] != null) {     
                    // Rows are packed closer by the 1.15 margin, so the vertical extent is smaller
                    // than the 5 units used in the fit.
                    GameObject tile = Instantiate(tilePrefab, new Vector3((xShift*actualX)+startx + (j - left) * actualX+additionalShift, -actualX * (i - top) / (tileMargin)+startyActual), Quaternion.identity);
                    tile.transform.localScale = Vector3.zero;
                    Tile tileComp = tile.GetComponent<Tile>();
                    tileComp.defaultScale = new Vector3(scale, scale, scale);
                    // Tiles start at zero scale and grow with a random delay of up to 1/3 s, so
                    // the board pops in unevenly.
                    tileComp.transform.DOScale(scale, 0.25f).SetEase(Ease.OutQuad).SetDelay(Random.value/3f);
                    // Uses are capped at 3 per tile; totalUses sums the capped values.
                    tileComp.uses = Mathf.Min(3, countArray[i, j]);
                    totalUses += tileComp.uses;
                    tileComp.letter = data[i, j];
                    tileComp.Setup();
                    gameBoardData[i, j] = tileComp;
                }
            }
        }
    }
}
