/*
 * Plays the built Example.dll as its own dotnet process for each run: all commands go to its
 * standard input at once, and everything it prints is read back as one string. xUnit makes a new
 * class instance for each test, so each test gets a fresh temp folder through
 * PERSISTENT_DATA_PATH. Several runs inside one test share that folder, so a later run can pick up
 * the prefs and save files an earlier run left. After cuts the output at the "> " echo of a
 * command, so each assert looks only at what that one command printed. Every run fails if the word
 * Exception is printed, so an exception that is only logged still fails the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>
/// Each test plays the game as its players do: through example/, with typed commands, on a data folder
/// of its own, and reads the screens that it prints.
/// </summary>
public class GameTests
{
    // Levels 1 and 2 as levels.json holds them:
    //   level 1    0:  A R E        level 2    0:  S T L
    //              1: T S T                    1: N A E
    //                                          2:  R A F
    const string Stare = "trace 1,1 1,0 0,0 0,1 0,2", Art = "trace 0,0 0,1 1,2", Era = "trace 0,2 0,1 0,0";
    /// <summary>
    /// Learn goes L(0,2) E(1,2) A(2,1) R(2,0) N(1,0), and each step moves to a hex neighbour of the
    /// tile before it.
    /// </summary>
    const string Learn = "trace 0,2 1,2 2,1 2,0 1,0";
    const string Level2 = "HighestLevel=2\nhasSeenTooShortMessage=1";

    /// <summary>
    /// Each test instance creates its own folder, so no two tests share prefs.txt or the .gd save
    /// files.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("game-test").FullName;

    string Run(string prefs, params string[] commands)
    {
        // A null prefs keeps whatever earlier runs of the same test saved. Otherwise prefs.txt is
        // replaced, and each newline inside the string starts another key=value line.
        if (prefs != null)
        {
            File.WriteAllText(Path.Combine(dir, "prefs.txt"), prefs + "\n");
        }
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // Application.persistentDataPath reads this variable, so the game's prefs and save files
        // land in dir.
        start.Environment["PERSISTENT_DATA_PATH"] = dir;
        using Process game = Process.Start(start);
        // Standard input is closed before any output is read, and the output is read to its end
        // before WaitForExit so that a full output pipe cannot stall the child.
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        // This check runs on every run, so a logged exception fails a test even when all its own
        // asserts pass.
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    // What a command printed: the last command that starts with the given text, or the first.
    static string After(string output, string command, bool first = false)
    {
        // Example: in "> a\nX\n> b\nY" the command b gives at = 6 and no later "\n> ", so the
        // result is "> b\nY". Matching is by prefix, so "trace" finds the last trace of any path.
        int at = first ? output.IndexOf("> " + command) : output.LastIndexOf("> " + command);
        int end = output.IndexOf("\n> ", at + 1);
        return output.Substring(at, (end < 0 ? output.Length : end) - at);
    }

    string Prefs() => File.ReadAllText(Path.Combine(dir, "prefs.txt"));

    [Fact]
    public void MainMenuShowsTheXPBarAfterTheFadeIn()
    {
        // With no commands, the output holds only what the game prints before its input ends.
        string screen = Run(null);
        Assert.Contains("=== MainMenu ===\nRank: Novice\nRankNumber: 1\nXP: 0/13\nBar: 2%", screen);
        Assert.DoesNotContain("FadePanel", screen);
    }

    [Fact]
    public void PlayFadesIntoTheHighestUnlockedLevel()
    {
        string screen = After(Run("HighestLevel=3", "click Play"), "click Play");
        // The click sound prints before the scene is built, and HighestLevel=3 makes Play open
        // level 3.
        Assert.StartsWith("> click Play\nsound: Click\n", screen);
        Assert.Contains("=== PlayScene ===", screen);
        Assert.Contains("level 3 board", screen);
        Assert.DoesNotContain("ERR", screen);
    }

    [Fact]
    public void BoardShowsTheLevelInItsHexLayout()
    {
        string screen = Run("HighestLevel=3", "click Play");
        Assert.Contains("Word: Turn all tiles green\nHintText: Hint (10)", screen);
        // Each tile prints as its letter and a count that drops by one each time a played word
        // uses it; a dot marks an empty cell.
        Assert.Contains("0:     .    T1    T1     .    \n1: P1    A1    T1    A1    \n2:     .    E1    S1     .    ", screen);
    }

    [Fact]
    public void TracingANewWordUsesItsTiles()
    {
        string screen = After(Run(Level2, "click Play", Learn), "trace");
        Assert.Contains("sound: CorrectSound", screen);
        Assert.Contains("[CorrectBorder]\n[LongWordPopup]\nWord: LEARN", screen);
        // Against the fresh level 2 counts (L1, E3, A1 below, R2, N1), learn takes one from each
        // tile it uses, giving L0 E2 A0 R1 N0; the other tiles are unchanged.
        Assert.Contains("0:    S1    T1    L0    \n1: N0    A2    E2    \n2:    R1    A0    F2", screen);
    }

    [Fact]
    public void ALevelResumesAfterBackAndAfterARestart()
    {
        string used = "0:    S1    T1    L0    \n1: N0    A2    E2    \n2:    R1    A0    F2";
        // In the first run the counts survive leaving the board and reopening level 2 from the
        // list.
        Assert.Contains(used, After(Run(Level2, "click Play", Learn, "click Back", "level 2"), "level 2"));
        // A null prefs keeps the same folder, so Play reopens level 2 with learn already counted,
        // and tracing it again is rejected as already played.
        string output = Run(null, "click Play", Learn);
        Assert.Contains(used, After(output, "click Play"));
        Assert.Contains("AlreadyPlayed: Already played", After(output, "trace"));
        // A save file cut short counts as none: the grid's first, then the words'.
        Cut("currentLevelGrid.gd");
        // With the grid file cut, the board starts fresh, and learn traced again brings back the
        // used counts.
        output = Run(null, "click Play", Learn);
        Assert.Contains("1: N1    A2    E3", After(output, "click Play"));
        Assert.Contains(used, After(output, "trace"));
        // The run above wrote the grid again after its trace, so cutting only the words file still
        // shows the used board.
        Cut("savedPlayedWords.gd");
        Assert.Contains(used, Run(null, "click Play"));
    }

    void Cut(string file)
    {
        string path = Path.Combine(dir, file);
        // The first 40 bytes are kept, so the file exists but ends partway through its data.
        File.WriteAllBytes(path, File.ReadAllBytes(path)[..40]);
    }

    [Fact]
    public void HintShowsAWordsTilesInOrderAndIsSaved()
    {
        string screen = After(Run(Level2, "click Play", "click Hint"), "click Hint");
        Assert.Contains("HintText: Hint (9)", screen);
        // Each *n marks the hint's n-th tile: L(0,2) E(1,2) A(2,1) R(2,0) N(1,0) spell learn on
        // the fresh board. No count changes, and one hint is spent, from 10 to 9.
        Assert.Contains("0:    S1    T1    L1*1  \n1: N1*5  A2    E3*2  \n2:    R2*4  A1*3  F2", screen);
        Assert.Contains("hints=9", Prefs());
    }

    [Fact]
    public void TutorialBlocksTheBoardUntilItsOK()
    {
        // Stare is traced twice, before and after OK. The first trace, made while the tutorial
        // panel is up, leaves row 1 at T1 S1 T1; only the second drops S and the first T to 0.
        string output = Run(null, "click Play", Stare, "click OK", Stare);
        Assert.Contains("[TutorialPanel]", After(output, "click Play"));
        Assert.Contains("1: T1    S1    T1", After(output, Stare, first: true));
        Assert.DoesNotContain("TutorialPanel", After(output, "click OK"));
        Assert.Contains("1: T0    S0    T1", After(output, Stare));
    }

    [Fact]
    public void LevelCompleteCountsUpTheXPThenNextLoadsTheNextLevel()
    {
        // Stare, art and era finish level 1 and are worth 11 XP starting from 0, shown against the
        // 13 that rank 1 needs.
        string output = Run(null, "click Play", "click OK", Stare, Art, Era, "click Next");
        string screen = After(output, Era);
        Assert.Contains("sound: WinSound", screen);
        Assert.Contains("sound: Tick", screen);
        Assert.Contains("[LevelCompletePanel]\n[Check1]\n[Check2]\n[Check3]\n[NextGroup]", screen);
        Assert.Contains("LevelCompleteText: Level Complete!\nCompletedLevel: 1\nBest1: <b>STARE</b>\nBest2: <b>ART</b>\nBest3: <b>ERA</b>", screen);
        Assert.Contains("XP: 11/13", screen);
        Assert.Contains("xp=11", Prefs());
        screen = After(output, "click Next");
        Assert.Contains("ad: an ad is shown", screen);
        Assert.Contains("level 2 board", screen);
    }

    [Fact]
    public void ACompletionThatCrossesARankLevelsUpAndClaimAddsAHint()
    {
        // 12 + 11 = 23 passes 13, so Level Up shows in place of Next, and Claim raises the hints
        // from the starting 10 to 11.
        string output = Run("xp=12", "click Play", "click OK", Stare, Art, Era, "click Claim");
        string screen = After(output, Era);
        Assert.Contains("[LevelUpGroup]", screen);
        Assert.Contains("Rank: Newbie\nRankNumber: 2\nXP: 23/13\nLevelUp: Level Up!", screen);
        Assert.Contains("Bit0 at", screen);
        Assert.DoesNotContain("NextGroup", screen);
        screen = After(output, "click Claim");
        Assert.Contains("ad: an ad is shown", screen);
        Assert.Contains("HintText: Hint (11)", screen);
        Assert.Contains("level 2 board", screen);
    }

    [Fact]
    public void LevelSelectionShowsTheLevelsAndOpensOnlyUnlockedOnesWhenNotScrolling()
    {
        // Level 4 is locked. The drags of 600 and -600 scroll the list, the level 1 straight after
        // a drag opens nothing, and only the level 1 after wait 2 opens the board.
        string output = Run("HighestLevel=3", "click Play", "click Back", "level 4",
            "drag 600", "wait 2", "tap", "drag -600", "level 1", "wait 2", "level 1", "click Back", "click Back");
        string screen = After(output, "level 4");
        Assert.Contains("=== LevelSelection ===", screen);
        // With HighestLevel=3, button 1 shows as completed, 3 as current and 4 as locked with an
        // empty label, and a button for level 12 still exists.
        Assert.Contains("level button 1: \"1\" completed at -150,300", screen);
        Assert.Contains("level button 3: \"3\" current at 0,213", screen);
        Assert.Contains("level button 4: \"\" locked (lock) at 50,126", screen);
        Assert.Contains("level button 12: ", screen);
        Assert.DoesNotContain("camera y: 0.00", After(output, "drag 600"));
        Assert.DoesNotContain("NaN", After(output, "tap"));
        Assert.Contains("=== LevelSelection ===", After(output, "level 1", first: true));
        Assert.Contains("level 1 board", After(output, "level 1"));
        Assert.Contains("=== MainMenu ===", After(output, "click Back"));
    }

    [Fact]
    public void PlayWordTellsWrongAlreadyPlayedAndNewPathsApart()
    {
        // nat is no word; tea over the upper A, again, then over the lower A; ate after a pause.
        string output = Run(Level2, "click Play", "trace 1,0 1,1 0,1", "trace 0,1 1,2 1,1", "trace 0,1 1,2 1,1", "trace 0,1 1,2 2,1", "wait 2", "trace 1,1 0,1 1,2");
        string screen = After(output, "trace 1,0 1,1 0,1");
        Assert.Contains("sound: WrongSound", screen);
        Assert.Contains("1: N1    A2    E3", screen);
        Assert.Contains("sound: CorrectSound", After(output, "trace 0,1 1,2 1,1", first: true));
        // The last match of this path is the repeat of tea over the upper A, which plays no sound.
        screen = After(output, "trace 0,1 1,2 1,1");
        Assert.DoesNotContain("sound", screen);
        Assert.Contains("AlreadyPlayed: Already played", screen);
        // Tea over the lower A is a new path, and it brings the quick-word popup; ate after wait 2
        // does not.
        screen = After(output, "trace 0,1 1,2 2,1");
        Assert.Contains("sound: CorrectSound", screen);
        Assert.Contains("[QuickWordPopup]", screen);
        screen = After(output, "trace 1,1 0,1 1,2");
        Assert.Contains("sound: CorrectSound", screen);
        Assert.DoesNotContain("Popup", screen);
    }

    [Fact]
    public void TooShortPopupShowsTheFirstTimeThenOnTheThirdTwoLetterWordInARow()
    {
        // an, at, as on level 2; tea between them breaks the run.
        string an = "trace 1,1 1,0", at = "trace 1,1 0,1", asWord = "trace 1,1 0,0";
        string output = Run("HighestLevel=2", "click Play", an, "click OK", at, asWord, "trace 0,1 1,2 1,1", at, asWord, an);
        // Piece 0 is the output before the first trace, then there is one piece for each trace
        // (an, at, as, tea, at, as, an), and each piece also holds any click that follows it.
        string[] screens = output.Split("> trace");
        Assert.Contains("[TooShortPanel]", screens[1]);
        Assert.Contains("TooShort: Too short", screens[2]);
        for (int i = 2; i <= 6; i++)
        {
            Assert.DoesNotContain("[TooShortPanel]", screens[i]);
        }
        // Tea broke the run, so at and as lead up to an, the third two-letter word in a row, and
        // the panel comes back.
        Assert.Contains("[TooShortPanel]", screens[7]);
    }

    [Fact]
    public void TracingFollowsTheHexNeighboursAndStepsBack()
    {
        string output = Run(Level2, "click Play", "trace 1,0 1,1 0,0 0,1", "trace 0,1 1,2 2,2", "trace 0,1 1,0", "trace 1,1 0,2", "trace 0,2 1,2",
            "trace 1,1 0,1 1,1 1,0");
        // A tile that is not a hex neighbour of the last one is skipped, so 0,1 to 1,0 and 1,1 to
        // 0,2 keep only their first letter. Going back onto the previous tile drops the last one:
        // 1,1 0,1 1,1 removes T, and 1,0 then gives AN.
        Assert.Contains("Word: NAST", After(output, "trace 1,0"));
        Assert.Contains("Word: TEF", After(output, "trace 0,1 1,2"));
        Assert.Contains("Word: T\n", After(output, "trace 0,1 1,0"));
        Assert.Contains("Word: A\n", After(output, "trace 1,1 0,2"));
        Assert.Contains("Word: LE", After(output, "trace 0,2"));
        Assert.Contains("Word: AN\n", After(output, "trace 1,1 0,1"));
    }

    [Fact]
    public void HintTakesAWordNotYetPlayedAndWithNoneLeftTheStoreBlocksTheBoard()
    {
        string screen = After(Run(Level2, "click Play", Learn, "click Hint"), "click Hint");
        // With learn played, the hint marks F(2,2) E(1,2) A(1,1) S(0,0) T(0,1), which spells
        // feast.
        Assert.Contains("0:    S1*4  T1*5  L0    \n1: N0    A2*3  E2*2  \n2:    R1    A0    F2*1", screen);
        // With no hints, Hint opens the store. The first learn, traced while the store is open,
        // changes nothing; only the one after Close uses its tiles.
        string output = Run(Level2 + "\nhints=0", "click Play", "click Hint", Learn, "click Close", Learn);
        Assert.Contains("[StorePanel]", After(output, "click Hint"));
        Assert.Contains("1: N1    A2    E3", After(output, Learn, first: true));
        Assert.DoesNotContain("StorePanel", After(output, "click Close"));
        Assert.Contains("1: N0    A2    E2", After(output, Learn));
    }

    [Fact]
    public void LevelCompleteListsFoundWordsFirstThenMissedAndAdditionalOnAReplay()
    {
        // least, earn, far, leaf and eat use up level 2 without learn, feast or fear.
        string output = Run("HighestLevel=3\nhasSeenTooShortMessage=1", "click Play", "click Back", "level 2",
            "trace 0,2 1,2 1,1 0,0 0,1", "trace 1,2 2,1 2,0 1,0", "trace 2,2 2,1 2,0", "trace 0,2 1,2 2,1 2,2", "trace 1,2 1,1 0,1");
        // This is a replay of level 2 with HighestLevel 3. The panel says Previously Completed,
        // bolds only the best word that was found, lists missed and extra words, and writes no xp.
        string screen = After(output, "trace 1,2 1,1");
        Assert.Contains("[LevelCompletePanel]\n[Check1]\n[NextGroup]", screen);
        Assert.Contains("LevelCompleteText: Previously Completed\nCompletedLevel: 2\nBest1: <b>LEAST</b>\nBest2: FEAST\nBest3: LEARN\n"
            + "Missed: FEAR\nAdditional: EARN, FAR, LEAF, EAT", screen);
        Assert.DoesNotContain("xp=", Prefs());
    }

    [Fact]
    public void RankChangesExactlyAtItsThreshold()
    {
        // The rank changes exactly at 13: 12 XP is still rank 1 out of 13, while 13 XP starts rank
        // 2, whose bar runs to 66.
        Assert.Contains("Rank: Novice\nRankNumber: 1\nXP: 12/13", Run("xp=12"));
        Assert.Contains("Rank: Newbie\nRankNumber: 2\nXP: 13/66", Run("xp=13"));
        // The top rank has no next one: a full bar, and a completion levels nothing up.
        string output = Run("xp=6300", "click Play", "click OK", Stare, Art, Era);
        Assert.Contains("Rank: Genius\nRankNumber: 15\nXP: 6300\nBar: 100%", output);
        string screen = After(output, Era);
        Assert.Contains("[NextGroup]", screen);
        Assert.Contains("XP: 6311\nBar: 100%", screen);
        Assert.DoesNotContain("Level Up", screen);
    }

    [Fact]
    public void ASavedGridOfAnotherLevelIsNotRestored()
    {
        // Levels 3 and 5 have boards of one size; tap is a word of level 3.
        string output = Run("HighestLevel=5", "click Play", "click Back", "level 3", "trace 0,1 1,1 1,0", "click Back", "level 5");
        // Level 5 shows its own fresh counts even though level 3 left a saved grid of the same
        // size.
        Assert.Contains("0:    R2    I2    A3    T1    \n1: T1     .     .    H3", After(output, "level 5"));
    }

    [Fact]
    public void ASavedGridOfZerosAndItsWordsAreNotRestored()
    {
#pragma warning disable SYSLIB0011
        // SYSLIB0011 is the obsolete-API warning for BinaryFormatter, and it is switched off only
        // around these two writes.
        using (FileStream grid = File.Create(Path.Combine(dir, "currentLevelGrid.gd")))
        {
            new BinaryFormatter().Serialize(grid, new int[3, 3]);
        }
        using (FileStream words = File.Create(Path.Combine(dir, "savedPlayedWords.gd")))
        {
            var learn = new PlayedWord("learn", new() { new[] { 0, 2 }, new[] { 1, 2 }, new[] { 2, 1 }, new[] { 2, 0 }, new[] { 1, 0 } });
            new BinaryFormatter().Serialize(words, new System.Collections.Generic.Queue<PlayedWord>(new[] { learn }));
        }
#pragma warning restore SYSLIB0011
        // savedGridLevelNumber names level 2, yet a grid of all zeros is not restored together
        // with its words: the board is fresh and learn counts as new.
        string output = Run(Level2 + "\nsavedGridLevelNumber=2", "click Play", Learn);
        Assert.Contains("1: N1    A2    E3", After(output, "click Play"));
        Assert.Contains("sound: CorrectSound", After(output, "trace"));
    }
}
