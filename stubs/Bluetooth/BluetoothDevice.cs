// Stands in for the Android Bluetooth multiplayer plug-in's device record.
namespace LostPolygon.AndroidBluetoothMultiplayer {
	public class BluetoothDevice {
		public string Address, Name;

		public BluetoothDevice(string address, string name) {
			Address = address;
			Name = name;
		}

		public override string ToString() { return Name + " (" + Address + ")"; }
	}
}
