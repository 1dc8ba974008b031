/*
 * A base MonoBehaviour for multiplayer peers. It holds host status, the local server reference,
 * this peer's seat, the four-seat userInfos table and the avatars, and offers overridable
 * messaging hooks that do nothing by default. Subclasses call OnEvent and OnOperation to pass
 * decoded dictionaries to subscribers of the two events. StartAdvertising and StopAdvertising
 * check isAdvertising, so repeated calls don't repeat the underlying call.
 */
using UnityEngine;
using System.Collections;

public class MultiPeerClientInterface : MonoBehaviour {

	public bool isMultiPeerServer {get; protected set;}

	/// <summary>
	/// Set only on a hosting peer; subclasses test it in place of isMultiPeerServer to tell a host
	/// from a client.
	/// </summary>
	public LocalServer _localServer;
	public int _tablePosition;

	public event MultiPeerEventHandler _eventHandler;
	public event MultiPeerOperationHandler _operationHandler;

	public bool isAdvertising { get; protected set;} 

	//not really an interface because there are multiple classes
	//with the same funciton names!!
	public virtual void SendMessageToClient(int hostId, int connectionId, int channelId, string method, string message)
	{
		
	}
	public virtual void GotOperationResponse(string param)
	{
		
	}

	public virtual void GotMultiEvent(string param)
	{

	}
	public virtual void becomeAServer()
	{

	}

	public virtual void becomeAClient()
	{

	}

	public virtual void NextGame(int[] pregameItems)
	{

	}

	public virtual void SendMove(int[] cards, int position)
	{
		
	}

	public virtual GameState loadGame()
	{
		return null;
	}

	public virtual void savedGameLoaded(GameState gs)
	{

	}

	public virtual void saveGame()
	{
		_localServer.SaveGameState ();
	}
	public virtual void FillTableWithBots()
	{
		_localServer.FillTableWithBots ();
	}

	protected virtual void OnEvent (IDictionary e)
	{
		// Copying the delegate first means that a listener removed between the null check and the
		// call cannot cause a null invocation.
		var handler = _eventHandler;
		if (handler != null)
		{
			handler(e);
		}
	}

	protected virtual void OnOperation (IDictionary e)
	{
		var handler = _operationHandler;
		if (handler != null)
		{
			handler (e);
		}
	}

	public struct UserInfo
	{
		public bool connected;
		public bool isBot;
		public string alias;
		public int score;
		public int played;
		public Sprite sprite;
	}

	//when the game starts only 2 out of the 4 players may be connected
	//server can request to add some bots at the start up of the game.
	public UserInfo[] userInfos;

	public Sprite userAvatar;
	public Sprite[] botAvatars;

	//testing vars!
	public AlertPanel _alertPanel;
	/// <summary>
	/// Assumes userInfos holds at least 4 seats; it returns true only when every seat is connected,
	/// whether by a human or a bot.
	/// </summary>
	public virtual bool isTableFull()
	{
		for (int i = 0; i < 4; i++) {
			if (!userInfos [i].connected)
				return false;
		}
		return true;
	}

	protected void StartAdvertising()
	{
		if (isAdvertising)
			return;
		isAdvertising = true;
	
		LocalMultiPlayer.advertiseCurrentDevice();

	}

	protected void StopAdvertising()
	{
		if (! isAdvertising)
			return;
		LocalMultiPlayer.stopAdvertising();
		isAdvertising = false;

	}


}
