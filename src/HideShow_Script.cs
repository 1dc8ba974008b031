using UnityEngine;

/// <summary>
/// Generic hide-and-show toggle. A null target is skipped, so this can be used to only show or only
/// hide.
/// </summary>
public class HideShow_Script : MonoBehaviour {

    public GameObject _HideThis;
    public GameObject _ShowThis;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        if (_HideThis)
        {
            _HideThis.SetActive(false);
        }
        if (_ShowThis)
        {
            _ShowThis.SetActive(true);
        }
    }
}
