using UnityEngine;

/// <summary>
/// A scrolling right-hand panel (achievements, my stuff); the top bar's menu shows and hides it.
/// </summary>
public class RightBarPanelScript : MonoBehaviour {
}
