/*
 * Sets and then clears the _Shake flag on the assigned Cam_FX within one call.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public Cam_FX _Shakeit;

	public void ShakeCamera () {

		_Shakeit._Shake = true;
		
		_Shakeit._Shake = false;

	}


}
