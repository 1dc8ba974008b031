using ExitGames.Client.Photon.LoadBalancing;

/// <summary>
/// Codes of the operation responses RemoteServerConnector handles. Leaving answers OpLeaveRoom, and a refused
/// move comes back as an error of the RaiseEvent operation that sent it; the other three are never sent.
/// </summary>
public static class Big2PhotonOperationCode {
	public const byte LeaveTable = OperationCode.Leave;
	public const byte SendMove = OperationCode.RaiseEvent;
	public const byte PregameItemsUsed = 0x6A;
	public const byte NextGame = 0x6D;
	public const byte NewRound = 0x6E;
}
