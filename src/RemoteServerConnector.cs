/*
 * Runs a four-seat card game against a Photon server. It subscribes to the shared
 * Big2PhotonClient's callbacks and turns server events into updates of the local player, the four
 * on-screen GamePlayer slots and the score card. It sends the local player's moves only after
 * checking them against turn order and Big2Rules. Seats are tracked two ways: server table
 * positions 0–3, and UI slots, where slot 0 is the local player and slot k shows table position
 * (own + k) % 4. GotHand and GotMove keep the turn state current, and scoreList holds cumulative
 * score rows, seeded by ResetScoreCard and extended by GotScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Facebook.Unity;
using SmartLocalization;

public class RemoteServerConnector : ServerConnector
{
    /// <summary>
    /// The local seat's game logic; its position is the table position that every seat-to-slot
    /// conversion subtracts.
    /// </summary>
    public UserGamePlayer player;
    /// <summary>
    /// Table position whose turn it is, or -1 before a hand starts. GotMove sets it to (mover + 1)
    /// % 4, and sendMove refuses to send unless it equals the local position.
    /// </summary>
    public int next = -1;
    /// <summary>
    /// Table position of the last hand's winner, or -1 until someone empties their hand at this
    /// table. While it is -1, the opening lead must contain card 0, and GotHand picks the starter
    /// from the dealt hand instead.
    /// </summary>
    public int lastWinner =- 1;
    /// <summary>
    /// Cards the next play must beat; null means a free lead, which happens in a new hand or after
    /// three passes.
    /// </summary>
    public int[] moveToBeat = null;
    /// <summary>
    /// Passes in a row since the last real play; reaching 3 clears the table in GotMove.
    /// </summary>
    public int consecutivePass = 0;
    public bool firstMove = true;
    private bool nextGuyLastCard = false;
    public ScoreCardScript scoreCard;
    /// <summary>
    /// sendMove holds this lock for its whole body, so concurrent calls run their checks and sends
    /// one at a time.
    /// </summary>
    private readonly object syncLock = new object ();
    /// <summary>
    /// Set true by nextGame and cleared by GotHand, MyPositionUpdated or HandlePlayerLeftPosition;
    /// ReadyWaitingForOthers reports it.
    /// </summary>
    public bool _ready;
    private bool invitingFBFriends = false;

    /// <summary>
    /// Seeds scoreList with one all-zero row so GotScore always has a previous row to add to, then
    /// subscribes five handlers. OnDestroy removes the same five, and the two lists must stay in
    /// step or the client would keep calling into a destroyed component.
    /// </summary>
    void Start ()
    {
        invitingFBFriends = false;
        scoreList = new List<int []> ();
        scoreList.Add (new int [4]);
       
        Big2PhotonClient client = Big2PhotonClient.Instance ();
        client._stateChangeHandler += this.ClientStateChange;
        client._eventHandler += this.GameplayEventHandler;
        client._operationHandler += this.OnOperationResponse;
        client._userInfoImageHandler += this.UserInfoImageUpdated;
        client._positionChangedHandler += this.MyPositionUpdated;

        // If the seat was already assigned before this component started, it is applied now rather
        // than waiting for the next position callback.
        if(client._tablePosition != -1)//MY POSITION has been set
        {
            MyPositionUpdated();
        }

    }

    void OnGUI()
    {
    }

    void OnDestroy()
    {
        Big2PhotonClient client = Big2PhotonClient.Instance ();
        client._stateChangeHandler -= this.ClientStateChange;
        client._eventHandler -= this.GameplayEventHandler;
        client._operationHandler -= this.OnOperationResponse;
        client._userInfoImageHandler -= this.UserInfoImageUpdated;
        client._positionChangedHandler -= this.MyPositionUpdated;
    }

    /// <summary>
    /// Rebuilds the four UI slots around the new seat, then either restores a game in progress or
    /// resets to an empty table.
    /// </summary>
    void MyPositionUpdated()
    {
        Big2PhotonClient client = Big2PhotonClient.Instance ();
        player.position = client._tablePosition;

        // UI slot i shows table position (own + i) % 4. For example, seated at 2, slot 1 shows
        // seat 3 and slot 3 shows seat 1. Empty seats still get SetGamePlayerInfo, with null, but
        // keep their old position value.
        for(int i = 0; i < 4; i++)
        {
            UserInfo userInfo = client.userinfos[(player.position + i) % 4];
            if(userInfo != null)
            {
                string photonId = userInfo.uid;
                players[i].position = (player.position + i) % 4;

                players[i].SetGamePlayerInfo(userInfo);
            }
            else
            {
                players[i].SetGamePlayerInfo( userInfo);
            }
        }
        
        // A seat change cancels any pending ready state, and score rows restart from each seat's
        // stored score.
        _ready = false;

        ResetScoreCard ();

        // The server snapshot is applied once; clearing loadGame afterwards keeps a later seat
        // change from restoring the same state again.
        if(client._remoteGameState.loadGame)
        {
            LoadGame(client._table,
                     client._tablePosition,
                     client._remoteGameState.scores,
                     client._remoteGameState.round,
                     client._remoteGameState.inGame,
                     client._remoteGameState.lastWinner,
                     client._remoteGameState.hand,
                     client._remoteGameState.turn,
                     client._remoteGameState.cardsLeft,
                     client._remoteGameState.consecutivePass,
                     client._remoteGameState.moveToBeat);
            client._remoteGameState.loadGame = false;

        }
        else
        {
            // Fresh table: no turn and no winner yet, so the first lead will require card 0.
            // gameOver is true so that a seat emptied now is cleared by HandlePlayerLeftPosition.
            this.next = -1;
            this.lastWinner = -1;
            this.moveToBeat = null;
            nextGuyLastCard = false;
            this.gameOver = true;
            player.setConnector(this);

            player.GotTable(Big2PhotonClient.Instance()._table, Big2PhotonClient.Instance()._tablePosition);
            this.tableName = Big2PhotonClient.Instance()._table;

            // tableCards is indexed by UI slot; null means the slot shows no played cards.
            this.tableCards = new List<int>[4];
            for(int i = 0; i < 4; i++)
            {
                tableCards[i] = null;
            }
        }
    }

    /// <summary>
    /// Restores a game already under way from a server snapshot. The scores become the single
    /// scoreList row, the turn state is copied, and each seat's face-up cards are rebuilt from turn
    /// and consecutivePass.
    /// </summary>
    void LoadGame(string tablename,
                  int position,
                  int[] scores,
                  int round,
                  bool inGame,
                  int lastWinner,
                  int[] hand,
                  int turn,
                  int[] cardsLeft,
                  int consecutivePass,
                  int[] moveToBeat)
    {
        Debug.Log ("Loading Remote Game State");
        //let's first set server connector variables
        this.tableName = tablename;
        this.scoreList.Clear ();
        this.scoreList.Add (scores);
        this.scoreCard.Refresh ();
        Debug.Log ("Loading Remote Game State " + scoreList.Count);

        foreach(int v in scores)
        {
            Debug.Log("Saving score = " + v);
        }

        // gameOver is the inverse of the snapshot's inGame flag.
        this.gameOver = !inGame;
        this.lastWinner = lastWinner;
        this.next = turn;

        this.moveToBeat = moveToBeat;
        this.consecutivePass = consecutivePass;
        Debug.Log ("next = " + this.next + " last winner = " + this.lastWinner + "    gameOver = " + this.gameOver);

        //create table cards

        List<int> [] tempCards = new List<int> [4];

        // tempCards is indexed by table position. The consecutivePass seats just before turn all
        // passed, so each gets an empty play; for example, turn 2 with 2 passes marks seats 1 and
        // 0.
        for (int i = 0; i < consecutivePass; i++)
        {
            tempCards[(turn - i - 1 + 4) % 4] = new List<int> ();
        }

        // The seat before those passers made moveToBeat: turn 2 with 1 pass gives seat (2 - 1 - 1
        // + 4) % 4 = 0. With no move to beat, an empty list is placed at (turn - consecutivePass)
        // % 4 instead.
        if (moveToBeat != null)
            tempCards [(turn - 1 - consecutivePass + 4) % 4] = new List<int> (moveToBeat);
        else
            tempCards [(turn - consecutivePass + 4) % 4] = new List<int> ();

        //let's check if this is a remote joining in middle of game
        int totalCards = cardsLeft [0] + cardsLeft [1] + cardsLeft [2] + cardsLeft [3];


        // All 52 cards still in hands means nobody has played yet, so the hand is still at its
        // first move.
        if (totalCards == 52)
            firstMove = true;
        else
            firstMove = false;

        player.setConnector (this);
        player.GotTable (tablename, position);
        // Here i is a table position: cardsLeft and the played cards go to UI slot (i - own + 4) %
        // 4, and only the local seat's entry is passed to player. The profile lines further down
        // treat i as a UI slot instead, reading seat (own + i) % 4 as MyPositionUpdated does.
        for (int i = 0; i < 4; i++)
        {
            int [] playedCards;
            if (tempCards [i] != null)
                playedCards = tempCards [i].ToArray ();
            else
                playedCards = null;

            if (i == position)
                player.setCurrentGameState (position, next, cardsLeft, moveToBeat, consecutivePass, hand, lastWinner, playedCards);


            players [(i - position + 4) % 4].SetCardsLeft(cardsLeft[i]);
            players [(i - position + 4) % 4].SetPlayedCards(playedCards);


            UserInfo userInfo = Big2PhotonClient.Instance().userinfos[(player.position + i) % 4];
            string photonId = userInfo.uid;

            if(photonId != null)
            {
                players[i].position = (player.position + i) % 4;
                players[i].SetGamePlayerInfo(userInfo);
            }
            else
            {
                players[i].SetGamePlayerInfo( userInfo);
            }


        }

        scoreCard.UpdateProfiles();

    }

    /// <summary>
    /// Converts the incoming table position to a UI slot before swapping the sprite; for example,
    /// own seat 3 and seat 1 give slot (1 - 3 + 4) % 4 = 2.
    /// </summary>
    public void UserInfoImageUpdated(int tablePosition)
    {
        players[(tablePosition - player.position + 4) % 4].SetSprite(Big2PhotonClient.Instance().userinfos[tablePosition].sprite);
       
        scoreCard.UpdateProfiles();
         
    }

    /// <summary>
    /// Only LoggedIn does anything, turning the score card off; every other state is ignored.
    /// </summary>
    public void ClientStateChange(Big2PhotonClient.Big2ClientState state)
    {
        switch(state)
        {
            case Big2PhotonClient.Big2ClientState.Disconnected:
                break;
            case Big2PhotonClient.Big2ClientState.Disconnecting:
                break;
            case Big2PhotonClient.Big2ClientState.EnteringTable:
                break;
            case Big2PhotonClient.Big2ClientState.InTable:
                break;
            case Big2PhotonClient.Big2ClientState.InRoom:
                break;
            case Big2PhotonClient.Big2ClientState.LoggedIn:
                this.scoreCard.TurnScoreCardOff("03OnlineLobby");
                break;
            case Big2PhotonClient.Big2ClientState.LoggingOut:
                break;

        }
    }

    /// <summary>
    /// Dispatches server events by code. Each case reads its parameters by key and converts table
    /// positions with (seat - own + 4) % 4 before touching UI slots.
    /// </summary>
    public void GameplayEventHandler( EventData photonEvent)
    {
        Big2PhotonClient client = Big2PhotonClient.Instance ();

        switch (photonEvent.Code)
        {
            case Big2PhotonEventCode.PropertyChanged:
            {
                    Debug.Log("properties changed!");

                    //We can cast from object to int according to the handbook.
                    UserInfo userInfo;
                    int propertyChangedActorNumber = (int) ((Dictionary<byte,object>) photonEvent.Parameters)[ParameterCode.TargetActorNr];

                    // newProperties carries the changed key/value pairs; only the player1 to
                    // player4 keys are read below.
                    ExitGames.Client.Photon.Hashtable prop = ((Dictionary<byte, object>) photonEvent.Parameters) [PropertiesChanged.newProperties] as ExitGames.Client.Photon.Hashtable;
                    
                    //If this is room property updating:
                    if (propertyChangedActorNumber == 0)
                    {
                        // The loop index i is a table position, and its key is one-based, so seat
                        // 0 is player1.
                        for (int i = 0; i < 4; i++)
                        {
                            string playerLabel = "player" + (i + 1);

                            if (prop [playerLabel] != null)
                            {
							
                                // Any value that is present but not positive is treated as a
                                // vacated seat.
                                if ((int) prop [playerLabel] > 0) {//player joined in position
                                    int newActorNumber = (int)prop[playerLabel];

                                    // The seat is looked up from the actor number rather than
                                    // taken from i. A result of -1 means the client doesn't map
                                    // that actor to a seat, and the update is skipped.
                                    int tablePosition = client.getTablePositionFromActorNr(newActorNumber);

                                    int UIPosition = (tablePosition - player.position + 4) % 4;

                                    if(tablePosition != -1)
                                    {

                                        userInfo = client.userinfos[tablePosition];
                                        
                                        players[UIPosition].SetGamePlayerInfo(userInfo);
                                        players[UIPosition].position = tablePosition;

                                        scoreCard.UpdateProfiles();

                                        // Reseeds scoreList from the stored per-user scores so the
                                        // new arrival's total appears.
                                        ResetScoreCard();
                                        
                                    }
                                    
                                }
                                else
                                { //Someone moved away (-1)
                                    // A vacancy reported for the local player's own seat is
                                    // ignored.
                                    if(i != player.position)
                                    {
                                        HandlePlayerLeftPosition(i);

                                    }

                                }
                            }

                        }
                        
                    }
                    else
                    {
                        //this is player properties updating: most likely updating to another room
                        Debug.Log("Updating player properties");
                    }
                    break;
            }
            case Big2PhotonEventCode.xRejoined:
            {
                // Rejoin and disconnect events both carry an actor number, which is mapped to a
                // seat and then to a UI slot.
                int actorNr = (int)photonEvent[Big2PhotonParameterKey.actorNumber];
                int tablePosition = client.getTablePositionFromActorNr(actorNr);
                int UIPosition = (tablePosition - player.position + 4) % 4;

                players[UIPosition].SetReconnected();
                   
                    break;
            }
            case Big2PhotonEventCode.Disconnected:
            {
                int actorNr = (int)photonEvent[Big2PhotonParameterKey.actorNumber];
                int tablePosition = client.getTablePositionFromActorNr(actorNr);
                int UIPosition = (tablePosition - player.position + 4) % 4;
                // shouldResult is optional; when the key is absent it stays false and the slot is
                // not marked disconnected.
                bool shouldResult = false;
                if(((Dictionary<byte, object>)photonEvent.Parameters).ContainsKey(Big2PhotonParameterKey.shouldResult))
                {
                     shouldResult = (bool) ((Dictionary<byte,object>) photonEvent.Parameters)[Big2PhotonParameterKey.shouldResult];
                     
                }
                 


                if(shouldResult)
                {
                    players[UIPosition].SetDisconnected();
                }

                break;
            }
            case Big2PhotonEventCode.PregameItemsUsed:
            {
                    // The position parameter is a table position. The UI slot gets the Ready! text
                    // and the item list, while the score card receives the raw table position.
                    int positionPregameItemsUsed = (int)((Dictionary<byte,object>) photonEvent.Parameters) [Big2PhotonParameterKey.PositionPregameItemsUsed];
                    players [(positionPregameItemsUsed - player.position + 4) % 4].SetMessage (SmartLocalization.LanguageManager.Instance.GetTextValue ("GamePlay.Ready!"));
                    int[] itemIDs = (int[])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.PregameItems];
                    
                    players [(positionPregameItemsUsed - player.position + 4) % 4].UsingPregameItem (itemIDs);
                    scoreCard.SetPregameItems (positionPregameItemsUsed,itemIDs);

                }
                break;
            case Big2PhotonEventCode.GotHand:
                {
                    AlrilioLog.LogDebug ("Got Hand");

                    // The local player's selected pregame items are consumed when the deal
                    // arrives.
                    scoreCard.consumeSelectedItems();

                    Debug.Log(((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.hand]);
                    // The hand arrives as object[] and is converted to int[] before GotHand.
                    object [] cards = (object [])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.hand];
                    
                    int [] hand = PhotonHelper.CastToIntArray(cards);
                    
                    GotHand(hand);
                }
                break;
            case Big2PhotonEventCode.MakingMove:
            {
                // position is a table position, cards is empty for a pass, and remaining is the
                // mover's card count after the play.
                int position = (int) ((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.position];
                int [] cards = (int [])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.cards];
                int remaining = (int) ((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.remaining];
                int[] achievementIds = (int[])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.achievements];
                int pointMultiplier = (int)((Dictionary<byte, object>)photonEvent.Parameters)[(byte)Big2PhotonParameterKey.pointMultiplier];
                                
                GotMove(position, cards, remaining, achievementIds, pointMultiplier);
                break;
            }
            case Big2PhotonEventCode.TableScoreing:
            {
                // Sent when a hand ends; the per-seat arrays are indexed by table position.
                int [] scores = (int [])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.score];
                int [] winningMove = (int [])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.cards];
                int [] achievementIds = (int[])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.achievements];
                float[] scoreMultiplier = (float[])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.scoreMultiplier];
                float[] scoreInsurances = (float[])((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.scoreInsurances];
                int pointMultiplier = (int)((Dictionary<byte, object>)photonEvent.Parameters)[(byte)Big2PhotonParameterKey.pointMultiplier];
                // didNotDingDai is optional and defaults to false when its key is missing.
                bool didNotDingDai = false;
                if (((Dictionary<byte, object>)photonEvent.Parameters).ContainsKey(Big2PhotonParameterKey.didNotDingDai))
                {
                    didNotDingDai = (bool)((Dictionary<byte, object>)photonEvent.Parameters)[Big2PhotonParameterKey.didNotDingDai];
                }

                GotScore(scores, winningMove, achievementIds, scoreMultiplier, scoreInsurances, pointMultiplier, didNotDingDai);
                break;
            }
            default:
                    break;
        }
    }

 
    /// <summary>
    /// Handles replies to requests this client sent. NextGame replies share the LeaveTable path:
    /// the spinner is hidden, and an alert appears only on a non-OK code.
    /// </summary>
    public void OnOperationResponse(OperationResponse operationResponse)
    {
        switch (operationResponse.OperationCode)
        {
            case Big2PhotonOperationCode.LeaveTable:
                AlertPanel.Instance().hideSpinner();
                AlrilioLog.LogDebug("Leave Table Op, handled by RemoteServerConnector");
                HandleLeaveTableResponse(operationResponse);
                break;
            case Big2PhotonOperationCode.PregameItemsUsed:
            break;
            case Big2PhotonOperationCode.NextGame:
            AlertPanel.Instance().hideSpinner();
            AlrilioLog.LogDebug("Leave Table Op, handled by RemoteServerConnector");
            HandleLeaveTableResponse(operationResponse);
            break;
            case Big2PhotonOperationCode.NewRound:
            break;

            // Move replies are acted on only when the server rejects them.
            case Big2PhotonOperationCode.SendMove:
                AlrilioLog.LogDebug("Sendmove response");
                HandleMoveResponse(operationResponse);
            break;
            default:

                Debug.Log (string.Format ("Unhandled Operation Result: {0}", operationResponse.OperationCode));
                break;
        }
    }

    /// <summary>
    /// Clears a vacated seat only between games. With gameOver set, it resets turn state to a fresh
    /// table (lastWinner -1, so the next lead needs card 0 again), blanks that UI slot, reseeds
    /// scores, hides the score card and clears ready. Mid-game it only logs.
    /// </summary>
    void HandlePlayerLeftPosition(int tablePosition)
    {

        // The leaving seat's pregame item choices are dropped whether or not the game is over.
        scoreCard.deselectAllPregameItems(tablePosition);

        int UIPosition = (tablePosition - player.position + 4) % 4;

        if (gameOver)
        {
            this.next=-1;
            this.lastWinner=-1;
            this.firstMove = true;
            
            player.resetGameState();
            
            Debug.Log("UIIndex " + UIPosition + " table Position = " + tablePosition);
            players[UIPosition].SetGamePlayerInfo(Big2PhotonClient.Instance().userinfos[tablePosition]);
            // A position of -1 marks the slot as empty.
            players[UIPosition].position = -1;

            scoreCard.UpdateProfiles();

            ResetScoreCard();
            scoreCard.ShowScoreCard (false);
            for (int i = 0; i < 4; i++)
            {
                players[i].SetMessage (string.Empty);
            }
            
            this._ready = false;
            AlrilioLog.LogDebug("Setting ready to false");
        }
        else
        {
            Debug.Log ("NOT GAME OVER!!!!");
        }

    }

    /// <summary>
    /// An OK reply does nothing here. On rejection the player gets a toast and RejectedMove is
    /// called with false, whereas the local checks in sendMove pass true.
    /// </summary>
    void HandleMoveResponse(OperationResponse operationResponse)
    {
        if (operationResponse.ReturnCode == OperationReturnCode.OK)
        {
        }
        else
        {
            AlrilioLog.LogDebug(operationResponse.DebugMessage);
            player.ShowToast ("Server rejected move", operationResponse.DebugMessage);
            player.RejectedMove (false, "server rejected move " + operationResponse.DebugMessage);
        }

    }

    /// <summary>
    /// Server failure text is shown in an alert with a single OK button; success needs no action.
    /// </summary>
    void HandleLeaveTableResponse(OperationResponse operationResponse)
    {
        if (operationResponse.ReturnCode == OperationReturnCode.OK)
        {
        }
        else
        {
            Debug.Log(operationResponse.DebugMessage);

            AlertPanel.Instance().addAlert(string.Empty, operationResponse.DebugMessage, new string[]{ "Alert.OK" });
        }
    }

    /// <summary>
    /// With no client instance, the table is reported as full.
    /// </summary>
    public override bool isTableFull()
    {
        if (Big2PhotonClient.Instance () != null) {
            return Big2PhotonClient.Instance ().IsTableFull ();
        } else {
            return true;
        }
    }

    public override bool canInvitePeople()
    {
        if( FB.IsLoggedIn)
        {
            return true;
        }
        else
        {
            return false;
        }
        
    }

    /// <summary>
    /// Only runs while logged in to Facebook. The request allows up to ten recipients and names the
    /// current table in both text arguments.
    /// </summary>
    public override void invitePeople()
    {
        //show fb dialog panel
        if (canInvitePeople () && FB.IsLoggedIn) {
            invitingFBFriends = true;
            Debug.Log ("App Request");
            FB.AppRequest (
                "We need you in Big 2 Online! Come join us at table " + tableName,
                null,
                null,
                null,
                10,
                string.Empty,
                "We need more players, come join us at table " + tableName,//Message/challenge required if filters is used
                appRequestCallback
            );

        }
    }

    /// <summary>
    /// Logs the error or raw result, then confirms to the user only when the request was not
    /// cancelled and the result dictionary holds a request entry.
    /// </summary>
    public void appRequestCallback(IResult result)
    {
        Debug.Log ("FB appRequestCallback");
        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log (result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log (result.RawResult);
        }
        object requestIDs = 0;
        if(result.Cancelled)
        {
            Debug.Log ("Request cancelled");
        }
        else
            if (result.ResultDictionary != null && result.ResultDictionary.TryGetValue("request", out requestIDs))
        {
            
            AlertPanel.Instance().addAlert("Alert.InvitationSent", string.Empty, new string[] { "Alert.OK" });
            Debug.Log("Request sent"); 
        }
    }

    /// <summary>
    /// A cards-left value of -1 and null played cards blank every slot, and the local hand is
    /// cleared too.
    /// </summary>
    public override void clearTable()
    {
        for(int i = 0; i < 4; i++)
        {
            players[i].SetCardsLeft(-1);
            players[i].SetPlayedCards(null);
            tableCards[i] = null;

        }
        
        this.player.ClearHand();
        
    }

    /// <summary>
    /// Only a full table can start the next game: per-game state is reset, the request goes out
    /// with the chosen pregame items, and _ready stays true until GotHand. Otherwise the score
    /// card's buttons are refreshed and it is closed.
    /// </summary>
    public override void nextGame(int[] pregameItems)
    {

        if(isTableFull())
        {
            firstMove = true;
            consecutivePass = 0;
            moveToBeat = null;
            this.players [0].myCards.Clear ();
            for (int i = 0; i < 4; i++)
            {
                this.tableCards [i] = null;
            }
              
            Big2PhotonClient.Instance().NextGame(pregameItems);
            this._ready = true;
            AlrilioLog.LogDebug("Setting ready to true");
            scoreCard.UpdateButtons();
           
         }
        else
        {
            scoreCard.UpdateButtons ();
            scoreCard.ShowScoreCard (false);
        }

    }

    /// <summary>
    /// Starts a new hand: every slot shows 13 cards, the table is cleared and the first player to
    /// act is chosen.
    /// </summary>
    public void GotHand(int [] hand)
    {
        this._ready = false;
        AlrilioLog.LogDebug("Setting ready to false");
        firstMove = true;
        consecutivePass = 0;
        moveToBeat = null;
        gameOver = false;
        nextGuyLastCard = false;
        for(int i = 0; i < 4; i++)
        {
            players[i].SetCardsLeft(13);
            tableCards[i] = null;
        }

        // On the first hand at this table, whoever holds card 0 leads. Only the local hand is
        // known, so next is set only if the local player holds it; otherwise it keeps its previous
        // value. Later hands are led by the last winner. The loop reads exactly 13 entries of
        // hand.
        if(this.lastWinner == -1)
        {
            for(int i = 0; i < 13; i++)
            {
                if(hand[i] == 0)
                {
                    next = player.position;

                }
            }
        }
        else
        {
            next = this.lastWinner;
        }

        player.DealtHand(hand);

        for (int i = 0; i < 4; i++) {
            players [i].SetMessage (string.Empty);
        }



    }

    /// <summary>
    /// Checks a local move before sending it; the first argument is ignored and the local seat is
    /// used. All three checks run, so reason holds the text of the last one that failed: a wrong
    /// turn plus a missing card 0 reports "No 3 of D". A rejection is reported to player only while
    /// a game is running.
    /// </summary>
    public override void sendMove(int useless, int[] cards)
    {
        lock (syncLock)
        {
            int position = this.player.position;

            bool canMove = true;
            string reason = string.Empty;

            //let's check who's turn it is
            if (next != position)
            {
                Debug.Log ("NOT HIS TURN next " + next + " pos = " + position);
                reason = "Not his turn next " + next + " pos = " + position;
                canMove = false;
            }

            // Only the very first lead at a fresh table must contain card 0.
            if (lastWinner == -1 && firstMove)
            {
                //check if 3 of diamonds is in move
                bool isDDOness = false;
                for (int i = 0; i < cards.Length; i++)
                {
                    if (cards [i] == 0)
                    {
                        isDDOness = true;
                        break;
                    }
                }

                if (!isDDOness)
                {
                    reason = "No 3 of D";
                    canMove = false;
                }
            }

            // canPlay compares the move with moveToBeat, where null means a free lead.
            if (Big2Rules.canPlay (cards, moveToBeat) != Big2Rules.Big2ErrorCode.NoError)
            {
                // canPlay is evaluated a second time to put its error code into the reason text.
                int moveToBeatLength = moveToBeat == null ? 0 : moveToBeat.Length;
                canMove = false;
                reason = "Big 2 Rules violation " + cards.Length + " moveTobeat = " + moveToBeatLength + " " + Big2Rules.canPlay (cards, moveToBeat);
                Debug.Log ("Big 2 Rules violation " + cards + " moveToBeat = " + moveToBeat + "");
                Debug.Log (" cards count = " + cards.Length + " moveToBeat " + moveToBeatLength);

                for (int i = 0; i < cards.Length; i++)
                {
                    Debug.Log ("cards = " + cards [i]);
                }

                for (int i = 0; i < moveToBeatLength; i++)
                {
                    Debug.Log ("moveToBeat = " + moveToBeat [i]);
                }

            }

            if (!canMove)
            {
                if (!gameOver)
                {
                    player.RejectedMove (true, reason);
                }
                return;
            }


            // next, moveToBeat and consecutivePass are not changed here; only GotMove updates
            // them.
            Big2PhotonClient.Instance ().SendMove (cards);
        
        }
    }

    /// <summary>
    /// Applies a move reported by the server. With own seat 0, if seat 1 plays, slot 1 shows those
    /// cards, next becomes 2, and slot 2's old cards are cleared because that seat acts next.
    /// </summary>
    private void GotMove (int position, int[] cards, int remaining, int [] achievementIds, int pointMultiplier)
    {
        firstMove = false;
        players[(position - player.position + 4) % 4].SetCardsLeft(remaining);


        this.tableCards[(position - player.position + 4) % 4] = new List<int>(cards);
        next = (position + 1) % 4;

        this.tableCards [(next + 4 - player.position) % 4] = null;

        // An empty move is a pass. After three passes in a row everyone else has passed the last
        // real play, so the table is cleared and moveToBeat is reset, giving that player a free
        // lead.
        if (cards.Length == 0)
        {
            consecutivePass++;
            if (consecutivePass == 3)
            {
                for (int i = 0; i < 4; i++)
                {
                    this.tableCards [(i + 4 - player.position) % 4] = null;
                }

                this.moveToBeat = null;
                this.consecutivePass = 0;
            }
        } else
        {
            this.consecutivePass = 0;
            this.moveToBeat = cards;
        }

        // Every slot is told about every move, including the local player's own.
        for (int i = 0; i < 4; i++) 
        {
            players [i].GotMove (position, remaining, cards, achievementIds,pointMultiplier);

        }

        // One card left is flagged only when the mover sits in UI slot 1, right after the local
        // player. Zero cards ends the hand and records the winner, who leads the next hand.
        if (remaining == 1)
        {
            if((position - player.position + 4) % 4 == 1)
                nextGuyLastCard = true;
        } else
        {
            if (remaining == 0)
            {
                gameOver = true;
                lastWinner = position;
            }
        }

    }

    /// <summary>
    /// Handles end-of-hand scoring: forwards the raw data to every slot, appends a new cumulative
    /// row to scoreList, and updates the per-seat user records. Outside private games it also
    /// updates the local player's lifetime stats.
    /// </summary>
    private void GotScore (int[] scores, int[] winningMove, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurances, int pointMultiplier, bool didNotDingDai)
    {
        Big2PhotonClient client = Big2PhotonClient.Instance ();
        for (int i = 0; i < 4; i++)
        {
            players [i].SendScore ( scores,winningMove, achievementIds, scoreMultiplier, scoreInsurances,pointMultiplier, didNotDingDai);
        }

        // Builds on the last row, which Start, ResetScoreCard or LoadGame always leave in place.
        int [] temp = scoreList [scoreList.Count - 1];
        int [] temp1 = new int[4];

        for (int i = 0; i < 4; i++)
        {
            // Positive scores are scaled by scoreMultiplier, others by scoreInsurances, then
            // truncated to int. For example, a previous total of 100 with score -20 and insurance
            // 0.5 gives 100 + (int)(-10) = 90; a score of 13 with multiplier 2 gives 126.
            if(scores [i] > 0)
            {
                temp1[i] = temp [i] + (int)(scores [i] * scoreMultiplier[i]);
            } else
            {
                temp1[i] = temp [i] + (int)(scores[i] * scoreInsurances[i]);
            }


            // Only occupied seats get their score, played count and streak updated; a score that
            // is not positive resets the streak.
            if(client.userinfos[i].uid != null)
            {
                client.userinfos[i].score = temp1[i];
                client.userinfos[i].played++;
                if(scores[i] > 0)
                {
                    client.userinfos[i].streak++;
                }
                else
                {
                    client.userinfos[i].streak = 0;
                }
            }

        }

        // Empty seats' raw scores are zeroed in the passed array only after the new row is built,
        // so the row keeps the scaled values.
        for(int i = 0; i < 4; i++)
        {
            UserInfo userInfo = client.userinfos[i];
            string photonId = userInfo.uid;
            if (photonId == null)
            {
                scores[i] = 0;
            }
        }

        scoreList.Add (temp1);
        scoreCard.Refresh ();
        
        // Private games don't count toward the lifetime totals sent with UpdateMyCustomProperties.
        if(!client.isPrivateGame())
        {
            // Same scaling as the score row, applied to the local seat only.
            client._score += (int)(scores[player.position] * (scores[player.position] > 0 ? scoreMultiplier[player.position] : scoreInsurances[player.position]));
            
            client._played++;
            client._playedSince30++;
            if(scores[player.position] > 0)
            {
                client._gamesWon++;
                client._currentStreak++;
                // The longest streak is raised whenever the current streak passes it.
                if(client._currentStreak > client._longestStreak)
                {
                    client._longestStreak = client._currentStreak;
                }
            }
            else
            {
                client._currentStreak = 0;   
            }
            client.UpdateMyCustomProperties();
        }

    }

    /// <summary>
    /// The spinner is shown only if the client accepted the request; the LeaveTable reply hides it
    /// again.
    /// </summary>
    public override void leaveTable()
    {

        if( Big2PhotonClient.Instance().LeaveTable())
        {
            AlertPanel.Instance().showSpinner();
        }

    }

    public override ServerConnector.ServerType getServerType()
    {
        return ServerConnector.ServerType.Remote;
    }

    /// <summary>
    /// Replaces scoreList with a single baseline row of each seat's stored score, or 0 for an empty
    /// seat, so GotScore adds the next hand onto these totals.
    /// </summary>
    void ResetScoreCard()
    {
        scoreList.Clear ();

        int [] temp = new int[4];

        for(int i = 0; i < 4; i++)
        {
            UserInfo userInfo = Big2PhotonClient.Instance().userinfos[i];
            if(userInfo != null)
            {
                temp[i] = userInfo.score;
            }
            else
            {
                temp[i] = 0;
            }
        }

        scoreList.Add (temp);
        scoreCard.Refresh ();
    }

    public override bool ReadyWaitingForOthers ()
    {
        return this._ready;
    }

}
