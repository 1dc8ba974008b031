/*
 * On tap, when _isTUT is set, it only activates the score card object. Otherwise it refreshes the
 * card's buttons, shows the card without an ad and widens the button graphic.
 */
using UnityEngine;

public class ScoreMenuButton : MonoBehaviour {
    public ScoreCardScript _scorecard;
    public GameObject _ButtonGraphic;
	
    public bool _isTUT = false;	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        if(_isTUT )
        {
            _scorecard.gameObject.SetActive(true);
        }else{
            _scorecard.UpdateButtons();
            _scorecard.ShowScoreCard(false);
            _ButtonGraphic.transform.localScale = new Vector3(1.15f,1.0f,1.0f);
        }
    }   
}
