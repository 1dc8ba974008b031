using UnityEngine;

/// <summary>
/// Forwards win and lose animation events to TheyWinAnimationEvent.
/// </summary>
public class ScoreMultiplierScript : MonoBehaviour {

    public TheyWinAnimationEvent _winAnimation;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void WinAnimationCallback()
    {
        _winAnimation.ScoreMultiplierCallback();        
    }

    /// <summary>
    /// The lose event is forwarded to the score insurance callback.
    /// </summary>
    void loseAnimationCallback()
    {
        _winAnimation.ScoreInsuranceCallback();        
    }
}
