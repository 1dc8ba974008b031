using UnityEngine;

public class Avatar_Flick_FX : MonoBehaviour {

	public Color _colorOnStart;
	public Color _colorOnEnd;
	public float hi = 1;
	public float lo = 1;

	public bool _On;
	public bool _AllowRandomizing;
	public int _Frequency;
	public SpriteRenderer[] _MySprites;
	bool _Randomize;

	
	// Use this for initialization
	void Start () {
		_MySprites = GetComponentsInChildren<SpriteRenderer>();

		if (_On == false){
			foreach (SpriteRenderer _n in _MySprites){
				_n.color = Color.black;
			}

		}
	
	}
	
	// Update is called once per frame
	void Update () {

	//if the light is on, randomizing the sparks
	if (_On == true && _AllowRandomizing == true){
		// Random.Range(1, 101) yields 1 to 100, so _Frequency is the percent chance of a flicker
		// each frame. 0 never flickers and 100 flickers every frame.
		if (Random.Range(1, 101) <= _Frequency)
			{
			float Lerper = Random.Range(0f , 1f);
				foreach (SpriteRenderer _n in _MySprites){
					_n.color = Color.Lerp(_colorOnStart, Color.black , Lerper);
				}
			}

	} else if (_On == true){
		
		// PingPong swings between 0 and hi, and lo sets the pace. With lo 2 and hi 1, one full
		// cycle takes 4 seconds.
		float lerp = Mathf.PingPong(Time.time / lo, hi);
		foreach (SpriteRenderer _n in _MySprites){
			_n.color = Color.Lerp(_colorOnStart, _colorOnEnd, lerp);
		}

	//otherwise, the light is OFF
	}

	}

	public void ToggleOn(){
		
		_On = !_On;

		if (_On == false){
			foreach (SpriteRenderer _n in _MySprites){
				_n.color = Color.black;
			}

		}

	}
}
