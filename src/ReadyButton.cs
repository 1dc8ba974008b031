/*
 * Handles the ready press on the score card. It stops the full-table sound, hides the power-up
 * panel if it is up, and passes itself to CallBackAfterAnimation. Half a second later it resets
 * its graphic's scale. Its TableReady override asks the server for the next game with the selected
 * power-ups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReadyButton : TableTopAnimationCallback
{
	public ServerConnector _server;
	public ScoreCardScript _scorecard;
	public GameObject _ButtonGrfx;
	public PowerUpsPanelScript _powerUpsPanel;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnMouseUpAsButton ()
	{       
        _scorecard.CallBackAfterAnimation(this);
        _scorecard.StopFullTableSound();		
		// Started by name, so renaming the coroutine means changing this string too.
		StartCoroutine("ResetButtonSize");
		if (_powerUpsPanel._PanelisUp){
			_powerUpsPanel.HidePanel();
		}
    }

	IEnumerator ResetButtonSize ()
	{
		yield return new WaitForSeconds (0.5f);
		ButtonReset ();
	}

	public void ButtonReset ()
	{
		_ButtonGrfx.transform.localScale = new Vector3 (1f, 1f, 1f);
	}


	public override void TableReady() {
		_server.nextGame (_powerUpsPanel.GetSelectedItems());
	}
}
