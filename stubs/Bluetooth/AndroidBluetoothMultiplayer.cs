// Stands in for the Android Bluetooth multiplayer plug-in's entry point. Bluetooth is off here: nothing is enabled,
// listened for or connected, so no event is raised yet.
using System;

namespace LostPolygon.AndroidBluetoothMultiplayer {
	public static class AndroidBluetoothMultiplayer {
		public static event Action ListeningStarted, ListeningStopped, AdapterEnabled, AdapterEnableFailed, AdapterDisabled,
			DiscoverabilityEnableFailed;
		public static event Action<int> DiscoverabilityEnabled;
		public static event Action<BluetoothDevice> ConnectedToServer, ConnectionToServerFailed, DisconnectedFromServer,
			ClientConnected, ClientDisconnected, DevicePicked;

		public static void Initialize(string uuid) { }
		public static void SetVerboseLog(bool verbose) { }
		public static bool GetIsBluetoothEnabled() { return false; }
		public static bool GetIsDiscoverable() { return false; }
		public static BluetoothDevice GetCurrentDevice() { return null; }
		public static void RequestEnableBluetooth() { }
		public static void RequestEnableDiscoverability(int seconds) { }
		public static void StartServer(int port) { }
		public static void Connect(string address, int port) { }
		public static void ShowDeviceList(bool showAll) { }
		public static void StopListening() { }
		public static void StopDiscovery() { }
		public static void Stop() { }
	}
}
