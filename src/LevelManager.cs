/*
 * Keeps all level data and saved progress in static state. Setup does three things: it parses the
 * levels JSON resource into per-level board, count and word tables, restores the highest level
 * from PlayerPrefs, and reloads any saved grid and played-word queue from binary files. The save
 * methods rewrite those files and stamp them with CurrentLevel. The getters return saved data only
 * while CurrentLevel still matches that stamp. Setup must run before any table getter, since the
 * dictionaries are null until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Both are overwritten by Setup, which starts CurrentLevel at HighestLevel so play resumes at
    /// the furthest level reached.
    /// </summary>
    public static int CurrentLevel = 1;
    public static int HighestLevel = 1;

    private static JSONNode levelDataJSON;
    private static Dictionary<int, string[,]> levelDictionary;
    private static Dictionary<int, int[,]> countDictionary;
    /// <summary>
    /// All three are keyed by level number; each word maps to a list of two-int entries read from
    /// its JSON location array.
    /// </summary>
    private static Dictionary<int, Dictionary<string, List<int[]>>> wordsDictionary;

    public static int NumberOfLevels = 0;

    private static int[,] currentLevelGrid;
    /// <summary>
    /// One stamp shared by the grid and the words: saving either one moves it to CurrentLevel.
    /// </summary>
    private static int savedGridLevelNumber;

    private static Queue<PlayedWord> savedPlayedWords;

    public static void Setup()
    {
        TextAsset ta = Resources.Load("levels") as TextAsset;

        levelDataJSON = JSON.Parse(ta.text);

        levelDictionary = new Dictionary<int, string[,]>();
        countDictionary = new Dictionary<int, int[,]>();
        wordsDictionary = new Dictionary<int, Dictionary<string, List<int[]>>>();

        JSONNode levels = levelDataJSON["levels"];

        // Each key is parsed as the level number; Int32.Parse throws on a key that is not an
        // integer.
        foreach (string ss in levels.Keys)
        {
            int level = Int32.Parse(ss);

            JSONNode curLevelObj = levels[ss];

            JSONArray boardJSON = curLevelObj["board"].AsArray;

            // The size comes from the row count and the first row's length; a later row longer
            // than the first overflows the array, and a shorter one leaves trailing entries null.
            string[,] board = new string[boardJSON.Count, boardJSON[0].Count];
            for (int i = 0; i < boardJSON.Count; i++)
            {
                JSONArray bb = boardJSON[i].AsArray;
                for (int j = 0; j < bb.Count; j++)
                {
                    // SimpleJSON converts the node implicitly to string here and to int in the
                    // count table.
                    board[i, j] = bb[j];
                }
            }

            JSONArray countJSON = curLevelObj["count"].AsArray;

            int[,] count = new int[countJSON.Count, countJSON[0].Count];
            for (int i = 0; i < countJSON.Count; i++)
            {
                JSONArray cc = countJSON[i].AsArray;
                for (int j = 0; j < cc.Count; j++)
                {
                    count[i, j] = cc[j];
                }
            }


            JSONNode wordsJSON = curLevelObj["words"];

            Dictionary<string, List<int[]>> wordDict = new Dictionary<string, List<int[]>>();

            foreach (string key in wordsJSON.Keys)
            {
                JSONArray wordLocationsJSON = wordsJSON[key].AsArray;
                List<int[]> wordLocations = new List<int[]>();

                for (int i = 0; i < wordLocationsJSON.Count; i++)
                {
                    JSONArray wl = wordLocationsJSON[i].AsArray;
                    // Only the first two numbers of each location entry are kept.
                    wordLocations.Add(new int[] { wl[0], wl[1] });
                }

                wordDict[key] = wordLocations;
            }

            // Counts levels parsed rather than the largest key, so gaps in the numbering make it
            // smaller than the top level number.
            NumberOfLevels++;

            levelDictionary.Add(level, board);
            countDictionary.Add(level, count);
            wordsDictionary.Add(level, wordDict);
        }

        HighestLevel = PlayerPrefs.GetInt("HighestLevel", 1);

        CurrentLevel = HighestLevel;

        // Deserialize Current Grid
        if (File.Exists(Application.persistentDataPath + "/currentLevelGrid.gd"))
        {
            // Only SerializationException is caught; a stream holding another type leaves null
            // through the as cast.
            BinaryFormatter myBF = new BinaryFormatter();
            FileStream myFileStream = File.Open(Application.persistentDataPath + "/currentLevelGrid.gd", FileMode.Open);

            // A file cut short or of another type counts as no saved grid.
            try
            {
                currentLevelGrid = myBF.Deserialize(myFileStream) as int[,];
            }
            catch (SerializationException)
            {
            }

            myFileStream.Close();
        }
        // Defaults to 1 when never saved, so data loaded without a stamp is treated as level 1's.
        savedGridLevelNumber = PlayerPrefs.GetInt("savedGridLevelNumber", 1);

        // Deserialize Saved Words
        if (File.Exists(Application.persistentDataPath + "/savedPlayedWords.gd"))
        {
            BinaryFormatter myBF = new BinaryFormatter();
            FileStream myFileStream = File.Open(Application.persistentDataPath + "/savedPlayedWords.gd", FileMode.Open);

            // A file cut short or of another type counts as no saved words.
            try
            {
                savedPlayedWords = myBF.Deserialize(myFileStream) as Queue<PlayedWord>;
            }
            catch (SerializationException)
            {
            }

            myFileStream.Close();
        }
    }

    public static void SaveCurrentGrid(int[,] currGrid)
    {
        // Save to current state private bit
        currentLevelGrid = currGrid;

        // Save the current grid for the current
        // NOTE: Will not save different levels for now!
        BinaryFormatter myBF = new BinaryFormatter();
        FileStream myFileStream = File.Create(Application.persistentDataPath + "/currentLevelGrid.gd");

        // File.Create truncates, so each save replaces the previous grid whatever level it came
        // from.
        myBF.Serialize(myFileStream, currentLevelGrid);
        myFileStream.Close();

        // Set the saved grid to the current grid
        savedGridLevelNumber = LevelManager.CurrentLevel;

        PlayerPrefs.SetInt("savedGridLevelNumber", savedGridLevelNumber);
        PlayerPrefs.Save();
    }

    public static void ClearGrid()
    {
        // Saves an empty 0x0 grid, not null, so GetCurrentGrid then returns an empty array for
        // this level.
        SaveCurrentGrid(new int[0, 0]);
    }

    public static int[,] GetCurrentGrid()
    {
        // Data stamped with another level is withheld: null for the grid, and a new empty queue
        // for the words.
        if (savedGridLevelNumber == LevelManager.CurrentLevel)
        {
            return currentLevelGrid;
        }

        return null;
    }

    public static void SavePlayedWords(Queue<PlayedWord> ws)
    {
        // Save to current state private bit
        savedPlayedWords = ws;

        // Save the played words for the current level
        // NOTE: Will not save different levels for now!
        BinaryFormatter myBF = new BinaryFormatter();
        FileStream myFileStream = File.Create(Application.persistentDataPath + "/savedPlayedWords.gd");

        myBF.Serialize(myFileStream, savedPlayedWords);
        myFileStream.Close();

        // Set the saved grid to the current grid
        savedGridLevelNumber = LevelManager.CurrentLevel;

        PlayerPrefs.SetInt("savedGridLevelNumber", savedGridLevelNumber);
        PlayerPrefs.Save();
    }

    public static Queue<PlayedWord> GetPlayedWords()
    {
        if (savedGridLevelNumber == LevelManager.CurrentLevel && savedPlayedWords != null)
        {
            return savedPlayedWords;
        }

        return new Queue<PlayedWord>();
    }

    // Returns true when first time getting that level
    public static bool IncLevel()
    {
        // Example: with HighestLevel 4, moving from 4 to 5 raises and persists HighestLevel and
        // returns true; moving from 2 to 3 returns false.
        CurrentLevel++;

        if (CurrentLevel > HighestLevel)
        {
            HighestLevel = CurrentLevel;

            PlayerPrefs.SetInt("HighestLevel", HighestLevel);
            PlayerPrefs.Save();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Unknown levels yield a new empty object per call instead of throwing.
    /// </summary>
    public static string[,] GetLevelArray(int lvl)
    {
        if (levelDictionary.ContainsKey(lvl))
        {
            return levelDictionary[lvl];
        }

        return new string[0, 0];
    }

    public static Dictionary<string, List<int[]>> GetWordsDict(int lvl)
    {
        if (wordsDictionary.ContainsKey(lvl))
        {
            return wordsDictionary[lvl];
        }

        return new Dictionary<string, List<int[]>>();
    }

    public static int[,] GetCountArray(int lvl)
    {
        if (countDictionary.ContainsKey(lvl))
        {
            return countDictionary[lvl];
        }

        return new int[0, 0];
    }
}
