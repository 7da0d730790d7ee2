/*
 * Keeps one persistent XP total, loaded from and saved to PlayerPrefs under "xp", and maps it onto
 * a fixed ladder of ranks sorted by unlock score. The first instance to start becomes the shared
 * instance and survives scene loads, while later instances leave it as it is. Every rank query
 * goes through the same index lookup.
 */
using UnityEngine;
using UnityEngine.UI;



public class XPManager : MonoBehaviour
{

    public class Rank
    {
        public string title;
        public int unlockScore;

        public Rank(string title, int unlockScore)
        {
            this.title = title;
            this.unlockScore = unlockScore;
        }
    }

    private static XPManager _instance;

    private int xp;
    private Rank[] ranks = new Rank[] {
        new Rank("Novice", 0),
        new Rank("Newbie", 13),
        new Rank("Beginner", 66),
        new Rank("Rookie", 139),
        new Rank("Apprentice", 284),
        new Rank("Scholar", 459),
        new Rank("Pro", 724),
        new Rank("Expert", 1029),
        new Rank("Master", 1405),
        new Rank("Whiz", 1945),
        new Rank("Hotshot", 2544),
        new Rank("Wizard", 3251),
        new Rank("Prodigy", 4007),
        new Rank("Brainiac", 5016),
        new Rank("Genius", 6200)
    };

    void Start()
    {
        if (_instance == null)
        {
            Setup();
            _instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void Setup()
    {
        // A missing key reads as 0, which starts the player at Novice.
        xp = PlayerPrefs.GetInt("xp");
    }

    /// <summary>
    /// This is null until the first instance's Start has run.
    /// </summary>
    public static XPManager GetInstance()
    {
        return _instance;
    }

    public void AddXP(int amount)
    {
        xp += amount;
        PlayerPrefs.SetInt("xp", xp);
        PlayerPrefs.Save();
    }

    public int GetXP()
    {
        return xp;
    }

    public string GetRankName()
    {
        var rankIdx = GetRankLevelIdx();
        if (rankIdx >= ranks.Length)
            return ranks[ranks.Length - 1].title;
        else if (rankIdx < 0)
            return ranks[0].title;
        else
            return ranks[rankIdx].title;
    }

    public int GetRankUnlock()
    {
        var rankIdx = GetRankLevelIdx();
        if (rankIdx < ranks.Length)
        {
            return ranks[rankIdx].unlockScore;
        }
        return -1;
    }

    public int GetNextRankUnlock()
    {
        var rankIdx = GetRankLevelIdx();
        if (rankIdx + 1 < ranks.Length)
        {
            return ranks[rankIdx + 1].unlockScore;
        }
        // -1 marks the top rank, Genius, which has no next threshold.
        return -1;
    }

    public int GetRankNum()
    {
        return GetRankLevelIdx() + 1;
    }

    /// <summary>
    /// Returns the highest rank whose unlock score is at most xp. For example, xp 100 stops at
    /// Rookie (139) and returns 2, Beginner. The result stays within 0..ranks.Length-1, and is 0
    /// even for negative xp.
    /// </summary>
    int GetRankLevelIdx()
    {
        var lastRank = 0;
        for (var i = 0; i < ranks.Length; ++i)
        {
            if (ranks[i].unlockScore > xp)
            {
                return lastRank;
            }
            lastRank = i;
        }
        return lastRank;
    }
}
