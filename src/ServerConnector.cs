/*
 * An abstract base that game code calls for table actions (moves, the next game, leaving,
 * inviting), with subclasses supplying each action and reporting their kind through ServerType. It
 * also holds the shared table state: four player slots, their face-up cards, the running score
 * rows and the gameOver flag.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ServerConnector : MonoBehaviour {

    public abstract bool isTableFull();
    public abstract bool canInvitePeople();
    public abstract void invitePeople();
    public abstract void clearTable();
    public abstract void nextGame(int [] pregameItems);
    public abstract void sendMove(int position, int[] cards);
    public abstract void leaveTable();
    public abstract ServerConnector.ServerType getServerType();
    public List<int []> scoreList;
    private string[] userNames;
    public string tableName;
    public GamePlayer[] players;
    public float oneMoveTime = 15.0f;
    public float firstMoveTime = 30.0f;
    public List<int> [] tableCards = new List<int> [4];
    public bool gameOver = true;

    public enum ServerType : byte {Demo = (byte)0,
        MultiHost = (byte)1,
        MultiJoin = (byte)2,
        Looking = (byte)3,
        Remote = (byte)4
    };

    public abstract bool ReadyWaitingForOthers();

}
