/*
 * Holds one player's profile, filled from a Photon player property Hashtable by UpdateProperties,
 * which the property constructor calls. In private mode the score, played and streak statistics
 * are zeroed instead of read.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class UserInfo
{
    public string uid;
    public string alias;

    public int score;
    public int played;
    public int streak;

    public int loginType;
    public string image;
    public Sprite sprite;

    public bool disconnected;

    public UserInfo() {}

    public UserInfo(Hashtable playerProps, bool isPrivate)
    {
        UpdateProperties(playerProps, isPrivate);
    }

    public void UpdateProperties(Hashtable playerProps, bool isPrivate)
    {
        uid         = (string)playerProps["uid"];
        // The alias is read from the byte key 255, not from a string key like the other fields.
        alias       = (string)playerProps[(byte)255];

        // Casting a missing key to int throws, while casting it to string gives null, so
        // loginType, and score and played when not private, must be present.
        loginType   = (int)playerProps["loginType"];
        image       = (string)playerProps["image"];
        
        disconnected = false;

        if(!isPrivate)
        {
            score   = (int)playerProps["score"];
            played  = (int)playerProps["played"];

            
            // currentStreak is optional. When it is absent, streak keeps its previous value
            // instead of being reset.
            if (playerProps["currentStreak"] != null)
                streak  = (int)playerProps["currentStreak"];
        }
        else
        {
            score = 0;
            played = 0;
            streak = 0;
        }
    }
}
