/*
 * Static helpers over the Android Bluetooth plugin. They supply the local peer's id and name, with
 * fixed fallbacks when Bluetooth is off, and stop listening or end the session.
 */
using UnityEngine;
using LostPolygon.AndroidBluetoothMultiplayer;

public class LocalMultiPlayer
{
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so ids fall in 100-998.
	/// </summary>
	public static int sessionId = UnityEngine.Random.Range(100,999);

	public static void resetSessionId()
	{
		sessionId = UnityEngine.Random.Range(100,999);
	}

	public static void advertiseCurrentDevice() { }
	
	public static void stopAdvertising()
	{
		if(AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
		AndroidBluetoothMultiplayer.StopListening();
	}
	
	public static string getLocalPeerId()
	{
		if(AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
		{
			if(AndroidBluetoothMultiplayer.GetCurrentDevice()!=null)
				return AndroidBluetoothMultiplayer.GetCurrentDevice().Address;
			else
				return "Local";
		} else {
			return "Local";
		}		
	}
	
	public static string getLocalPeerName () 
	{        
		if(AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
		{
			// If Bluetooth is enabled but there is no current device, this asks to enable
			// Bluetooth and returns an empty name, which callers such as becomeAServer store as
			// the alias.
			if(AndroidBluetoothMultiplayer.GetCurrentDevice()==null)
			{
				AndroidBluetoothMultiplayer.RequestEnableBluetooth();
				return string.Empty;
			} else {
				Debug.Log("current device " + AndroidBluetoothMultiplayer.GetCurrentDevice());
				return AndroidBluetoothMultiplayer.GetCurrentDevice().Name;				
			}
		} else {
			return "User";
		}
	}

	public static void disconnectAndEndSession()
	{		
		Debug.Log ("disconnect and end sessin");
		if(AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
		{
			AndroidBluetoothMultiplayer.StopDiscovery ();   
			AndroidBluetoothMultiplayer.Stop ();
		}
		// The legacy Unity Network connection is closed whether or not Bluetooth is enabled.
		if (Network.peerType != NetworkPeerType.Disconnected) {
			Network.Disconnect();		
		}		
	} 	
}
