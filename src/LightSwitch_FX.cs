/*
 * Holds four lobby objects and three player objects. Each one is switched on by its own
 * parameterless private method that activates it, and no method here ever deactivates them again.
 */
using UnityEngine;

public class LightSwitch_FX : MonoBehaviour {

	public GameObject _LobbyUL;
	public GameObject _LobbyUR;
	public GameObject _LobbyLL;
	public GameObject _LobbyLR;
	public GameObject _Player1;
	public GameObject _Player2;
	public GameObject _Player3;	
	public Color _bulbsOff;
	public Color _bulbsOn;
		
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

			
	}


	void TurnOnLobUL(){

		_LobbyUL.SetActive(true);     
	
	}

	void TurnOnLobUR(){
		
		_LobbyUR.SetActive(true);     
		
	}

	void TurnOnLobLL(){
		
		_LobbyLL.SetActive(true);     
		
	}

	void TurnOnLobLR(){
		
		_LobbyLR.SetActive(true);     
		
	}

	void TurnOnPlayer1(){
		
		_Player1.SetActive(true);     
		
	}

	void TurnOnPlayer2(){
		
		_Player2.SetActive(true);     
		
	}

	void TurnOnPlayer3(){
		
		_Player3.SetActive(true);     
		
	}

}
