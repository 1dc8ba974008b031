/*
 * Declares a byte-sized enum with None, Server and Client multiplayer modes.
 */
namespace LostPolygon.AndroidBluetoothMultiplayer {
	public enum BluetoothMultiplayerMode : byte {
		None,
		Server,
		Client
	}
}
