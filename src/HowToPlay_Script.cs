using UnityEngine;

/// <summary>
/// Opens on the topic menu with every topic panel hidden, whatever state the scene was saved in.
/// </summary>
public class HowToPlay_Script : MonoBehaviour {

    public GameObject _HTPMenu;
    public GameObject _Basics;
    public GameObject _Advanced;
    public GameObject _ScorePoints;
    public GameObject _TipsTricks;
	// Use this for initialization
	void Start () {

        _HTPMenu.SetActive(true);
        _Basics.SetActive(false);
        _Advanced.SetActive(false);
        _ScorePoints.SetActive(false);
        _TipsTricks.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
