using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExcitingBitAnimation : MonoBehaviour {

    public Vector3 target;
    public float duration;
    public Ease type;
    public bool rotates;
    public bool fades;
    private Image im;
    public bool isImage = true;

	void Start () {
        // When isImage is true an Image is required; when false and fades is set, a SpriteRenderer
        // is required.
        if (isImage)
        {
            im = this.GetComponent<Image>();
            // An image's material (the default UI one when none is set) is shared with other images,
            // so the fade works on a copy of its own.
            im.material = new Material(im.material);
            im.material.color = Color.white;
        }
        transform.localRotation = Quaternion.identity;
        // The shrink starts only when the move completes.
        transform.DOLocalMove(target, duration).SetEase(type).OnComplete(delegate ()
        {
            this.transform.DOScale(Vector3.zero, 0.3f);
        });

        if (rotates && isImage)
        {
            GetComponent<RectTransform>().DORotate(new Vector3(0, 0, -180), duration);
        }
        if (fades && isImage)
        {
            im.material.DOFade(0, duration);
        }
        if (fades && !isImage)
        {
            GetComponent<SpriteRenderer>().material.DOFade(0, duration);
        }
        // Outlives the move plus the 0.3 s shrink; a duration of 1 destroys at 1.31 s.
        Destroy(this.gameObject, duration + 0.31f);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
