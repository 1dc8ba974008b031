/*
 * Drives the score card Animator through two bools. HIT shows the card, and TOGGLE hides it. Sound
 * and banner requests are passed on to the sibling CoinScript and to ScoreCardScript.
 */
using UnityEngine;
using System.Collections;

public class ScoreCardAnimationScript : MonoBehaviour
{
    Animator anim;
    public ScoreCardScript _scoreCard;
	CoinScript _SFX;
	
    public float _ScorecardDelay = 3.0f;
	// Use this for initialization
	void Start ()
	{
		_SFX = GetComponent<CoinScript>();
		anim = GetComponent<Animator>();
        anim.SetBool("HIT", false);

        // The card starts hidden, and after _ScorecardDelay seconds (3 by default) runDelay sets
        // HIT, so it shows once with no caller.
        StartCoroutine("runDelay");

	}
        
    IEnumerator runDelay()
    {
        yield return new WaitForSeconds(_ScorecardDelay);
        anim.SetBool("HIT", true);
    }

    // Update is called once per frame
    void Update()
    {
        
	}

    /// <summary>
    /// Both bools are cleared before AnimationOver, so ScoreCardScript can destroy itself if
    /// TurnScoreCardOff flagged it.
    /// </summary>
    void Reset()
    {
        anim.SetBool("HIT", false);
        anim.SetBool("TOGGLE", false);
        _scoreCard.AnimationOver();
    }

    public bool IsScoreCardShowing()
    {
        return anim.GetBool("HIT");
    }

    public void ShowScoreCard()
    {
        anim.SetBool("HIT", true);
    }

    public void HideScoreCard()
    {
        anim.SetBool("TOGGLE", true);
    }
	void PlaySound1()
	{
        _SFX.TriggerSound1();
	}
	
	void PlaySound2()
	{
        _SFX.TriggerSound2();
	}
	
	void ShowAd()
	{
		_scoreCard.ShowBannerAd();
	}
}
