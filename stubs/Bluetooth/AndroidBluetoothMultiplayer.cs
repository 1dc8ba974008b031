// Stands in for the Android Bluetooth multiplayer plug-in's entry point. The adapter of this device (one a preferences
// file) is off until asked on; a server listens on a TCP port of the loopback, which a joiner's link reaches, so the
// game's UNET traffic on the loopback beside it goes between two hosts of this machine. The device list offers this
// machine; tapping it picks it.
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace LostPolygon.AndroidBluetoothMultiplayer {
	public static class AndroidBluetoothMultiplayer {
		public static event Action ListeningStarted, ListeningStopped, AdapterEnabled, AdapterEnableFailed, AdapterDisabled,
			DiscoverabilityEnableFailed;
		public static event Action<int> DiscoverabilityEnabled;
		public static event Action<BluetoothDevice> ConnectedToServer, ConnectionToServerFailed, DisconnectedFromServer,
			ClientConnected, ClientDisconnected, DevicePicked;

		static string _enabledOn, _discoverableOn;
		static TcpListener _listener;

		static string Device { get { return SystemInfo.deviceUniqueIdentifier; } }
		static string Mac(string id) { return BitConverter.ToString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(id)), 0, 6).Replace('-', ':'); }

		public static void Initialize(string uuid) { }
		public static void SetVerboseLog(bool verbose) { }
		public static bool GetIsBluetoothEnabled() { return _enabledOn == Device; }
		public static bool GetIsDiscoverable() { return GetIsBluetoothEnabled() && _discoverableOn == Device; }
		public static BluetoothDevice GetCurrentDevice() { return GetIsBluetoothEnabled() ? new BluetoothDevice(Mac(Device), Environment.MachineName) : null; }

		public static void RequestEnableBluetooth() {
			if (GetIsBluetoothEnabled()) return;
			_enabledOn = Device;
			if (AdapterEnabled != null) AdapterEnabled();
		}

		/// <summary>Turns the adapter on if it is off, then makes this device discoverable.</summary>
		public static void RequestEnableDiscoverability(int seconds) {
			RequestEnableBluetooth();
			_discoverableOn = Device;
			if (DiscoverabilityEnabled != null) DiscoverabilityEnabled(seconds);
		}

		public static void StartServer(int port) {
			StopListening();
			try {
				_listener = new TcpListener(IPAddress.Loopback, port);
				_listener.Start();
			} catch (SocketException e) {
				Debug.LogError("Bluetooth: cannot listen: " + e.Message);
				_listener = null;
				return;
			}
			if (ListeningStarted != null) ListeningStarted();
		}

		/// <summary>Links to the server listening on this machine; fails when none listens.</summary>
		public static void Connect(string address, int port) {
			BluetoothDevice device = new BluetoothDevice(address, Environment.MachineName);
			try {
				using (TcpClient link = new TcpClient()) link.Connect(IPAddress.Loopback, port);
			} catch (SocketException) {
				if (ConnectionToServerFailed != null) ConnectionToServerFailed(device);
				return;
			}
			if (ConnectedToServer != null) ConnectedToServer(device);
		}

		/// <summary>The device picker: an object "DeviceList" whose one child, named after this machine, picks it when tapped.</summary>
		public static void ShowDeviceList(bool showAll) {
			GameObject list = new GameObject("DeviceList");
			new GameObject(Environment.MachineName).transform.SetParent(list.transform, false);
			list.transform.GetChild(0).gameObject.AddComponent<DeviceListItem>().device = new BluetoothDevice(Mac(Environment.MachineName), Environment.MachineName);
		}

		internal static void Pick(BluetoothDevice device) { if (DevicePicked != null) DevicePicked(device); }

		public static void StopListening() {
			if (_listener == null) return;
			_listener.Stop();
			_listener = null;
			if (ListeningStopped != null) ListeningStopped();
		}

		public static void StopDiscovery() { }
		public static void Stop() { StopListening(); }
	}

	class DeviceListItem : MonoBehaviour {
		public BluetoothDevice device;
		void OnMouseUpAsButton() {
			Destroy(transform.parent.gameObject);
			AndroidBluetoothMultiplayer.Pick(device);
		}
	}
}
