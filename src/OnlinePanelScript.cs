/*
 * Shows one of four account pages according to the game client's state. When not logged in, it
 * shows the reconnect page. When logged in with an account, it shows the logout page. When logged
 * in anonymously, it shows the cannot-change-account page during online play and the anonymous
 * page otherwise.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class OnlinePanelScript : MonoBehaviour {
	
	public GameObject _reconnectPage;
	public LogoutPanelScript _logoutPage;
	public AnonymousPanelScript _anonymousPage;
	public GameObject _cannotChangeAccountPage;

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so a hidden panel gets no callbacks and
	/// repeated enabling adds no duplicates.
	/// </summary>
	void OnEnable(){
		Big2PhotonClient.Instance()._stateChangeHandler += ClientStateChange;
		Big2PhotonClient.Instance()._operationHandler    += OperationHandler;
		UpdateStatus();
	}
	void OnDisable(){
		Big2PhotonClient.Instance()._stateChangeHandler -= ClientStateChange;
		Big2PhotonClient.Instance()._operationHandler   -= OperationHandler;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ClientStateChange(Big2PhotonClient.Big2ClientState state){
		Debug.Log("client state chagned " + state);
		UpdateStatus();
	}
	
	public void PanelComingIn(){
		Debug.Log("Online Panel Script coming in");
		UpdateStatus();
	}
	
	/// <summary>
	/// Each branch sets all four pages, so exactly one page is active afterwards.
	/// </summary>
	void UpdateStatus(){
		if(Big2PhotonClient.Instance().IsLoggedIn()){
			if(Big2PhotonClient.Instance()._anonymous){
				_reconnectPage.SetActive(false);
				_logoutPage.gameObject.SetActive(false);
				if(Big2PhotonClient.Instance().IsOnlineGameplay()){
					_anonymousPage.gameObject.SetActive(false);
					_cannotChangeAccountPage.SetActive(true);
				} else {
					_anonymousPage.gameObject.SetActive(true);
					_cannotChangeAccountPage.SetActive(false);
				}
			} else {
				_reconnectPage.SetActive(false);
				_logoutPage.gameObject.SetActive(true);
				_anonymousPage.gameObject.SetActive(false);
				_cannotChangeAccountPage.SetActive(false);
			}
		}else{
				_reconnectPage.SetActive(true);
				_logoutPage.gameObject.SetActive(false);
				_anonymousPage.gameObject.SetActive(false);
				_cannotChangeAccountPage.SetActive(false);
		}
	}

	public void OperationHandler(OperationResponse response)
	{
		byte operCode = response.OperationCode;
		switch (operCode)
		{
		// A username change only needs the logout page to redraw its details. Every other
		// operation is ignored.
		case Big2PhotonClient.Big2OperationCode.ChangeUsername:
			_logoutPage.Refresh();
			break;
		default:
			break;
		}
	}
}
