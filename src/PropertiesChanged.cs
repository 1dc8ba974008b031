using ExitGames.Client.Photon.LoadBalancing;

/// <summary>
/// Key of the changed properties in a PropertiesChanged event.
/// </summary>
public static class PropertiesChanged {
	public const byte newProperties = ParameterCode.Properties;
}
