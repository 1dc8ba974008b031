using UnityEngine;

/// <summary>
/// A right-hand panel the top bar's menu shows and hides.
/// </summary>
public class RightPanel : MonoBehaviour {
	protected Animator myAnim;

	public virtual void SetShow (bool show) {
		gameObject.SetActive (show);
	}
}
