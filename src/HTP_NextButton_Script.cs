using UnityEngine;

/// <summary>
/// Plain page swap; both references must be assigned or the click throws.
/// </summary>
public class HTP_NextButton_Script : MonoBehaviour {

    public GameObject _CurrentPage;
    public GameObject _NextPage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        _CurrentPage.SetActive(false);
        _NextPage.SetActive(true);
    }
}
