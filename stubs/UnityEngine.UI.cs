// Stand-in for the engine's UI module (UnityEngine.UI): graphics that hold their colour, text and fill.
// Nothing is drawn; the host program reads them to print the screen.
using System.Collections;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>The alpha that CrossFadeAlpha moves, apart from the colour as in the engine.</summary>
        public float alpha = 1f;
        Material ownMaterial;
        Coroutine fade;

        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopCoroutine(fade);
            fade = StartCoroutine(Fade(alpha, duration));
        }

        IEnumerator Fade(float target, float duration)
        {
            float from = alpha;
            float start = Time.time;
            while (Time.time < start + duration)
            {
                alpha = from + (target - from) * (Time.time - start) / duration;
                yield return null;
            }
            alpha = target;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
    }
}
