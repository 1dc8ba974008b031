/*
 * Drives the lobby scene from the shared Big2PhotonClient singleton. Start fills the top bar with
 * the client's score, rounds, streak and points. It then either rejoins a stored table or joins
 * the lobby, and shows the ad banner. While the component is enabled, three client callbacks are
 * routed to it: state changes switch scenes and show or hide the spinner, and game list events
 * rebuild _tableInfos and redraw _openTables. Buttons call JoinAnyTable, BackToMainMenu or Logout,
 * and the scene reacts to the state the client reports afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using SmartLocalization;

public class LobbySceneScript : MonoBehaviour
{
		/// <summary>
		/// UpdateEventHandler clears and refills this list, then calls RefreshTable.
		/// OpenTablesTable reads it by index to build its rows.
		/// </summary>
		public List<TableInfo> _tableInfos = new List<TableInfo> ();
		public OpenTablesTable _openTables;
		private TopBarScript _topBarScript;
		public TextMesh _roomNameMesh;
		private AlrilioRevMobBanner _adControl;

		/// <summary>
		/// Set when the client reports LeavingRoom. A later LoggedIn state then loads the menu
		/// scene instead of joining the lobby again. Start resets it to false.
		/// </summary>
		private bool _leavingRoom;

		// Use this for initialization
		void Start ()
		{
				Big2PhotonClient client = Big2PhotonClient.Instance ();

				GameObject topbar = GameObject.Find ("1TopBar");
				if (topbar) {
						_topBarScript = topbar.GetComponent<TopBarScript> ();
				}
				if (_topBarScript) {
						_topBarScript.UpdateScoreAndRounds (client._score, client._played, client._currentStreak);
						_topBarScript.UpdatePoints (client.Points);
				}

				_roomNameMesh.text = "-";

				// A non-empty stored table name makes the client try to rejoin that table. A null
				// or empty one joins the lobby instead.
				if (Big2PhotonClient.Instance ()._table != null && Big2PhotonClient.Instance ()._table.Length > 0) {
						Debug.Log ("Trying to rejoin table " + Big2PhotonClient.Instance ()._table);
						Big2PhotonClient.Instance ().RejoinTable (Big2PhotonClient.Instance ()._table);
				} else {
						Debug.Log ("Joining Lobby!!");
						Big2PhotonClient.Instance ().JoinLobby ();
				}

				// If the banner object is absent, _adControl stays null, and every later
				// HideBanner call in ClientStateChange is skipped by its null check.
				GameObject revmob = GameObject.Find ("0Revmob");
				if (revmob) {
						_adControl = revmob.GetComponent<AlrilioRevMobBanner> ();
						_adControl.ShowBanner ();
				} else {
						Debug.Log ("Revmob module missing!!");
				}

				_leavingRoom = false;
		}

		/// <summary>
		/// Pairs with OnDisable, so the long-lived client stops calling into this component once it
		/// is disabled, including when a scene load removes it.
		/// </summary>
		void OnEnable ()
		{
				Big2PhotonClient.Instance ()._stateChangeHandler += ClientStateChange;
				Big2PhotonClient.Instance ()._operationHandler += this.OperationHandler;
				Big2PhotonClient.Instance ()._eventHandler += UpdateEventHandler;
		}

		void OnDisable ()
		{
				Big2PhotonClient.Instance ()._stateChangeHandler -= ClientStateChange;
				Big2PhotonClient.Instance ()._operationHandler -= this.OperationHandler;
				Big2PhotonClient.Instance ()._eventHandler -= UpdateEventHandler;
		}

		// Update is called once per frame
		void Update ()
		{
	
		}

		/// <summary>
		/// Maps each client state to a UI action. States that move away from the lobby hide the
		/// banner and load another scene, and the entering states show the spinner. Disconnecting,
		/// LeavingTable and LoggingOut change nothing.
		/// </summary>
		public void ClientStateChange (Big2PhotonClient.Big2ClientState state)
		{

				Debug.Log ("client state chagned " + state);

				switch (state) {
				case Big2PhotonClient.Big2ClientState.Disconnected:
						{
								if (_adControl) {
										_adControl.HideBanner ();
								}
			
								SceneManager.LoadScene ("02Menu2_02");
								break;
						}
				case Big2PhotonClient.Big2ClientState.Disconnecting:
						{
								break;
						}
				case Big2PhotonClient.Big2ClientState.LoggedIn:
						{
								if (_adControl) {
										_adControl.HideBanner ();
								}

								Debug.Log ("I am logged in");
								// Logging in again after a LeavingRoom state means the user left
								// the lobby, so the menu loads. Otherwise the lobby is joined.
								if (!_leavingRoom) {
										Big2PhotonClient.Instance ().JoinLobby ();
								} else {
										SceneManager.LoadScene ("02Menu2_02");
								}

								break;
						}
				case Big2PhotonClient.Big2ClientState.EnteringRoom:
						{
								AlertPanel.Instance ().showSpinner ();
								break;
						}
				case Big2PhotonClient.Big2ClientState.InRoom:
						{
								// While TryingRejoin is set, the spinner stays up. It is only
								// hidden by a later branch such as LookingAtTable or InTable.
								if (!Big2PhotonClient.Instance ().TryingRejoin) {
										AlertPanel.Instance ().hideSpinner ();
								}
				
								// Any score above zero labels the room with the Lobby.Expert text.
								// A score of 0 or below uses Lobby.Normal.
								if (Big2PhotonClient.Instance ()._score > 0) {
										_roomNameMesh.text = LanguageManager.Instance.GetTextValue ("Lobby.Expert");
								} else {
										_roomNameMesh.text = LanguageManager.Instance.GetTextValue ("Lobby.Normal");
								}
								break;
						}
				case Big2PhotonClient.Big2ClientState.LeavingRoom:
						{
								_leavingRoom = true;
								break;
						}
				case Big2PhotonClient.Big2ClientState.LookingAtTable:
						{
								if (_adControl) {
										_adControl.HideBanner ();
								}

								AlertPanel.Instance ().hideSpinner ();
								SceneManager.LoadScene ("06LookAtTable");
								break;
						}
				case Big2PhotonClient.Big2ClientState.EnteringTable:
						{
								AlertPanel.Instance ().showSpinner ();
								break;
						}
				case Big2PhotonClient.Big2ClientState.InTable:
						{

								if (_adControl) {
										_adControl.HideBanner ();
								}

								AlertPanel.Instance ().hideSpinner ();
								SceneManager.LoadScene ("05OnlineGamePlay3");
								break;
						}
				case Big2PhotonClient.Big2ClientState.LeavingTable:
						{
								break;
						}
				case Big2PhotonClient.Big2ClientState.LoggingOut:
						{
								break;
						}
				default:
						{
								return;
						}
				}
		}

		/// <summary>
		/// JoinLobby is the only code handled, and it only logs when the response carries a Data
		/// parameter.
		/// </summary>
		public void OperationHandler (OperationResponse response)
		{
				switch (response.OperationCode) {
				case OperationCode.JoinLobby:
						{

								if (response.Parameters.ContainsKey (ParameterCode.Data)) {
										Debug.Log ("JoinLobby response");	
								}
						}
						break;
				}
		}

		public void UpdateEventHandler (EventData photonEvent)
		{
				Debug.Log ("Event data in LobbyScene");
				Debug.Log (photonEvent);
				// Both list events rebuild the whole list from getRoomInfoList, so a room the
				// client no longer reports disappears from the lobby. Every other event code is
				// ignored.
				switch (photonEvent.Code) {

				case EventCode.GameListUpdate:
				case EventCode.GameList:
						_tableInfos.Clear ();
						foreach (var entry in Big2PhotonClient.Instance().getRoomInfoList()) {
								Debug.Log ("adding info " + entry.Key);
								TableInfo info = new TableInfo (entry.Key, entry.Value.PlayerCount);
								_tableInfos.Add (info);
						}
						_openTables.RefreshTable ();
						break;
				default:
						
						break;
				}
		}

		/// <summary>
		/// Acts only in the InRoom state. Integer Random.Range excludes its upper bound, so with 3
		/// tables the index is 0, 1 or 2. With no tables, the client creates one.
		/// </summary>
		public void JoinAnyTable ()
		{
				if (Big2PhotonClient.Instance ().state == Big2PhotonClient.Big2ClientState.InRoom) {
				
						if (_tableInfos.Count > 0) {
								string tablename = _tableInfos [Random.Range (0, _tableInfos.Count)].tablename;
								AlrilioLog.LogDebug ("Joining table " + tablename);
								Big2PhotonClient.Instance ().JoinTable (tablename);
						} else {
								AlrilioLog.LogDebug ("Create Random Table");
								Big2PhotonClient.Instance ().CreateRandomTable ();
						}
				} else {
						Debug.LogError("I am in state = " + Big2PhotonClient.Instance().state);
				}
		}

		/// <summary>
		/// No scene change happens here. Any change comes from the state the client reports
		/// afterwards through ClientStateChange.
		/// </summary>
		public void BackToMainMenu ()
		{
				Big2PhotonClient.Instance ().LeaveLobby ();
		}

		public void Logout ()
		{
				Big2PhotonClient.Instance ().Logout ();
		}
}
