/*
 * Shows a countdown: SetTimeLeft writes the time as a whole number into the text mesh, and
 * StartCountDown and StopCountDown clear or set the Animator's "Off" flag.
 */
using UnityEngine;

public class CountDownScript : MonoBehaviour
{
	public TextMesh _countDownMesh;
	private Animator _countDownAnim;
	
	// Use this for initialization
	void Start ()
	{
		_countDownAnim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void SetTimeLeft(float timeleft)
	{
		// The int cast truncates toward zero, so 4.9 seconds shows as "4".
		_countDownMesh.text = ( ( (int)timeleft ) ).ToString();
	}
	
	public void StartCountDown()
	{
		// The Animator is fetched again here in case this runs before Start has set it.
		if (!_countDownAnim)
		{
			_countDownAnim = GetComponent<Animator>();	
		}
		_countDownAnim.SetBool("Off", false);	
	}
	
	public void StopCountDown()
	{
		if (_countDownAnim)
		{
			_countDownAnim.SetBool("Off", true);
		}
	}	
}
