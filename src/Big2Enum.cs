/*
 * Groups the byte codes that the game client and server use on the wire. These are custom event
 * codes, error codes, event parameter keys, operation codes and keys, response parameter keys, a
 * server ping event and table types. Each nested enum is byte-backed, so a member can be cast
 * straight to the byte keys of Photon event and operation dictionaries, as Big2LoadBalancingClient
 * does when it builds its events.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds no state or members of its own; it only namespaces the enums, so code refers to them as
/// Big2Enum.Big2CustomEventCodes and so on.
/// </summary>
public class Big2Enum  {


    /// <summary>
    /// Event codes passed to OpRaiseEvent; values lie in 0x6A to 0x75, and the trailing comments
    /// give each in decimal, e.g. 0x6F = 6*16+15 = 111.
    /// </summary>
    public enum Big2CustomEventCodes : byte
    {
        NextGameEvent = 0x6A,   //106
        SendMoveEvent = 0x6B,   //107
        HandEvent = 0x6C,   //108
        ScoreEvent = 0x6D,  //109
        KickOutEvent = 0x6F,  //111
        GameStateEvent = 0x70,  //112
        SendChatMessageEvent = 0x75, //117
    }

    public enum Big2ErrorCodes : byte
    {
        AlreadyInTableError = 0x65,
        TableNoLongerExistsError = 0x66,
        TableAlreadyExistError = 0x67,
        TableDisposedError = 0x68,
        JoinTableFailedError = 0x69,
    }

    public enum Big2EventCode : byte
    {
        RoomList = 0xFC, //252
    }

    /// <summary>
    /// Keys into EventData.Parameters and into the dictionaries built by the Op* methods; the
    /// trailing comments note the value type carried, e.g. Cards holds an int array.
    /// </summary>
    public enum Big2EventParameterCodes : byte
    {
        SeatIndex = 0x65,        //int
        Cards = 0x66,        //[int]
        Scores = 0x67,       //[int]
        /// <summary>
        /// ChatMessage and Flush both equal 0x70; C# allows equal enum values, so once cast to byte
        /// the two keys are the same and cannot be told apart in one dictionary.
        /// </summary>
        ChatMessage = 0x70,      //string
        PregameItems = 0x72,     // [int]
        ActorNr = 0x6B,
        Code = 0x6C,
        Cache = 0x6D,
        Actors = 0x6E,
        Data = 0x6F,
        Flush = 0x70,
        GameId = 0x71,
        Hand = 0x79,
        Remaining = 0x74,        //[int]
        forced = 0x76,
        AchievementIds = 0x77,
        ScoreMultiplier = 0x7A, //122
        PointMultiplier = 0x7B, //123
        ScoreInsurance = 0x7C, //124
        DidNotDingDai = 0x7D, //125 
        GameState = 0x7E, // 126

        /// <summary>
        /// Members from here on sit in 0xEE to 0xFD, above the game keys 0x65 to 0x7E listed before
        /// them.
        /// </summary>
        TargetActorNr = 0xFD, // 253
        Properties = 0xFB,
        Broadcast = 0xFA,
        ActorProperties = 0xF9,
        GameProperties = 0xF8,
        ReceiverGroup = 0xF6,
        DeleteCacheOnLeave = 0xF1,
        Group = 0xF0,
        GroupsForRemove = 0xEF,
        GroupsForAdd = 0xEE,
    }

    /// <summary>
    /// AnnouncementOperation and ServerShutdownCountdownOperation are sent by the client as event
    /// codes through OpRaiseEvent, not as operations.
    /// </summary>
    public enum Big2OpCode : byte
    {
        EchoOp = 0x64,
        RegisterOp = 0x65,
        LoginOp = 0x66,
        LeaveTableOp = 0x68,
        SendMoveOp = 0x6B,
        LogoutOp = 0x6C,

        JoinRoomOperation = 0x70,   //112
        JoinTableOperation = 0x71,
        CreateTableOperation = 0x72,
        LeaveRoomOp = 0x73,
        CreatePrivateTableOperation = 0x74,
        AnonymousLoginOp = 0x79,    //121

        AnnouncementOperation = 0x84, //132
        ServerShutdownCountdownOperation = 0x86, //134
    }

    /// <summary>
    /// Keys for operation parameters; AnnouncementContent and ServerShutDownTime also key the
    /// dictionaries that OpAnnouncement and OpServerShutDown raise.
    /// </summary>
    public enum Big2OpKey : byte
    {
        UserName = 0x66,
        Password = 0x67,
        PhoneType = 0x68,
        LoginToken = 0x69,
        LoginVersion = 0x6A,
        LocalAchievementInt = 0x71,     /// only send if instance of achievement already stored on server before
        LoginDeviceId = 0x77,
        LastLoginUserId = 0x78,

        TableName = 0x6B,
        MoveType = 0x6C,
        LookAtType = 0x6D,
        FBAccessToken = 0x6E,
        LookAtTableName = 0x6F,    /// used for background observing
        AnnouncementContent = 0x75, // 117
        ServerShutDownTime = 0x76, // 118
    }

    /// <summary>
    /// Keys read from operation responses; the trailing comments give the expected value type or
    /// the decimal value.
    /// </summary>
    public enum Big2ResponseParams : byte
    {
        OpResult = 0x64,     // 100 (result of login/create table)
        OpError = 0x65,      // 101 reason of error

        LoginTable = 0x66,       //table name
        LoginClientID = 0x67,    //[int]  
        LoginAlias = 0x68,       //[string]
        LoginScore = 0x69,       //[int]
        LoginPlayed = 0x6A,      //[int]
        LoginActivated = 0x6B,   //[bool]
        LoginFacebook = 0x6C,    //[bool]
        LoginTimeleft = 0x6D,    //[string]
        LoginLastLogin = 0x6E,   //[string]
        LoginNews = 0x6F,        //[int]
        LoginImage = 0x70,       //[long]
        LoginGamesWon = 0x71,
        LoginGamesPlayedSince30 = 0x72,
        LoginLongestStreak = 0x73,
        LoginPoints = 0x74,
        LoginLocalAchievement = 0x75,
        LoginItemInventory = 0x76,
        LoginAnnouncement = 0x77,

        JoinTableResult = 0x78,  // join result
        JoinTableError = 0x79,   // join error
        JoinTableName = 0x7A,    // name of the table    
        JoinActorNr = 0x7B,      // player's actor ID
        JoinActorProperties = 0x7C,	//	string

        /// <summary>
        /// JoinTableErrorCode and LookAtTables both equal 0x7D, so a byte 125 read from a response
        /// matches both names.
        /// </summary>
        JoinTableErrorCode = 0x7D,  //125

        LookAtTables = 0x7D,		//	Byte[]
        LookAtTableName = 0x7E,		//	String
        LookAtTableActorProperties = 0x7F,//	Hashtable

        RejoinErrorCode = 0x80,
        RejoinGameState = 0x81,
        LocalAchievementInt = 0x82,
        CurrentPoints = 0x83,
        BuyItemID = 0x84,
        BuyItemQty = 0x85,
        RoomName = 0x86,

        LoginServerShutDown = 0x87, // 135
        LoginAnonymous = 0x88,  //136
        LoginCurrentStreak = 0x89, //137

    }

    /// <summary>
    /// PingEvent is 0xC7 (199), outside the custom event range 0x6A to 0x75 above.
    /// </summary>
    public enum Big2ServerEventCodes : byte
    {
        PingEvent = 0xC7,
    }

    public enum Big2TableType : byte
    {
        NegativeTable = 0x64,
        PositiveTable = 0x65,
    }


}
