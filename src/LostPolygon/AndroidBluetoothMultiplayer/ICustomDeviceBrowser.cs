/*
 * Contract for a custom device picker that opens, closes and reports the chosen BluetoothDevice
 * through events.
 */
using System;

namespace LostPolygon.AndroidBluetoothMultiplayer {
	public interface ICustomDeviceBrowser {
		event Action OnOpened;
		event Action OnClosing;
		event Action<BluetoothDevice> OnDevicePicked;
		void Open();
		void Close();
	}
}
