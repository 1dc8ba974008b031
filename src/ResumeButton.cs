/*
 * Resumes play from the score card. It stops the full-table sound, then either hands the score
 * card a null animation callback when the table top is idle or hides the score card directly. In
 * both cases it resumes the user player and hides the power-up panel if it is up.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour
{
    public UserGamePlayer _userPlayer;
    public GameLayerScript _gameLayer;

	public ScoreCardScript _scorecard;  
	public TableTopAnimationEvent _tableTop;
	public PowerUpsPanelScript _powerUpsPanel;
    
    // Use this for initialization
	void Start ()
	{	
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnMouseUp ()
	{		
        _scorecard.StopFullTableSound();
        if (_tableTop.IsIdle()){

            _scorecard.CallBackAfterAnimation(null); 
            _userPlayer.GameResumed();
			if (_powerUpsPanel._PanelisUp){
				_powerUpsPanel.HidePanel();
			}

        } else {
            _scorecard.HideScoreCard();
            _userPlayer.GameResumed();
			if (_powerUpsPanel._PanelisUp){
				_powerUpsPanel.HidePanel();
			}
        }

	} 
     
}
