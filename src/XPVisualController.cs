using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class XPVisualController : MonoBehaviour
{

    public Text xpText;
    public Text titleText;
    public Text rankNumText;
    public Transform rankImg;
    public ProgressBar bar;
    public Text levelUpText;
    public AudioSource levelUpSound;
    public AudioSource tickSound;
    public GameObject levelUpBits;

    private float startP;
    private float endP;
    private int startXP;
    private int endXP;
    private int points;
    private System.Action<bool> completeCallback;
    private float lastStepTime;
	private int lastXPPartial;

	void Start()
	{
		// The bar calls Step while animating and Complete when it finishes.
		bar.SetupCallbacks(Complete, Step);
		titleText.text = XPManager.GetInstance().GetRankName();
		xpText.text = XPText(XPManager.GetInstance().GetXP());
		Show();
		levelUpText.text = string.Empty;
		rankNumText.text = XPManager.GetInstance().GetRankNum().ToString();
	}

    public void SetCallback(System.Action<bool> complete)
    {
        completeCallback = complete;
    }

    public void AddAndShowPoints(int pts)
    {
        levelUpText.text = string.Empty;
        rankNumText.text = XPManager.GetInstance().GetRankNum().ToString();
        points = pts;
        // AddXP runs only in Complete, so every rank getter still refers to the old rank during
        // the animation.
        startXP = XPManager.GetInstance().GetXP();
        endXP = XPManager.GetInstance().GetXP() + pts;
        xpText.text = XPText(XPManager.GetInstance().GetXP());

        // Fraction within the current rank. With xp 100, Beginner at 66 and the next rank at 139:
        // (100-66)/73 ≈ 0.47. The top rank has no next threshold (-1), so the bar stays full there.
        bool topRank = XPManager.GetInstance().GetNextRankUnlock() < 0;
        startP = topRank ? 1f : 1f * (XPManager.GetInstance().GetXP() - XPManager.GetInstance().GetRankUnlock()) / (XPManager.GetInstance().GetNextRankUnlock() - XPManager.GetInstance().GetRankUnlock());
        // Capped at 1, so a gain that crosses a rank fills the bar. From 100 to 150 gives
        // (150-66)/73 > 1, which becomes 1.
        endP = topRank ? 1f : Mathf.Min(1f, 1f * (XPManager.GetInstance().GetXP() + pts - XPManager.GetInstance().GetRankUnlock()) / (XPManager.GetInstance().GetNextRankUnlock() - XPManager.GetInstance().GetRankUnlock()));

        bar.Value = startP;
        bar.UpdateProgress(endP);
    }

    public void Show()
    {
        levelUpText.text = string.Empty;
        rankNumText.text = XPManager.GetInstance().GetRankNum().ToString();
        xpText.text = XPText(XPManager.GetInstance().GetXP());
        lastXPPartial = XPManager.GetInstance().GetXP();

        var val = XPManager.GetInstance().GetNextRankUnlock() < 0 ? 1f : 1f * (XPManager.GetInstance().GetXP() - XPManager.GetInstance().GetRankUnlock()) / (XPManager.GetInstance().GetNextRankUnlock() - XPManager.GetInstance().GetRankUnlock());

        bar.Value = val;
    }


    public void Complete()
	{
        xpText.text = XPText(endXP);

        bool levelUp = false;
        // This compares against the old rank's threshold, before the points are stored; the top
        // rank has none.
        if (XPManager.GetInstance().GetNextRankUnlock() >= 0 && endXP >= XPManager.GetInstance().GetNextRankUnlock())
        {
            levelUpText.text = "Level Up!";
            Sequence seq = DOTween.Sequence();
            seq.Append(rankImg.DOScale(1.5f, 0.2f).SetEase(Ease.OutElastic));
            levelUp = true;
            levelUpSound.Play();
            levelUpBits.SetActive(true);
        }
        // The getters below now report the new rank.
        XPManager.GetInstance().AddXP(points);

        rankNumText.text = XPManager.GetInstance().GetRankNum().ToString();
        titleText.text = XPManager.GetInstance().GetRankName();

        if (completeCallback != null)
        {
            if (levelUp)
            {
                completeCallback(true);
            }
            else
            {
                completeCallback(false);
            }
        }
    }

    public void Step()
    {
        // Maps the bar position back to 0..1 of the animated range. The text therefore counts all
        // the way to endXP even when the bar stops at 1. At the top rank the bar does not move.
        float partial = endP > startP ? (bar.Value - startP) / (endP - startP) : 1f;
        var prevText = xpText.text;
        xpText.text = XPText((int)(startXP + (endXP - startXP) * partial));

        // Ticks only when the shown number changes. Pitch rises from 1 to 2 over the animation.
        if (prevText != xpText.text)
        {
            lastStepTime = Time.time;
            tickSound.pitch = 1f + partial;
            tickSound.Play();
        }
    }

    // "xp/next"; the top rank has no next threshold, so only the XP shows there.
    string XPText(int xp)
    {
        int next = XPManager.GetInstance().GetNextRankUnlock();
        return next < 0 ? xp.ToString() : xp + "/" + next;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
