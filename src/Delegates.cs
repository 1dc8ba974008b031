/*
 * Declares delegate types for callbacks used across the program. Some take no arguments; others
 * carry a Photon event or operation response, a raw dictionary, a level, a flag, an actor number
 * or a client state.
 */
using System.Collections;
using ExitGames.Client.Photon;

public delegate void AliasChangedHandler();

public delegate void BotLevelHandler(int lvl);

public delegate void CardsLeftHandler(bool on);

public delegate void CurrencyPacksChangeHandler();

public delegate void EventHandler(EventData photonEvent);

public delegate void ImageDownloadHandler();

public delegate void InventoryChangeHandler();

public delegate void MultiPeerEventHandler(IDictionary eventData);

public delegate void MultiPeerOperationHandler(IDictionary responseData);

public delegate void OperationHandler(OperationResponse response);

public delegate void PositionChangedHandler();

/// <summary>
/// PhotonChatClient.ClientStateChange matches this signature and is added to Big2PhotonClient's
/// handler of this type.
/// </summary>
public delegate void StateChangeHandler(Big2PhotonClient.Big2ClientState state);

public delegate void UserInfoImageHandler(int actorNr);
