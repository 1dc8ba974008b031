using UnityEngine;

/// <summary>
/// Drives the camera effects of the take-picture panel.
/// </summary>
public class camFX_Anim_Events : MonoBehaviour {
	public Animator _anim;

	public void CamOn () {
		_anim.SetBool ("CamOn", true);
	}

	public void startFlash () {
		_anim.SetBool ("Flash", true);
	}

	public void resetCam () {
		_anim.SetBool ("CamOn", false);
		_anim.SetBool ("Flash", false);
	}
}
