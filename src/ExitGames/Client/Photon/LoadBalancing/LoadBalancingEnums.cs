/*
 * Groups the option values for the load-balancing client: event receiver groups, property scopes,
 * join and lobby modes, matchmaking, authentication and encryption choices, and server kinds. It
 * also holds a few byte constants that key encryption data.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1,
        MasterClient = 2,
    }

    /// <summary>
    /// Flags allow bitwise combination, so GameAndActor is 0x01 | 0x02 = 0x03; testing (value &amp;
    /// Game) != 0 matches both Game and GameAndActor.
    /// </summary>
    [System.Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0x00,
        Game = 0x01,
        Actor = 0x02,
        GameAndActor = Game|Actor,
    }

    public enum JoinMode : byte
    {
        Default = 0,
        CreateIfNotExists = 1,
        JoinOrRejoin = 2,
        RejoinOnly = 3,
    }

    /// <summary>
    /// This enum has no access modifier or base type, so it is internal to the assembly and
    /// int-backed, unlike its neighbours.
    /// </summary>
    enum JoinType
    {
        CreateRoom = 0,
        JoinRoom = 1,
        JoinRandomRoom = 2,
        JoinOrCreateRoom = 3,
    }

    public enum LobbyType : byte
    {
        Default = 0,
        SqlLobby = 2,
        AsyncRandomLobby = 3,
    }

    public enum MatchmakingMode : byte
    {
        FillRoom = 0,
        SerialMatching = 1,
        RandomMatching = 2,
    }

    public enum AuthModeOption
    {
        Auth = 0,
        AuthOnce = 1,
        AuthOnceWss = 2,
    }
    public enum EncryptionMode
    {
        PayloadEncryption = 0,
        DatagramEncryption = 10,
    }

    public static class EncryptionDataParameters
    {
        public const byte Mode = 0;
        public const byte Secret1 = 1;
        public const byte Secret2 = 2;
    }

    public enum ServerConnection
    {
        MasterServer,
        GameServer,
        NameServer,
    }
}
