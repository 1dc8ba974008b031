using UnityEngine;

/// <summary>
/// Camera effects, by the camera's animator: bool "Winner" during a win show, trigger "Shake".
/// </summary>
public class Cam_FX : MonoBehaviour {
	private Animator _anim;
	private bool _shake;

	void Awake () {
		_anim = GetComponent<Animator> ();
	}

	/// <summary>
	/// Setting it true shakes the camera once, so Shake may set it back at once.
	/// </summary>
	public bool _Shake {
		get { return _shake; }
		set {
			_shake = value;
			if (value) {
				_anim.SetTrigger ("Shake");
			}
		}
	}

	public void WinnerOn () {
		_anim.SetBool ("Winner", true);
	}

	public void WinnerOff () {
		_anim.SetBool ("Winner", false);
	}
}
