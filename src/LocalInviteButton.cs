using UnityEngine;
using LostPolygon.AndroidBluetoothMultiplayer;

/// <summary>
/// Holds no behaviour of its own.
/// </summary>
public class LocalInviteButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
