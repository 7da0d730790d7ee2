using UnityEngine;
using DG.Tweening;

public class TutorialController : MonoBehaviour
{
    public GameObject tutGroup;
    public GameObject popup;
    public TouchRaycaster touch;

    /// <summary>
    /// Hidden in Awake, not Start, so that GamePlayManager.Start can show it whichever Start runs first.
    /// </summary>
    void Awake()
    {
        tutGroup.SetActive(false);
    }

    public void Show()
    {
        tutGroup.SetActive(true);
        popup.transform.localScale = Vector2.zero;
        popup.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        touch.SetAcceptTouches(true);
        popup.transform.DOScale(0f, 0.35f).SetEase(Ease.InBack).OnComplete(() => {
            tutGroup.SetActive(false);
        });
    }
}
