/*
 * Records an accepted word with its tile positions; it is serializable so the queue can be saved
 * and restored.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayedWord {

    public string word;
    public List<int[]> pos = new List<int[]>();

    public PlayedWord(string word, List<int[]> pos) {
        this.word = word;
        this.pos = pos;
    }

    /// <summary>
    /// The check is one-directional and ignores order: every stored position must appear in
    /// otherPos. Stored (0,1),(1,1) matches (1,1),(0,1).
    /// </summary>
    public bool Compare(string otherWord, List<int[]> otherPos) {
        if (this.word != otherWord) {
            return false;
        }

        foreach(int[] n in this.pos) {
            bool found = false;
            foreach (int[] o in otherPos) {
                if (o[0] == n[0] && o[1] == n[1]) {
                    found = true;
                }
            }
            if (!found) {
                return false;
            }
        }
        return true;
    }
}
