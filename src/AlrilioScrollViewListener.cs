/*
 * Right-bar panel base that receives the scroll view's moved target transform.
 */
using UnityEngine;

public abstract class AlrilioScrollViewListener : RightBarPanelScript
{
	public abstract void ScrollViewMoved (Transform t);
}
