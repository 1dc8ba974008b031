/*
 * Keeps the four seat panels of the waiting scene in step with the shared Big2PhotonClient. Start
 * subscribes three handlers and fills each seat from the client's userinfos. The join, leave and
 * image callbacks refresh only the seat they concern, and OnDestroy removes the same handlers.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class WaitingSceneScript : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside as a public field; it needs at least four entries, because Start and
    /// the handlers index it 0 to 3 by seat.
    /// </summary>
    public PlayerInfoScript[] playerInfos = null;

    // Use this for initialization
    void Start()
    {
        Big2PhotonClient.Instance()._stateChangeHandler += new StateChangeHandler(ClientStateChange);
        Big2PhotonClient.Instance()._userInfoImageHandler += new UserInfoImageHandler(UserInfoImageUpdated);
        Big2PhotonClient.Instance()._eventHandler += new EventHandler(UpdateEventHandler);

        // Seats 0 to 3 are filled in order, so userinfos must also hold at least four entries when
        // the scene starts.
        for (int i = 0; i < 4; i++)
        {
            this.playerInfos[i].SetUserInfo(Big2PhotonClient.Instance().userinfos[i]);
        }
    }

    void OnDestroy()
    {
        // Removing a new delegate for the same object and method detaches the matching one, so the
        // client stops calling into this destroyed object.
        Big2PhotonClient.Instance()._stateChangeHandler -= new StateChangeHandler(ClientStateChange);
        Big2PhotonClient.Instance()._userInfoImageHandler -= new UserInfoImageHandler(UserInfoImageUpdated);
        Big2PhotonClient.Instance()._eventHandler -= new EventHandler(UpdateEventHandler);
    }

    public void ClientStateChange (Big2PhotonClient.Big2ClientState state)
    {
		Debug.Log ("Waiting Room client state chagned " + state);
        // Every listed state ends in break, so the log line above is the handler's only effect.
        switch (state)
        {
            case Big2PhotonClient.Big2ClientState.Disconnected:
                break;
            case Big2PhotonClient.Big2ClientState.Disconnecting:
                break;
            case Big2PhotonClient.Big2ClientState.LoggedIn:
                break;
            case Big2PhotonClient.Big2ClientState.EnteringRoom:
                break;
            case Big2PhotonClient.Big2ClientState.InRoom:
                break;
            case Big2PhotonClient.Big2ClientState.LookingAtTable:
                break;
            case Big2PhotonClient.Big2ClientState.EnteringTable:
                break;
            case Big2PhotonClient.Big2ClientState.InTable:
                break;
            case Big2PhotonClient.Big2ClientState.LeavingTable:
                break;
            case Big2PhotonClient.Big2ClientState.LoggingOut:
                break;
        }
    }

    public void UpdateEventHandler (EventData photonEvent)
    {
        Debug.Log("Event data in Waiting Scene");
        switch (photonEvent.Code)
        {
            case EventCode.Join:
                Debug.Log("Join Event");
                // The ActorNr value must be a boxed int and is used directly as the seat index, so
                // it must be 0 to 3 or the array lookups throw.
                int joinSeatIndex = (int)photonEvent.Parameters[(byte)Big2Enum.Big2EventParameterCodes.ActorNr];
                this.playerInfos[joinSeatIndex].SetUserInfo(Big2PhotonClient.Instance().userinfos[joinSeatIndex]);
                break;
            case EventCode.Leave:
                int leaveSeatIndex = (int)photonEvent.Parameters[(byte)Big2Enum.Big2EventParameterCodes.ActorNr];
                this.playerInfos[leaveSeatIndex].SetUserInfo(Big2PhotonClient.Instance().userinfos[leaveSeatIndex]);
                break;
            default:
                break;
		}
    }

    /// <summary>
    /// tablePosition is the seat index whose image changed; the whole seat is refreshed from
    /// userinfos.
    /// </summary>
    public void UserInfoImageUpdated(int tablePosition)
    {
        this.playerInfos[tablePosition].SetUserInfo(Big2PhotonClient.Instance().userinfos[tablePosition]);
    }

}
