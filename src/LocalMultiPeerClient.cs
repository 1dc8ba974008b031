/*
 * Client side of local multiplayer that talks to an in-process _localServer through JSON strings.
 * NextGame and SendMove build Hashtables and serialize them with MiniJSON, then pass them straight
 * to _localServer.GotMessageFromClient; if no server is set, they are dropped. Incoming responses
 * and events are deserialized into dictionaries. Join and Leave events update the userInfos seat
 * array before the whole dictionary goes on to OnEvent, so handlers see the updated seats. Every
 * response goes to OnOperation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using LostPolygon.AndroidBluetoothMultiplayer;
using ExitGames.Client.Photon.LoadBalancing;

public class LocalMultiPeerClient : MultiPeerClientInterface
{

	// Use this for initialization
	void Start ()
	{
		// Four seats; the "seat" value in join and leave events indexes this array, so any seat
		// outside 0-3 throws.
		userInfos = new UserInfo[4];
	}
	
	// Awake function from Unity's MonoBehavior
	void Awake ()
	{
		init();
	}
	
	private void init()
	{
		isMultiPeerServer = false;
	}	
	
    public override void becomeAServer()
    {
		isMultiPeerServer = true;
		// The hosting peer fills seat 0 with its own name, avatar and zeroed counters.
		userInfos[0].alias = LocalMultiPlayer.getLocalPeerName();
		userInfos[0].connected = true;
		userInfos[0].isBot = false;	
		userInfos[0].sprite = userAvatar;
		userInfos[0].score = 0;
		userInfos[0].played = 0;
   }

    public override void becomeAClient()
    {	
		Debug.Log("Become a client");
    }
	
	public override GameState loadGame()
	{
		return _localServer.LoadSavedGame();	
	}
	
	public override void savedGameLoaded(GameState gs)
	{
		_localServer.savedGameLoaded(gs);	
	}
	
	public override void GotOperationResponse(string param)
	{
		HandleOperationResponse(param);	
	}
	
	private void HandleOperationResponse(string param)
	{
		Debug.Log("Multi peer client got multi response = "+ param);
		IDictionary multiResponse = (IDictionary)MiniJSON.Json.Deserialize(param);
		
		// Both listed response types fall through with no local handling. Convert.ToByte throws
		// OverflowException for a responseType above 255.
		switch(Convert.ToByte(multiResponse["responseType"]))
		{
			case (byte)Big2Enum.Big2OpCode.JoinTableOperation:
				break;
			case (byte)Big2Enum.Big2OpCode.SendMoveOp:
				break;
			default:   
				break;
		}

		OnOperation(multiResponse);					
	} 
	
	public override void GotMultiEvent(string param)
	{
		HandleMultiEvent(param);	
	}
	
	private void HandleMultiEvent(string param)
	{
		AlrilioLog.LogDebug("Multi peer client got multi event = "+ param);
		IDictionary multiEvent = (IDictionary)MiniJSON.Json.Deserialize(param);
		
		switch(Convert.ToByte(multiEvent["eventType"]))
		{
			case EventCode.Join:			
				// Join and Leave are handled here before OnEvent runs; every other event code is
				// forwarded without any local change.
				JoinTableEvent(multiEvent);
				break;			
			case EventCode.Leave:
				LeaveTableEvent(multiEvent);
				break;
			default:   
				break;
		}
		
		OnEvent(multiEvent);
	} 
	
	public void GotMessageForServer(string param)
	{
		HandleMessageForServer(param);
	} 
	
	private void HandleMessageForServer(string param)
	{
		if (_localServer)
		{
			_localServer.GotMessageFromClient(param);	
		}
	}
	
	
	
	private void JoinTableEvent(IDictionary message)
	{
		int seat = Convert.ToInt32(message["seat"]);
		userInfos[seat].connected = true;
		userInfos[seat].isBot = Convert.ToBoolean(message["isBot"]);
		if (userInfos[seat].isBot)
		{
			// Random.Range with int bounds excludes the upper bound, so bots get avatar 0 or 1.
			userInfos[seat].sprite = botAvatars[UnityEngine.Random.Range(0,2)];
		}
		else
		{
			userInfos[seat].sprite = userAvatar;
		}
		
		userInfos[seat].alias = (string)message["peerId"];
		userInfos[seat].score = 0;
		userInfos[seat].played = 0;
	}	
	
	private void LeaveTableEvent(IDictionary message)
	{
		int seat = Convert.ToInt32(message["seat"]);
		// If the leaving seat is this client's own position, it is treated as a lost server: show
		// an alert, go back to the menu scene and destroy this client. Any other seat is just
		// reset to empty.
		if (seat == _tablePosition){
			AlertPanel.Instance().addAlert("Alert.ServerDisconnected", String.Empty, "Alert.OK");
			UnityEngine.SceneManagement.SceneManager.LoadScene("02Menu2_02");				
			Destroy(gameObject);
		} else {
			userInfos[seat].connected = false;
			userInfos[seat].isBot = false;
			userInfos[seat].alias = String.Empty;
			userInfos[seat].score = 0;
			userInfos[seat].played = 0;
		}
	}	
	
	
	private void JoinTableFailed(string reason)
	{
		AlertPanel.Instance().addAlert("Alert.JoinLocalTableFailed", reason, "Alert.OK");
		UnityEngine.SceneManagement.SceneManager.LoadScene("02Menu2_02");	
		Destroy(gameObject);
	}
	
	public override void NextGame(int[] pregameItems)
	{
		Hashtable messageForServer = new Hashtable();
        messageForServer.Add("eventType",(byte)Big2Enum.Big2CustomEventCodes.NextGameEvent);					
		messageForServer.Add("seat",_tablePosition);
				
		SendMessageToServer(messageForServer);
	}	
	
	public override void SendMove(int[] cards, int position)
	{
		Hashtable messageForServer = new Hashtable();
        messageForServer.Add("eventType",(byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent);	
		// SendMove sends the position it is given, while NextGame always sends this client's own
		// _tablePosition.
		messageForServer.Add("seat",position);			
		messageForServer.Add("cards",cards);
		
		SendMessageToServer(messageForServer);
	}		
	
	private void SendMessageToServer(Hashtable message)
	{
		if(_localServer)
		{
			string messageString = Json.Serialize(message);
			_localServer.GotMessageFromClient(messageString);
		}
	}
}
