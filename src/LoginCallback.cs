/*
 * Base component whose LoginSuccessful hook does nothing unless overridden.
 */
using UnityEngine;

public class LoginCallback : MonoBehaviour {



	virtual public void LoginSuccessful(){

	}

}
