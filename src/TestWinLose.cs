using UnityEngine;

public class TestWinLose : MonoBehaviour 
{
	public TheyWinAnimationEvent winAnimation;
	public GamePlayer userGamePlayer;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(10,70,150,30), "Show I Win"))
		{	
			// Runs only on the frame the button is clicked.
			winAnimation.ShowIWin(userGamePlayer, new int[3] {0,1,2}, 123, 456, new int[0], 1.3f,4);		
		}
	}
}
