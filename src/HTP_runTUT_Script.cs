using UnityEngine;

/// <summary>
/// Swaps groups when clicked. Either reference may be left empty, and then that half of the swap is
/// skipped.
/// </summary>
public class HTP_runTUT_Script : MonoBehaviour {

    public GameObject _HideThese;
    public GameObject _ShowThese;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        if (_HideThese)
        {
            _HideThese.SetActive(false);
        }
        if (_ShowThese)
        {
            _ShowThese.SetActive(true);
        }
    }
}
