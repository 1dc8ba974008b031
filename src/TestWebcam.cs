using UnityEngine;


public class TestWebcam : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		WebCamDevice[] devices = WebCamTexture.devices;

		// Falls back to the first device when none is front-facing; with no camera attached there
		// is nothing to show.
		if (devices.Length == 0)
			return;
		var camName = devices[0].name;

		for( var i = 0; i < devices.Length; i++ )
		{
			Debug.Log("Devices = " + devices[i].name);
			
			// The last front-facing device in the list wins.
			if (devices[i].isFrontFacing)
				camName = devices[i].name;
		}

		Debug.Log("Selected Device = " + camName);
		WebCamTexture webcamTexture = new WebCamTexture(camName, 640, 480, 12);
		gameObject.GetComponent<Renderer>().material.mainTexture = webcamTexture;
		webcamTexture.Play();
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
