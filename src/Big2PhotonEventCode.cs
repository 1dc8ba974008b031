using ExitGames.Client.Photon.LoadBalancing;

/// <summary>
/// Codes of the events RemoteServerConnector handles: the server's own events and the table plug-in's.
/// </summary>
public static class Big2PhotonEventCode {
	public const byte PropertyChanged = EventCode.PropertiesChanged;
	public const byte xRejoined = EventCode.Join;
	public const byte Disconnected = EventCode.Leave;
	public const byte PregameItemsUsed = (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent;
	public const byte MakingMove = (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent;
	public const byte GotHand = (byte)Big2Enum.Big2CustomEventCodes.HandEvent;
	public const byte TableScoreing = (byte)Big2Enum.Big2CustomEventCodes.ScoreEvent;
}
