/*
 * Each frame, unless touches are turned off, finds the tile under the finger with a 2D overlap
 * test and reacts to the button's state. A press on a tile stops the manager's word-display
 * coroutine and starts a new path. Moving keeps the path made of distinct, neighbouring tiles.
 * Lifting hands the path to GamePlayManager.PlayWord and checks for a win when that returns true.
 * SetAcceptTouches clears the path, so a half-traced word is dropped whenever input is switched.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's input: the finger traces a path over neighbouring tiles, and lifting it plays the word.
/// </summary>
public class TouchRaycaster : MonoBehaviour
{
    bool acceptTouches = true;
    GamePlayManager gm;
    List<Tile> path = new List<Tile>();

    void Awake()
    {
        gm = GetComponent<GamePlayManager>();
    }

    public void SetAcceptTouches(bool accept)
    {
        acceptTouches = accept;
        path.Clear();
    }

    void Update()
    {
        if (!acceptTouches)
        {
            return;
        }

        Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        Tile tile = hit != null ? hit.GetComponent<Tile>() : null;

        if (Input.GetMouseButtonDown(0) && tile != null)
        {
            if (gm.showWordCoroutine != null)
            {
                gm.StopCoroutine(gm.showWordCoroutine);
            }
            gm.SetWordDisplayForWord();
            path.Clear();
            path.Add(tile);
            ShowPath();
        }
        else if (Input.GetMouseButton(0) && path.Count > 0 && tile != null && tile != path[path.Count - 1])
        {
            // Moving back onto the tile before the last one takes the last one off.
            if (path.Count > 1 && tile == path[path.Count - 2])
            {
                path.RemoveAt(path.Count - 1);
            }
            else if (!path.Contains(tile) && gm.GetNeighbors(path[path.Count - 1]).Contains(tile))
            {
                path.Add(tile);
            }
            ShowPath();
        }
        else if (Input.GetMouseButtonUp(0) && path.Count > 0)
        {
            // The path is copied before it is cleared, so PlayWord keeps its own tiles and the
            // next touch starts empty.
            Queue<Tile> queue = new Queue<Tile>(path);
            path.Clear();
            if (gm.PlayWord(queue))
            {
                gm.CheckWin();
            }
        }
    }

    void ShowPath()
    {
        string word = string.Empty;
        foreach (Tile t in path)
        {
            word += t.letter.ToUpper();
        }
        gm.wordDisplay.color = Color.white;
        gm.wordDisplay.text = word;
    }
}
