using UnityEngine;

/// <summary>
/// Told by TableTopAnimationEvent when the table-top animation it started is over.
/// </summary>
public abstract class TableTopAnimationCallback : MonoBehaviour {
	public abstract void TableReady ();
}
