/*
 * Fills one score card row with the round number and four score texts, striped by round parity,
 * with one optional score enlarged in white.
 */
using UnityEngine;

public class ScoreCardRow : MonoBehaviour {

    public GameObject _background;
    public TextMesh _roundText;
    public TextMesh[] _scoreTexts;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRoundAndScores(int round, int[] scores, int highlight)
    {
        // Even rounds hide the background and odd rounds show it, which gives alternating stripes
        // down the table.
        if( round % 2 == 0)
        {
            _background.SetActive(false);
        }
        else
        {
            _background.SetActive(true);
        }


        _roundText.text = round.ToString();
        for( int i=0; i<4; i++)
        {
            _scoreTexts[i].text = scores[i].ToString();
            // A highlight of -1 matches no index, so all four scores then take the smaller blue
            // style.
            if (i == highlight)
            {
                _scoreTexts[i].color = new Color(1.0f, 1.0f, 1.0f, 0.871f);
                _scoreTexts[i].characterSize = 0.020f;
            }
            else
            {
                _scoreTexts[i].color = new Color(0.2f, 111.0f / 255f, 1.0f, 0.871f);
                _scoreTexts[i].characterSize = 0.0155f;
            }
        }
    }

}
