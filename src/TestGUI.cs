/*
 * Draws an operator panel with Unity's immediate-mode GUI that changes with the Photon client's
 * state. While disconnected it shows the offline reason and a Connect button that opens the login
 * overlay. Once logged in it lets the operator publish an announcement and schedule or cancel a
 * server shutdown. In other states only the debug hook runs.
 */
using UnityEngine;

public class TestGui : MonoBehaviour
{
    private string UserNameInput = "tester@mail.example";
    private string PasswordInput = "PASSWORD_PLACEHOLDER";
    private string AnnouncementInput = string.Empty;
    private string yearInput = string.Empty;
    private string monthInput = string.Empty;
    private string dayInput = string.Empty;
    private string hourInput = string.Empty;

    /// <summary>
    /// Maximum number of characters each text field accepts.
    /// </summary>
    private int MaxInput = 200;

    public bool DebugInputEnabled = true;
    public Big2PhotonClient _big2PhotonClient;

    private string DebugHelptext = string.Empty;

    public GUIStyle HiglightStyle;

    // Use this for initialization
    void Start()
    {
        // The date fields start at the current UTC time, matching the UTC DateTime that is built
        // from them later.
        System.DateTime now = System.DateTime.UtcNow;


        yearInput = now.Year. ToString();
        monthInput = now.Month.ToString();
        dayInput = now.Day.ToString();
        hourInput = now.Hour.ToString();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, so each button's result is read in the same
    /// pass that draws it.
    /// </summary>
    void OnGUI()
    {
        switch (_big2PhotonClient.state)
        {
            case Big2PhotonClient.Big2ClientState.Disconnected:
                GUILayout.BeginArea(new Rect(Screen.width /4, Screen.height/3, Screen.width/2, Screen.height/2 ));
                GUILayout.Label("Big2 Demo", HiglightStyle);
                GUILayout.Label("Offline", HiglightStyle);
                GUILayout.Label(_big2PhotonClient.OfflineReason);
                
                if (GUILayout.Button("Connect"))
                {
                    AlertPanel.Instance()._loginOverlayPanel.gameObject.SetActive(true);

                }
                    GUILayout.EndArea();
                break;
            case Big2PhotonClient.Big2ClientState.LoggedIn:
                bool buttonPushed = false;
                GUILayout.BeginArea(new Rect(Screen.width/3, Screen.height/6, Screen.width/3, Screen.height /2 ));
                GUILayout.Label("Big2 Announcement", HiglightStyle);

                GUILayout.Label("Enter announcement:");
                // The announcement text persists in AnnouncementInput between passes until it is
                // edited.
                AnnouncementInput = GUILayout.TextField(AnnouncementInput, MaxInput);

                buttonPushed = GUILayout.Button("Publish Announcement");
                GUILayout.EndArea();
                // Publishes whatever the field holds, including empty text.
                if(buttonPushed)
                {
                    _big2PhotonClient.PublishAnnouncement(AnnouncementInput);
                    Debug.Log("Announce " + AnnouncementInput);
                }


                //start server shut down countdown here
                bool isStartCountDownButtonPushed = false;
                GUILayout.BeginArea(new Rect(Screen.width/3, Screen.height/3, Screen.width/3, Screen.height /2 ));
               
                GUILayout.Label ("Server Shutdown At:");
                GUILayout.Label( "Year:");
                yearInput = GUILayout.TextField(yearInput, MaxInput);

                GUILayout.Label( "Month:");
                monthInput = GUILayout.TextField(monthInput, MaxInput);

                GUILayout.Label( "Day:");
                dayInput = GUILayout.TextField(dayInput, MaxInput);
                
                GUILayout.Label( "Hour:");
                hourInput = GUILayout.TextField(hourInput, MaxInput);

                isStartCountDownButtonPushed = GUILayout.Button("Start Countdown");

                bool isEndCountDownPushed = GUILayout.Button("Cancel Countdown");
                GUILayout.EndArea();

                if(isStartCountDownButtonPushed)
                {
                    // Builds the shutdown time at minute zero of the given UTC hour and sends its
                    // tick count. Non-numeric text makes Convert.ToInt32 throw, and an impossible
                    // date makes the DateTime constructor throw; either way nothing is published.
                    System.DateTime startAt = new System.DateTime(System.Convert.ToInt32(yearInput),
                                                                  System.Convert.ToInt32(monthInput),
                                                                  System.Convert.ToInt32(dayInput), 
                                                                  System.Convert.ToInt32(hourInput), 0, 0, System.DateTimeKind.Utc);
                     

                    _big2PhotonClient.PublishServerShutDown(startAt.Ticks);
                    Debug.Log("shuw down " + startAt);
                }
                if(isEndCountDownPushed)
                {
                    // Cancelling sends zero ticks.
                    _big2PhotonClient.PublishServerShutDown(0);
                }

                break;

        }
        // Runs after the state panels on every GUI pass.
        HandleDebugInput();

    }

    void HandleDebugInput()
    {
        // When disabled this returns at once; when enabled it does nothing further.
        if (!DebugInputEnabled) {
            return;
        }
    }
}
