using UnityEngine;

/// <summary>
/// Answered by an alert: index is the position of the pressed button among the alert's button keys.
/// </summary>
public abstract class AlertItemCallback : MonoBehaviour {
	public abstract void AlertCallback (int index);
}
