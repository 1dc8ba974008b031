/*
 * Gives the byte keys for reading event parameters. Two keys reuse Photon load-balancing
 * ParameterCode values, and the rest cast the table plug-in's Big2Enum codes to byte.
 */
using ExitGames.Client.Photon.LoadBalancing;

/// <summary>
/// Keys of the event parameters RemoteServerConnector reads. Seats travel under the ActorNr key of Big2Enum.
/// </summary>
public static class Big2PhotonParameterKey {
	public const byte actorNumber = ParameterCode.ActorNr;
	/// <summary>
	/// Keyed by Photon's IsInactive parameter code.
	/// </summary>
	public const byte shouldResult = ParameterCode.IsInactive;
	/// <summary>
	/// position and PositionPregameItemsUsed are the same key, so both names read one parameter.
	/// </summary>
	public const byte position = (byte)Big2Enum.Big2EventParameterCodes.ActorNr;
	public const byte PositionPregameItemsUsed = (byte)Big2Enum.Big2EventParameterCodes.ActorNr;
	public const byte PregameItems = (byte)Big2Enum.Big2EventParameterCodes.PregameItems;
	public const byte hand = (byte)Big2Enum.Big2EventParameterCodes.Hand;
	public const byte cards = (byte)Big2Enum.Big2EventParameterCodes.Cards;
	public const byte remaining = (byte)Big2Enum.Big2EventParameterCodes.Remaining;
	public const byte achievements = (byte)Big2Enum.Big2EventParameterCodes.AchievementIds;
	public const byte pointMultiplier = (byte)Big2Enum.Big2EventParameterCodes.PointMultiplier;
	public const byte score = (byte)Big2Enum.Big2EventParameterCodes.Scores;
	public const byte scoreMultiplier = (byte)Big2Enum.Big2EventParameterCodes.ScoreMultiplier;
	public const byte scoreInsurances = (byte)Big2Enum.Big2EventParameterCodes.ScoreInsurance;
	public const byte didNotDingDai = (byte)Big2Enum.Big2EventParameterCodes.DidNotDingDai;
}
