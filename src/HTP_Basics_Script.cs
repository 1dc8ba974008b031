using UnityEngine;

/// <summary>
/// Makes sure the first basics page is showing when the scene loads.
/// </summary>
public class HTP_Basics_Script : MonoBehaviour {

    public GameObject _Basics1;

	// Use this for initialization
	void Start () {
        _Basics1.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
