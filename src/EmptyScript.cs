using UnityEngine;

/// <summary>
/// Swallows clicks so objects behind this collider get no mouse-down.
/// </summary>
public class EmptyScript : MonoBehaviour {
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown()
	{
		AlrilioLog.LogDebug ("Mouse down blocked");
	}
}
