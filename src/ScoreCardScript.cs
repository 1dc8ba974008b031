/*
 * Runs the score card shown between hands at a four-seat table. It lays out player panels relative
 * to players[0]'s seat. It picks which right-hand button (ready, resume, practice, close table)
 * and which leave button to show for each server type and game state. It runs a next-round
 * countdown that leaves the table when it expires. Refresh rebuilds scores, rank badges and table
 * rows from the server's scoreList. Show and hide go through ScoreCardAnimationScript, which calls
 * AnimationOver back, and ads go through an optional ad object found by name at start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ScoreCardScript : MonoBehaviour
{
    public ServerConnector _server;
    public ScoreCardAnimationScript _scoreCardAnimator;
    public TableTopAnimationEvent _tableTopEvent;
    public PlayerInfoScript[] playerInfos;
    public GameObject[] inviteButtons;
    public Transform[] rankingTransforms;
    public GameObject[] rankingPrefabs;

    public TableView _tableView;
    /// <summary>
    /// This is set only by TurnScoreCardOff; AnimationOver then destroys the object once the hide
    /// animation ends.
    /// </summary>
    private bool _destroyWhenAnimationOver = false;

    private List<GameObject> rankObjects = new List<GameObject>();
    public LeaveButton _leaveButton;
    public GameObject _readyButton;
    public GameObject _resumeButton;
    public GameObject _practiceButton;
    public GameObject _closeTableButton;

    public PowerUpsPanelScript _powerUpPanel;

    /// <summary>
    /// Countdown length in seconds, copied into _timeLeft each time a countdown starts.
    /// </summary>
    private float _nextTime = 63;
    private float _timeLeft;
    /// <summary>
    /// While this is true, Update ticks _timeLeft down, and StartNextCountDown ignores further
    /// starts.
    /// </summary>
    private bool isCountingDown = false;
    public CountDownScript _countDown;
    /// <summary>
    /// StartNextCountDown lowers _untilNextInterstitial by one per call, and HideScoreCard restores
    /// it to this interval after showing an interstitial.
    /// </summary>
    private int _interstitialInterval = 10;
    private int _untilNextInterstitial = 10;
    //* revmob
    private AlrilioRevMobBanner _adControl;
    /// <summary>
    /// Makes the full-table sound and vibration fire once per fill; UpdateProfiles clears it when
    /// the table is no longer full.
    /// </summary>
    private bool soundPlayed = false;
    private GameObject fullTableSoundObject;
    public AudioClip fullTableSound;

    void Start()
    {
        if (!_powerUpPanel)
        {
            Debug.LogError("NEED POWER UP PANEL " + gameObject.name);
        }
        _untilNextInterstitial = _interstitialInterval;

        UpdateProfiles();

        //* revmob
        GameObject g = GameObject.Find("0Revmob");
        if (g)
        {
            _adControl = g.GetComponent<AlrilioRevMobBanner>();
        }
        else
        {
            Debug.Log("Revmob module missing!!");
        }
        if (_adControl)
        {
            _adControl.ShowFullScreenAd();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isCountingDown)
        {
            _timeLeft -= Time.deltaTime;
            _countDown.SetTimeLeft(_timeLeft);
            // StopNextCountDown clears isCountingDown first, so this branch runs only once before
            // the player leaves the table.
            if (_timeLeft < 0.0f)
            {
                StopNextCountDown();
                _server.leaveTable();
            }
        }
    }

    /// <summary>
    /// Destroys any full-table sound object so it doesn't outlive the card.
    /// </summary>
    void OnDestroy()
    {
        StopFullTableSound();
    }

    /// <summary>
    /// Treats players[0] as the user, and its seat position mod 4 picks the panel.
    /// </summary>
    public PlayerInfoScript getUserPlayerInfo() {
        return playerInfos[ _server.players[0].position % 4 ];
    }

    public void UpdateLocalProfile() {
        Debug.Log("Update local profiles");
        getUserPlayerInfo().SetGamePlayer(_server.players[0]);
    }

    /// <summary>
    /// Player i goes to panel (players[0].position + i) % 4, so the panels rotate with players[0]'s
    /// seat. For example, position 2 puts players 0 to 3 on panels 2, 3, 0 and 1. An invite button
    /// shows for a slot that is empty (null or position -1) when the server allows invites.
    /// </summary>
    public void UpdateProfiles()
    {
        if (_server.getServerType() != ServerConnector.ServerType.Looking) {
            for (int i = 0; i < 4; i++)
            {
                playerInfos[(_server.players[0].position + i) % 4].SetGamePlayer(_server.players[i]);

                if (_server.canInvitePeople() && 
                    (_server.players[i] == null || _server.players[i].position == -1)) {
                    inviteButtons[(_server.players[0].position + i) % 4].SetActive(true);
                }    
                else
                {
                    // An empty inviteButtons array skips hiding the invite buttons.
                    if (inviteButtons.Length > 0)
                    {
                        inviteButtons[(_server.players[0].position + i) % 4].SetActive(false);
                    }
                }
            }
        }
        else
        {
            // In Looking mode, panels are filled from the Photon client's user infos by index,
            // with no rotation.
            for (int i = 0; i < 4; i++)
            {
                playerInfos[i].SetUserInfo(Big2PhotonClient.Instance().userinfos[i]);
            }
        }

        UpdateButtons();
        // A full table plays the sound once. Losing the full table stops the sound and re-arms it
        // for the next fill.
        if (_server.isTableFull())
        {
            PlayFullTableSound();
        }
        else
        {
            StopFullTableSound();
            soundPlayed = false;
        }

    }

    public void PlayFullTableSound()
    {
        // Plays at a random pitch between 0.8 and 1.0 and vibrates the handheld. The returned
        // object is kept so StopFullTableSound can remove it.
        if (fullTableSound && !soundPlayed)
        {
            soundPlayed = true;
            float maxPitch = 1.0f;
            float minPitch = 0.8f;
            float maxDist = 20.0f;
            float minDist = 10.0f;
            float vol = 1f;
            fullTableSoundObject = AudioManager.Instance().PlayCLipAtPointwPitch(gameObject,
                fullTableSound,
                transform.position,
                UnityEngine.Random.Range(minPitch, maxPitch),
                vol,
                maxDist,
                minDist,
                true);

            Handheld.Vibrate();
        }
    }

    public void StopFullTableSound()
    {
        if (fullTableSoundObject != null)
        {
            // Destroyed at once rather than at the end of the frame. The field is then cleared, so
            // a second call does nothing.
            DestroyImmediate(fullTableSoundObject);
            fullTableSoundObject = null;
        }
    }

    /// <summary>
    /// The button set is chosen by server type, then gameOver, then table fullness and
    /// ReadyWaitingForOthers. A game over with no pending ready clears the table, starts the
    /// countdown and shows ready. An unfinished game stops the countdown and shows resume.
    /// </summary>
    public void UpdateButtons() {
        if (_server.getServerType() == ServerConnector.ServerType.Looking)
        {
            //no button, but need to be able to leave
            AlrilioLog.LogDebug("looking only");
            StopNextCountDown();
            HideAllRightButtons();
            if (_leaveButton)
            {
                _leaveButton.gameObject.SetActive(true);
            }
            _powerUpPanel.gameObject.SetActive(false);
        }
        else if(_server.getServerType() == ServerConnector.ServerType.Demo ) {
            
            if (!_server.gameOver)
            {
                //tap to resume
                AlrilioLog.LogDebug("LOCAL!! NOT GAME OVER");
                StopNextCountDown();
                ShowResumeButton();
                if (_leaveButton)
                {
                    _leaveButton.gameObject.SetActive(true);
                }
                _powerUpPanel.gameObject.SetActive(false);
            }
            else
            {                
                //LOCAL GAME OVER                
                AlrilioLog.LogDebug("LOCAL GAME OVER");
                //clear table
                _server.clearTable();
                StartNextCountDown("show score card");
                ShowReadyButton();
                if (_leaveButton)
                {
                    _leaveButton.gameObject.SetActive(true);
                }                
            }
        }
        else if (_server.getServerType() == ServerConnector.ServerType.Remote )
        {
            if (!_server.gameOver)
            {
                AlrilioLog.LogDebug("NOT GAME OVER!!");
                StopNextCountDown();
                //tap to resume
                ShowResumeButton();
                if (_leaveButton)
                {
                    // Remote mid-game hides the leave button, unlike Demo, MultiHost and
                    // MultiJoin, which show it.
                    _leaveButton.gameObject.SetActive(false);
                }
                _powerUpPanel.gameObject.SetActive(false);
            }
            else
            {

                if (_server.isTableFull() )
                {
                    // The player is already ready and waiting for others, so the card keeps resume
                    // and hides leave and the power-ups.
                    if (_server.ReadyWaitingForOthers())
                    {
                        AlrilioLog.LogDebug("GAME OVER!! AND FULL TABLE!! waiting For others AND READY");

                        ShowResumeButton();
                        if (_leaveButton)
                        {
                            _leaveButton.gameObject.SetActive(false);
                        }
                        _powerUpPanel.gameObject.SetActive(false);
                    }
                    else
                    {
                        AlrilioLog.LogDebug("GAME OVER!! AND FULL TABLE");
                        _server.clearTable();
                        StartNextCountDown("show score card");
                        ShowReadyButton();
                        if (_leaveButton)
                        {
                            _leaveButton.gameObject.SetActive(true);
                        }
                        _powerUpPanel.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Game over without a full table starts no countdown and offers practice
                    // instead.
                    _server.clearTable();
                    StopNextCountDown();
                    //offer the ability to practice
                    ShowPracticeButton();
                    if (_leaveButton)
                    {
                        _leaveButton.gameObject.SetActive(true);
                    }
                    _powerUpPanel.gameObject.SetActive(true);
                }
            }
        }
        else if (_server.getServerType() == ServerConnector.ServerType.MultiHost)
        {
            // The MultiHost type is taken to mean _server is a MultiServerConnector; an explicit
            // cast throws if it isn't.
            MultiServerConnector multiHost = (MultiServerConnector)_server;
            // While waiting for a client, only the close-table button shows, whatever gameOver
            // holds.
            if ( multiHost.isWaitingForClient() )
            {
                AlrilioLog.LogDebug("MSC is waiting for client");
                ShowCloseTableButton();
                if (_leaveButton)
                {
                    _leaveButton.gameObject.SetActive(true);
                }
                _powerUpPanel.gameObject.SetActive(false);
            }else if (!_server.gameOver)
            {
                AlrilioLog.LogDebug("Host!! NOT GAME OVER");
                StopNextCountDown();
                //tap to resume
                ShowResumeButton();
                if (_leaveButton)
                {
                    _leaveButton.gameObject.SetActive(true);
                }
                _powerUpPanel.gameObject.SetActive(false);
            }
            else
            {
                // At game over the host skips the full-table check that Remote and MultiJoin make.
                if( _server.ReadyWaitingForOthers() )
                {
                    AlrilioLog.LogDebug("Host GAME OVER!! AND FULL TABLE!! waiting For others AND READY");

                    ShowResumeButton();
                    if (_leaveButton)
                    {
                        _leaveButton.gameObject.SetActive(false);
                    }
                    _powerUpPanel.gameObject.SetActive(false);
                }
                else
                {
                    AlrilioLog.LogDebug("Host GAME OVER!! AND FULL TABLE");
                    _server.clearTable();
                    StartNextCountDown("show score card");
                    ShowReadyButton();
                    if (_leaveButton)
                    {
                        _leaveButton.gameObject.SetActive(true);
                    }
                    _powerUpPanel.gameObject.SetActive(true);
                }
            }
        }
        else if (_server.getServerType() == ServerConnector.ServerType.MultiJoin)
        {
            if (!_server.gameOver)
            {
                AlrilioLog.LogDebug("LOCAL!! NOT GAME OVER");
                StopNextCountDown();
                //tap to resume
                ShowResumeButton();
                if (_leaveButton)
                {
                    _leaveButton.gameObject.SetActive(true);
                }
                _powerUpPanel.gameObject.SetActive(false);
            }
            else
            {
                if (_server.isTableFull())
                {
                    if (_server.ReadyWaitingForOthers())
                    {
                        AlrilioLog.LogDebug("GAME OVER!! AND FULL TABLE!! waiting For others AND READY");

                        ShowResumeButton();
                        if (_leaveButton)
                        {
                            _leaveButton.gameObject.SetActive(false);
                        }
                        _powerUpPanel.gameObject.SetActive(false);

                    }
                    else
                    {
                        AlrilioLog.LogDebug("GAME OVER!! AND FULL TABLE");
                        _server.clearTable();
                        StartNextCountDown("show score card");
                        ShowReadyButton();
                        if (_leaveButton)
                        {
                            _leaveButton.gameObject.SetActive(true);
                        }
                        _powerUpPanel.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // A MultiJoin game over without a full table hides every right-hand button
                    // rather than offering practice.
                    AlrilioLog.LogDebug("Multipeer join gameover!! BUT NOT FULL");
                    _server.clearTable();
                    StopNextCountDown();
                    HideAllRightButtons();
                    if (_leaveButton)
                    {
                        _leaveButton.gameObject.SetActive(true);
                    }
                    _powerUpPanel.gameObject.SetActive(true);
                }
            }

        }
    }

    public void ShowScoreCard(bool showAd)
    {
        // With showAd set, a full-screen ad is requested before the card animates in.
        if (showAd && _adControl)
        {
            _adControl.ShowFullScreenAd();
        }
        _scoreCardAnimator.ShowScoreCard();
    }

    public void ShowBannerAd()
    {
        if (_adControl)
        {
            _adControl.ShowBanner();
        }
    }

    public bool IsScoreCardShowing()
    {
        return _scoreCardAnimator.IsScoreCardShowing();
    }

    /// <summary>
    /// Each of these helpers sets all four right-hand buttons, so at most one stays active. The
    /// practice and close-table buttons may be unassigned and are then skipped.
    /// </summary>
    private void ShowReadyButton()
    {
        _readyButton.SetActive(true);
        _resumeButton.SetActive(false);
        TurnOnPracticeButton(false);
        TurnOnCloseTable(false);
    }

    private void ShowResumeButton()
    {
        _readyButton.SetActive(false);
        _resumeButton.SetActive(true);
        TurnOnPracticeButton(false);
        TurnOnCloseTable(false);
    }

    private void ShowPracticeButton()
    {
        _readyButton.SetActive(false);
        _resumeButton.SetActive(false);
        TurnOnPracticeButton(true);
        TurnOnCloseTable(false);
    }

    private void ShowCloseTableButton()
    {
        _readyButton.SetActive(false);
        _resumeButton.SetActive(false);
        TurnOnPracticeButton(false);
        TurnOnCloseTable(true);
    }

    private void HideAllRightButtons()
    {
        _readyButton.SetActive(false);
        _resumeButton.SetActive(false);
        TurnOnPracticeButton(false);
        TurnOnCloseTable(false);
    }

    private void TurnOnCloseTable( bool turnOn )
    {
        if (_closeTableButton)
        {
            if ( turnOn)
            {
                _closeTableButton.SetActive(true);
            }
            else
            {
                _closeTableButton.SetActive(false);
            }
        }
    }

    private void TurnOnPracticeButton(bool turnOn)
    {
        if ( _practiceButton )
        {
            if( turnOn )
            {                
                _practiceButton.SetActive(true);
            }
            else
            {
                _practiceButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called from ScoreCardAnimationScript.Reset after its bools are cleared.
    /// </summary>
    public void AnimationOver()
    {
        if (_destroyWhenAnimationOver)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Hides the banner, shows an interstitial if one is due, stops the countdown, then starts the
    /// hide animation through TOGGLE.
    /// </summary>
    public void HideScoreCard()
    {
        //* revmob
        
        if (_adControl)
        {
            _adControl.HideBanner();
            // The counter may pass 0, as it drops on every countdown start. It is reset only when a
            // multiplayer ad is actually shown, so in other modes it keeps going below 0.
            if (_untilNextInterstitial <= 0)
            {                
               //* only show if multiplayer 
                if(_server.getServerType() == ServerConnector.ServerType.MultiHost 
                    || _server.getServerType() == ServerConnector.ServerType.MultiJoin )
                {
                    // The counter is restored only here, so the next interstitial comes after
                    // another _interstitialInterval countdown starts.
                    _untilNextInterstitial = _interstitialInterval;
                    _adControl.ShowFullScreenAd();
                }
            }
        }

        StopNextCountDown();
        _scoreCardAnimator.HideScoreCard();
    }

    public void CallBackAfterAnimation(TableTopAnimationCallback callback)
    {
        // The target scene is cleared and the card starts hiding before the table-top animation is
        // given the callback.
        _tableTopEvent._targetScene = null;

        HideScoreCard();
        _tableTopEvent.StartAnimation(callback);
    }

    public void TurnScoreCardOff(string targetscene)
    {
        HideScoreCard();
        _destroyWhenAnimationOver = true;
        // DontDestroyOnLoad keeps this object through the scene load, so the hide animation can
        // finish and AnimationOver can destroy it.
        DontDestroyOnLoad(this);
        SceneManager.LoadScene(targetscene);
    }

    public void SetPregameItems(int actorNr, int[] pregameItems)
    {
        // actorNr indexes playerInfos directly with no seat rotation, and each listed item id is
        // selected in turn.
        foreach( int id in pregameItems )
        {
            playerInfos[actorNr].SelectPregameItem(id);
        }
    }

    public void deselectAllPregameItems( int actorNr)
    {
        playerInfos[actorNr].DeselectAllItems();
    }

    public void consumeSelectedItems()
    {
        _powerUpPanel.ConsumeSelectedItems();
    }

    public void ResetPregameItemsForOtherUsers()
    {
        // Clears every panel whose index differs from players[0].position. It runs at each
        // countdown start.
        for (int i = 0; i < 4; i++)
        {
            if (_server.players[0].position != i)
            {
                playerInfos[i].DeselectAllItems();
            }
        }
    }

    private void SetNames()
    {
        for( int i=0; i<4; i++)
        {
        }
    }

    /// <summary>
    /// Uses the same rotation as UpdateProfiles, and an empty seat's panel keeps its previous
    /// score.
    /// </summary>
    private void SetScores()
    {
        for (int i = 0; i < 4; i++)
        {
            int pos = (_server.players[0].position + i) % 4;              
            if (_server.players[i] != null)
            {
                playerInfos[pos].SetScoreAndPlayed(_server.players[i].score, _server.players[i].played);
            }

        }
    }

    private void SetRankings()
    {
        // Old badges are destroyed first so repeated refreshes don't stack them.
        foreach (var o in rankObjects)
        {
            Destroy(o);
        }
        rankObjects.Clear();

        int[] scores = _server.scoreList[_server.scoreList.Count-1];
        // A rank is the count of other players with a strictly higher score in the last scoreList
        // entry, so ties share a rank. Scores 10, 30, 30, 5 give ranks 2, 0, 0, 3. Only ranks 0 to
        // 2 have a badge, so index 3 gets none.
        for (int i = 0; i < 4; i++)
        {
            int ranks = 0;
            for (int j = 0; j < 4; j++)
            {
                if (i != j && scores[j] > scores[i])
                {
                    ranks++;
                }
            }
            if (ranks < 3)
            {
                GameObject rank = Instantiate(rankingPrefabs[ranks]) as GameObject;
                rank.transform.parent = rankingTransforms[i];
                // Unit scale and zero local position make the badge sit exactly on its rank
                // transform.
                rank.transform.localScale = new Vector3(1, 1, 1);
                rank.transform.localPosition = new Vector3(0, 0, 0);
                rankObjects.Add(rank);
            }
        }

    }

    public void Refresh()
    {
        // Redraws scores, then badges, then the score table rows from current server data.
        SetScores();
        SetRankings();
        _tableView.RefreshTable();
    }

    protected void StartNextCountDown(string reason)
    {
        AlrilioLog.LogDebug("start next count down");
        // The interstitial counter drops and other players' items clear on every call, even when a
        // countdown is already running or no countdown object is assigned.
        _untilNextInterstitial--;
        ResetPregameItemsForOtherUsers();
        if (_countDown)
        {
            if (isCountingDown)
            {
                return;
            }
            isCountingDown = true;
            _timeLeft = _nextTime;
            _countDown.SetTimeLeft(_timeLeft);
            _countDown.gameObject.SetActive(true);
            _countDown.StartCountDown();
        }
    }

    public void StopNextCountDown()
    {
        AlrilioLog.LogDebug("stop next count down");
        // Clearing the flag stops Update from ticking before the countdown display is stopped.
        isCountingDown = false;
        _countDown.StopCountDown();
    }
}
