/*
 * Animates an image's fill amount toward a target over one second with DOTween. It calls an
 * optional step callback on every tween update and a completion callback at the end; both are
 * registered through SetupCallbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressBar : MonoBehaviour
{
    public Image foregroundImage;

    public System.Action completeCallback;
    public System.Action stepCallback;

    // Use this for initialization
    void Start()
    {
    }

    public void SetupCallbacks(System.Action complete, System.Action step)
    {
        completeCallback = complete;
        stepCallback = step;
    }

    public float Value
    {
        get
        {
            if (foregroundImage != null)
            {
                return foregroundImage.fillAmount;
            }

            return 0;
        }

        set
        {
            if (foregroundImage != null)
            {
                // Fill never drops below 0.02, so 0 still shows a sliver; without an image, reads
                // give 0 and writes do nothing.
                foregroundImage.fillAmount = Mathf.Max(0.02f, value);
            }
        }
    }

    public void UpdateProgress(float percent)
    {
        DOTween.To(() => Value, x => Value = x, percent, 1.0f).OnComplete(OnTweenComplete).OnUpdate(OnTweenStep);
    }

    public void OnTweenStep()
    {
        if (stepCallback != null)
        {
            stepCallback();
        }
    }

    public void OnTweenComplete()
    {
        if (completeCallback != null)
        {
            completeCallback();
        }
    }
}
