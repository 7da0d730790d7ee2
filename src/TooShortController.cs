/*
 * Shows a popup with touch input blocked, scaling it up from zero with an overshoot, and hides it
 * by scaling it down and then accepting touches again.
 */
using UnityEngine;
using DG.Tweening;

public class TooShortController : MonoBehaviour {

    public GameObject shortGroup;
    public GameObject popup;
    public TouchRaycaster touch;

	void Start () {
        shortGroup.SetActive(false);
	}

    public void Show()
    {
        touch.SetAcceptTouches(false);
        shortGroup.SetActive(true);
        popup.transform.localScale = Vector2.zero;
        popup.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        touch.SetAcceptTouches(true);
        popup.transform.DOScale(0f, 0.35f).SetEase(Ease.InBack).OnComplete(() => {
            // The group is deactivated only after the shrink ends, so the closing animation stays
            // visible.
            shortGroup.SetActive(false);
        });
    }
	
	// Update is called once per frame
	void Update () {
        
	}
}
