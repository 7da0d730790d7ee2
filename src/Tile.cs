using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// One hex cell of the board: a letter and the uses left, shown by its colour (green at 0).
/// </summary>
public class Tile : MonoBehaviour
{
    public string letter;
    public int uses;
    public Vector3 defaultScale;

    public TextMesh letterText;
    public SpriteRenderer sprite;
    /// <summary>
    /// Indexed by the uses left: green at 0, then a colour each for 1, 2 and 3.
    /// </summary>
    public Color[] usesColors;

    /// <summary>
    /// Shows the tile's place in the hinted word; hidden when there is no hint.
    /// </summary>
    public TextMesh hintText;
    const float HintStep = 0.1f;

    public void Setup()
    {
        letterText.text = letter.ToUpper();
        SetUses(uses);
    }

    public void SetUses(int n)
    {
        uses = n;
        sprite.color = usesColors[uses];
    }

    public void UseTile()
    {
        SetUses(Mathf.Max(0, uses - 1));
    }

    /// <summary>
    /// The tile at index i of the word lights up after i steps, so the hint reads in word order.
    /// </summary>
    public void SetHint(int index, int count)
    {
        StartCoroutine(ShowHint(index));
    }

    IEnumerator ShowHint(int index)
    {
        yield return new WaitForSeconds(index * HintStep);
        hintText.text = (index + 1).ToString();
        hintText.gameObject.SetActive(true);
    }

    public void RemoveHint()
    {
        StopAllCoroutines();
        hintText.gameObject.SetActive(false);
    }

    public void Shrink()
    {
        transform.DOScale(0f, 0.3f).SetEase(Ease.InBack);
    }
}
