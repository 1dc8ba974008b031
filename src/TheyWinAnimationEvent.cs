/*
 * Shows the end-of-hand result panel for either the local player's win (ShowIWin) or another
 * player's win (ShowTheyWin). Each Show call fills in the headshot, name, score, points, power-up
 * sprites and winning cards, then activates the object and sets the animator's TheyWon bool.
 * Several methods, including the private WinCam, WinCamoff and CardsOff, have no caller in this
 * class and carry the sequence forward once the panel is shown. While _UpdateTextMesh is set,
 * Update polls the coin factory; when the queue drains, or at EndAnimation if no coins are
 * pending, the score card is shown and CloseTheyWin resets the animator, queues achievement alerts
 * and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class TheyWinAnimationEvent : MonoBehaviour {

	public ScoreCardScript _scorecard;
	public Cam_FX _Camera;
	public InHandScript _inHAND;
	public SpriteRenderer _headshotRenderer;
	public TextMesh _nameMesh;
	public TextMesh _scoreMesh;
	public TextMesh _pointMesh;
	public TextMesh _winMesh;
	public TextMesh _scoreLossMesh;
    public bool _YouLost;
    /// <summary>
    /// Set by ShowTheyWin when the insurance factor is below 1; PowerUpChecker reads it and clears
    /// it.
    /// </summary>
    private bool _Insurance;
    public GameObject _YouLostElements;
    public TextMesh _didNotDingDaiMessage;

    public GameObject _PointsPowerUp;
    public GameObject _ScoresPowerUp;
    public GameObject _InsurancePowerUp;
    public SpriteRenderer _PointsPUType;
    public SpriteRenderer _ScorePUType;
    public SpriteRenderer _InsurancePUType;
    public TextMesh _pointMultiplierText;
    public TextMesh _scoreMultiplierText;
    public TextMesh _insuranceText;

    public TextMesh _BottomTitleText;

    public Sprite[] scoreMultiplierSprites;
    public Sprite[] pointMultiplierSprites;
    public Sprite[] insuranceSprites;

	public SpriteRenderer[] _cardsRenderer;
	private Animator anim;
	/// <summary>
	/// Stays false until PowerUpChecker runs, and ByPassAnimation refuses to act before then;
	/// PowerUpReset clears it again.
	/// </summary>
	private	bool _readyToByPass = false;
	private AlertPanel _alertPanel;

	public int[] _achievementIds;
	private int _score;
	private int _points;
    private int _scoreloss;

    public AudioClip _SoundClip;
    public AudioClip _SoundClip2;

    private GameObject _AudioBucket;

    public PregameItemsUI _PreGameItems;

    public MuteTrigger _Muter;

    /// <summary>
    /// While true, Update calls CoinScoreUpdate every frame; it is set when coins are requested and
    /// cleared once the queue drains.
    /// </summary>
    private bool _UpdateTextMesh;
    /// <summary>
    /// Set only by PointMultiplierCallback; it routes CoinScoreUpdate to the longer 1.5 s / 3 s
    /// close timing.
    /// </summary>
    private bool _HasPowerUp;

	public bool _HasCoins;
	/// <summary>
	/// Tells EndAnimation that coins are still being produced; in that case it sets
	/// _closeAfterCoins instead of closing, and CoinScoreUpdate performs the close later.
	/// </summary>
	private bool _coinsCreated;
	private bool _closeAfterCoins;

    public float Timer = 3f;
    /// <summary>
    /// Starts true. WinCam sets it false and WinCamoff sets it back, so coins are spawned at most
    /// once per WinCam, and ByPassAnimation only triggers HIT while it is false.
    /// </summary>
    private bool finished = true;
    /// <summary>
    /// _scoreMultiplier and _pointMultiplier are replaced by either Show call; _scoreInsurance is
    /// replaced only by ShowTheyWin.
    /// </summary>
    private float _scoreMultiplier = 1.3f;
    private int _pointMultiplier = 4;
    private float _scoreInsurance = 1f;

    public float maxVol = 1f;
    public float minVol = 0.8f;
    public float maxDis = 20f;
    public float minDis = 10f;
    public float _PitchLo = 1f;
    public float _PitchHi = 1f;

	void Start()
	{
        // Missing references are only logged, and setup continues.
        if (!_scoreLossMesh)
        {
            Debug.LogError("score loss not set " + gameObject.name);
        }

        if (!_insuranceText)
        {
            Debug.LogError("insurance text not set " + gameObject.name);
        }

		_coinsCreated = false;

		// Coin generation speed starts at 0.08. WinCamoff later sets it to 0.1, and the bypass
		// methods set it to 0.025.
		if (CoinFactory.Instance()) { CoinFactory.Instance()._CoinGenSpeed = 0.08f; } 
        _YouLostElements.SetActive(false);
        _BottomTitleText.text = LanguageManager.Instance.GetTextValue("GamePlay.YouHaveEarned");
        _InsurancePowerUp.SetActive(false);

		anim = GetComponent<Animator> ();
		GameObject tempGO = GameObject.Find ("0Alert");
		if (tempGO) { _alertPanel = tempGO.GetComponent<AlertPanel> (); }
		else { Debug.Log ("NO ALERT PANEL"); }

		// Hides the panel right after setup; the Show methods reactivate it.
		gameObject.SetActive (false);
	}

    private void Update()
    {
        if (_UpdateTextMesh)
        {
            CoinScoreUpdate();
        }
    }

    public void ResetPowerUpItems()
    {
        _PreGameItems.ResetItems(); 
    }

    public void ShowIWin(
        GamePlayer gamePlayer,
        int[] cards,
        int score, int points,
        int[] achievements,
        float scoreMultiplier, int pointMultiplier)
	{
		_scorecard.UpdateButtons ();
		_headshotRenderer.sprite = gamePlayer.sprite;
        _nameMesh.text = LanguageManager.Instance.GetTextValue("GamePlay.You");
        _winMesh.text = LanguageManager.Instance.GetTextValue("GamePlay.Win");
        _BottomTitleText.text = LanguageManager.Instance.GetTextValue("GamePlay.YouHaveEarned");

		// _score and _points are kept because the multiplier callbacks and WinCamoff read them
		// after the animation has started.
		_score = score;
		_scoreMesh.text = "+" + score;

		_points = points;
		_pointMesh.text = "+" + points;


        TriggerSound();

        // A zero-point win hides the whole points row by deactivating the parent of the text.
        if (points == 0)
        {
            _pointMesh.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _pointMesh.transform.parent.gameObject.SetActive(true);
        }
		
        _achievementIds = achievements;

        _pointMultiplier = pointMultiplier;
        _scoreMultiplier = scoreMultiplier;
        // Only 2, 4 and 8 choose a sprite; any other value leaves the previous sprite in place.
        switch (pointMultiplier)
        {
            case 2://x2
                _PointsPUType.sprite = pointMultiplierSprites[0];
                break;
            case 4:
                _PointsPUType.sprite = pointMultiplierSprites[1];
                break;
            case 8:
                _PointsPUType.sprite = pointMultiplierSprites[2];
                break;
        }
        // Shows only the extra points the multiplier adds: 10 points at x4 gives 10 * 3 = +30.
        _pointMultiplierText.text = "+" + ((points * (pointMultiplier - 1))).ToString();

        // Exact float equality; a value that equals none of the three literals leaves the sprite
        // unchanged.
        if (scoreMultiplier == 1.1f)
        {
            _ScorePUType.sprite = scoreMultiplierSprites[0];
        }
        else if (scoreMultiplier == 1.3f)
        {
            _ScorePUType.sprite = scoreMultiplierSprites[1];
        }
        else if (scoreMultiplier == 1.5f)
        {
            _ScorePUType.sprite = scoreMultiplierSprites[2];
        }

        // Shows only the extra score, truncated: 25 at 1.3 gives (int)(25 * 0.3) = +7.
        _scoreMultiplierText.text = "+" + ((int)(score * (scoreMultiplier - 1))).ToString();
        _scoreMultiplierText.gameObject.SetActive(true);

		// Cards are centred in five slots. One card uses slot 2, two cards use slots 1 and 3,
		// three use slots 1 to 3, and five fill all slots. Four cards, or any other count, logs an
		// error and leaves the slots as they were.
		switch (cards.Length)
		{
		case 1:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(false);
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[3].gameObject.SetActive(false);
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 2:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[2].gameObject.SetActive(false);
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 3:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[2]];
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 5:
			_cardsRenderer[0].gameObject.SetActive(true);
			_cardsRenderer[0].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[2]];
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[3]];
			_cardsRenderer[4].gameObject.SetActive(true);
			_cardsRenderer[4].sprite = CardsFactory.Instance().miniCardSprites[cards[4]];
			break;
		default:
			Debug.LogError("INVALID WINNING MOVE!!!!");
			break;
		}

		// The object is activated before TheyWon is set, so the animator is running when the
		// result animation starts.
		gameObject.SetActive(true);
		anim.SetBool("TheyWon",true);
	}

    /// <summary>
    /// Reveals the power-up panels for the multipliers recorded by the last Show call. After a loss
    /// it also shows the loss elements and, when insured, the insurance panel, clearing those
    /// one-shot flags. After ShowTheyWin _pointMultiplier is 1, so the points panel stays hidden.
    /// </summary>
    public void PowerUpChecker()
    {
        if (_pointMultiplier > 1)
        {
            _PointsPowerUp.SetActive(true);
        }
        if (_scoreMultiplier > 1)
        {
            _ScoresPowerUp.SetActive(true);
        }
        if (_YouLost)
        {
            _YouLostElements.SetActive(true);
            _YouLost = false;

            if (_Insurance)
            {
                _InsurancePowerUp.SetActive(true);
                _Insurance = false;
            }
        }

        // From here on, ByPassAnimation may act.
        _readyToByPass = true;
    }
    /// <summary>
    /// Returns the power-up panels and the bypass gate to their hidden, closed state before the
    /// next result.
    /// </summary>
    public void PowerUpReset()
    {
        _readyToByPass = false;
        _PointsPowerUp.SetActive(false);
        _ScoresPowerUp.SetActive(false);
        _YouLostElements.SetActive(false);
        _InsurancePowerUp.SetActive(false);
    }

    public void ShowTheyWin(GamePlayer winner, int[] cards, int score, int scoreDeduction, float scoreMultiplier, float scoreInsurance, bool didNotDingDai, GamePlayer didNotDingDaiPlayer)
	{
		_scorecard.UpdateButtons ();
		_headshotRenderer.sprite = winner.sprite;
		_nameMesh.text = winner.alias;
		_winMesh.text = LanguageManager.Instance.GetTextValue("GamePlay.Wins");
        // PowerUpChecker reads this to show the loss elements.
        _YouLost = true;
        _BottomTitleText.text = LanguageManager.Instance.GetTextValue("GamePlay.YourScore");

		_score = score;
        _scoreloss = scoreDeduction;
		_scoreMesh.text = "+" + score;
        // On another player's win the points row is always hidden and no achievements are
        // reported.
        _pointMesh.transform.parent.gameObject.SetActive(false);
		_achievementIds = new int[0];

        _scoreLossMesh.text = scoreDeduction.ToString();

        // Any factor below 1 counts as insurance; a factor of 1 or more means none.
        _Insurance = scoreInsurance < 1f;
        _scoreInsurance = scoreInsurance;
        if (_Insurance)
        {
            AlrilioLog.LogDebug("@@@@@insurance is true");

            // Amount the insurance removes from the deduction: with a deduction of 100 at 0.5,
            // this is 100 - 50 = 50, and the text below reads +-50.
            int difference = scoreDeduction - (int)(scoreDeduction * scoreInsurance);
            AlrilioLog.LogDebug("diff = " + difference);

            _insuranceText.gameObject.SetActive(true);
            _insuranceText.text = "+" + (-difference);
            AlrilioLog.LogDebug("insurance = " + _scoreInsurance);

            if (_scoreInsurance == 0.9f)
            {
                _InsurancePUType.sprite = insuranceSprites[0];
            }
            else if (_scoreInsurance == 0.7f)
            {
                _InsurancePUType.sprite = insuranceSprites[1];
            }
            else if (_scoreInsurance == 0.5f)
            {
                _InsurancePUType.sprite = insuranceSprites[2];
            }
        }
        else
        {
            _insuranceText.gameObject.SetActive(false);
        }

        // A loss earns no points. A multiplier of 1 keeps the points panel hidden in
        // PowerUpChecker and passes x1 to the achievement alerts.
        _points = 0;
        _pointMultiplier = 1;

        _scoreMultiplier = scoreMultiplier;
        // Unlike ShowIWin, the extra-score text is shown only when the multiplier is above 1.
        if (scoreMultiplier > 1)
        {
            AlrilioLog.LogDebug("@@@@@score multiplier is true");

            int difference = (int)(score * (scoreMultiplier - 1));
            AlrilioLog.LogDebug("diff = " + difference);

            _scoreMultiplierText.gameObject.SetActive(true);
            _scoreMultiplierText.text = "+" + ((int)(score * (scoreMultiplier - 1))).ToString();
            AlrilioLog.LogDebug("score multiplier = " + _scoreMultiplier);

            if (_scoreMultiplier == 1.1f)
            {
                _ScorePUType.sprite = scoreMultiplierSprites[0];
            }
            else if (_scoreMultiplier == 1.3f)
            {
                _ScorePUType.sprite = scoreMultiplierSprites[1];
            }
            else if (_scoreMultiplier == 1.5f)
            {
                _ScorePUType.sprite = scoreMultiplierSprites[2];
            }
        }
        else
        {
            _scoreMultiplierText.gameObject.SetActive(false);
        }

        // didNotDingDaiPlayer is read only when the flag is true.
        if (didNotDingDai)
        {
            _didNotDingDaiMessage.gameObject.SetActive(true);
            _didNotDingDaiMessage.text = didNotDingDaiPlayer.alias + " " + LanguageManager.Instance.GetTextValue("GamePlay.DidNotDingDaiMessage");
        }
        else
        {
            _didNotDingDaiMessage.gameObject.SetActive(false);
        }

        // A loss plays the second clip; ShowIWin plays the first.
        TriggerSound2();

        switch (cards.Length)
		{
		case 1:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(false);
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[3].gameObject.SetActive(false);
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 2:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[2].gameObject.SetActive(false);
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 3:
			_cardsRenderer[0].gameObject.SetActive(false);
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[2]];
			_cardsRenderer[4].gameObject.SetActive(false);
			break;
		case 5:
			_cardsRenderer[0].gameObject.SetActive(true);
			_cardsRenderer[0].sprite = CardsFactory.Instance().miniCardSprites[cards[0]];
			_cardsRenderer[1].gameObject.SetActive(true);
			_cardsRenderer[1].sprite = CardsFactory.Instance().miniCardSprites[cards[1]];
			_cardsRenderer[2].gameObject.SetActive(true);
			_cardsRenderer[2].sprite = CardsFactory.Instance().miniCardSprites[cards[2]];
			_cardsRenderer[3].gameObject.SetActive(true);
			_cardsRenderer[3].sprite = CardsFactory.Instance().miniCardSprites[cards[3]];
			_cardsRenderer[4].gameObject.SetActive(true);
			_cardsRenderer[4].sprite = CardsFactory.Instance().miniCardSprites[cards[4]];
			break;
		default:
			Debug.LogError("INVALID WINNING MOVE!!!!");
			break;
		}
		
		gameObject.SetActive (true);
		anim.SetBool ("TheyWon", true);
	}

	/// <summary>
	/// Overwrites the score text and makes it visible without changing _score, so a later
	/// ScoreMultiplierCallback replaces this text.
	/// </summary>
	public void SetAddedScore(int score)
	{
		_scoreMesh.text = "+" + score;
		_scoreMesh.gameObject.SetActive (true);
	}


	/// <summary>
	/// Clearing finished arms WinCamoff and lets ByPassAnimation trigger HIT.
	/// </summary>
	private void WinCam()
	{
		finished = false;
		if (_Camera) {_Camera.WinnerOn ();}
	}

    public void MuterTrigs()
    {
        _Muter.MuteTrack();
    }

	private void CardsOff()
	{
		_inHAND.CardsOff ();
	}

	/// <summary>
	/// With no coins pending, shows the score card now and closes after 1.5 s. Otherwise it sets
	/// _closeAfterCoins, and the first branch of CoinScoreUpdate performs both once the queue
	/// drains.
	/// </summary>
	public void EndAnimation()
	{
        if (!_coinsCreated)
        {
            StartCoroutine(ScoreCardDelay(0.0f));
            StartCoroutine(CloseTheyWin(1.5f));
        }
        else
        {
            _closeAfterCoins = true;
        }
	}

	/// <summary>
	/// Returns whether a skip was accepted. Before PowerUpChecker it does nothing. After it, the
	/// method speeds up coin generation, and while the win camera is still on it also sets HIT on
	/// this animator and on every visible power-up panel.
	/// </summary>
	public bool ByPassAnimation()
	{
		if (_readyToByPass)
		{
			CoinFactory.Instance()._CoinGenSpeed = 0.025f;

			if (!finished)
			{
				anim.SetBool ("HIT",true);

                if (_PointsPowerUp.activeSelf)
                {
                    _PointsPowerUp.GetComponent<Animator>().SetBool("HIT", true);
                }
                if (_ScoresPowerUp.activeSelf)
                {
                    _ScoresPowerUp.GetComponent<Animator>().SetBool("HIT", true);
                }
                if (_InsurancePowerUp.activeSelf)
                {
                    _InsurancePowerUp.GetComponent<Animator>().SetBool("HIT", true);
                }
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes the same coin-speed change as ByPassAnimation, but without the _readyToByPass gate.
	/// </summary>
	public void ByPassCoin()
	{
		CoinFactory.Instance()._CoinGenSpeed = 0.025f;
	}

	/// <summary>
	/// A coin queue of fewer than 2 counts as done. With a points power-up, the score card and
	/// close are scheduled here; without one, only if the animation ended while the coins ran.
	/// </summary>
	public void CoinScoreUpdate()
	{
		// Without a power-up, clears the coin flags and, if EndAnimation has already fired,
		// performs its deferred close.
		if (CoinFactory.Instance().coinToCreate < 2 && !_HasPowerUp)
		{
			_coinsCreated = false;
            _UpdateTextMesh = false;
            if (_closeAfterCoins)
            {
                _closeAfterCoins = false;
                StartCoroutine(ScoreCardDelay(0.0f));
                StartCoroutine(CloseTheyWin(1.5f));
            }
		}

        // With a power-up, uses longer timings. Because _UpdateTextMesh and _HasPowerUp are
        // cleared right away, the coroutines start only once.
        if (CoinFactory.Instance().coinToCreate < 2 && _HasPowerUp)
        {
            StartCoroutine(ScoreCardDelay(1.5f));
            StartCoroutine(CloseTheyWin(3f));
            _HasCoins = false;
            _HasPowerUp = false;
            _closeAfterCoins = false;
            _UpdateTextMesh = false;
        }
	}

	/// <summary>
	/// Acts only once per WinCam. It requests coins for the unmultiplied points and turns on
	/// polling even when no coins were queued, so CoinScoreUpdate can still finish the sequence.
	/// </summary>
	private void WinCamoff()
	{
		if (!finished) 
		{
			CoinFactory.Instance()._CoinGenSpeed = 0.1f;
			CoinFactory.Instance().CreateCoin (_points);
			// If the factory queued nothing, _coinsCreated stays false and EndAnimation closes
			// directly.
			if (CoinFactory.Instance().coinToCreate > 0)
            {
                _coinsCreated = true;
			} 
			_UpdateTextMesh = true;

			if (_Camera) {_Camera.WinnerOff ();}
			finished = true;
		}
	}

    /// <summary>
    /// Shows the multiplied total (10 points at x4 reads +40) and requests coins for that total.
    /// _HasPowerUp then routes CoinScoreUpdate to the longer close timing.
    /// </summary>
    public void PointMultiplierCallback()
    {
		_pointMesh.text = "+" + (_points * _pointMultiplier).ToString();
		_HasPowerUp = true;
		_HasCoins = true;
		CoinFactory.Instance().CreateCoin (_points * _pointMultiplier);
        _coinsCreated = true;
		_UpdateTextMesh = true;
    }
    /// <summary>
    /// Shows the multiplied total, truncated: 25 at 1.3 reads +32.
    /// </summary>
    public void ScoreMultiplierCallback()
    {
		_scoreMesh.text = "+" + ((int)(_score * _scoreMultiplier)).ToString();
    }
    /// <summary>
    /// Shows the deduction after insurance: 100 at 0.5 reads 50.
    /// </summary>
    public void ScoreInsuranceCallback()
    {
		_scoreLossMesh.text = ((int)(_scoreloss * _scoreInsurance)).ToString();
    }

    /// <summary>
    /// After the wait, clears HIT and TheyWon and queues one alert per achievement id, then waits 2
    /// s more before hiding the panel.
    /// </summary>
    IEnumerator CloseTheyWin(float WaitTime)
    {
		yield return new WaitForSeconds (WaitTime);
		anim.SetBool("HIT", false);
		anim.SetBool ("TheyWon", false);
		AlrilioLog.LogDebug ("TheyWinClosing");

		//Alert User of Acheivement Unlocked
		if (_achievementIds != null && _alertPanel)
		{
			for(int index = 0; index < _achievementIds.Length; index++)
			{
				// Each id is used directly as an index into the manager's achievement list.
				Achievement cur = AchievementManager.Instance().getAchievements()[_achievementIds[index]];
                // The current point multiplier goes with each alert; after a loss it is 1.
                _alertPanel.addAchievement(cur, 0, _pointMultiplier);
			}
		}

		yield return new WaitForSeconds (2f);
		gameObject.SetActive (false);
    }

    IEnumerator ScoreCardDelay(float WaitTime)
    {
		yield return new WaitForSeconds (WaitTime);
		ShowScoreCard ();
		AlrilioLog.LogDebug ("ScoreCard Comin'in!");
    }

	private void ShowScoreCard()
	{
		_scorecard.ShowScoreCard (true);
	}

    public void TriggerSound()
    {
        if (AudioManager.Instance())
        {
            // Plays at this object's position with volume and pitch drawn from the inspector
            // ranges; nothing plays when no AudioManager exists.
            AudioManager.Instance().PlayCLipAtPointwPitch(gameObject, _SoundClip, transform.position, Random.Range(minVol, maxVol), Random.Range(_PitchLo, _PitchHi), maxDis, minDis);
        }
    }
    public void TriggerSound2()
    {
        if (AudioManager.Instance())
        {
            AudioManager.Instance().PlayCLipAtPointwPitch(gameObject, _SoundClip2, transform.position, Random.Range(minVol, maxVol), Random.Range(_PitchLo, _PitchHi), maxDis, minDis);
        }
    }
}
