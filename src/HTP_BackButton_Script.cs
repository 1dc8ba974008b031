/*
 * Steps the how-to-play basics pages backward on click, using the public page flags to decide
 * which page to restore and clearing each flag once it has been handled.
 */
using UnityEngine;

public class HTP_BackButton_Script : MonoBehaviour {

    public HowToPlay_Script _HTP;
    public GameObject _BackButton;
    public HTP_NextButton_Script _NextButton;

    public GameObject _Basics1;
    public GameObject _Basics2;
    public GameObject _Basics3;

    public bool _p1;
    public bool _p2;
    public bool _p3;

	// Use this for initialization
	void OnEnable () {
        // Re-armed on every enable, so the first click after the button appears returns to the
        // first page.
        _p1 = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        if (_p1)
        {
            _Basics1.SetActive(true);
            _Basics2.SetActive(false);
            _BackButton.SetActive(false);
            _p1 = false;
        }
        // Checked after the first block rather than as an else, so a single click acts on both
        // flags when both are set.
        if (_p2)
        {
            _Basics2.SetActive(true);
            _Basics3.SetActive(false);
            _p2 = false;
        }
    }

    void reset()
    {
        _p1 = false;
        _p2 = false;
        _p3 = false;
        _BackButton.SetActive(false);
        _Basics1.SetActive(false);
        _Basics2.SetActive(false);
    }
}
