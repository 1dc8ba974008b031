/*
 * Streams a camera into this object's material as a preview and turns it into a square headshot.
 * Start picks a device and starts the feed, and enabling or disabling the object resumes or pauses
 * it. HeadshotImageScript must set _headshotScript and _camFX before takePicture runs. takePicture
 * crops, mirrors, rotates and scales a frame, hands it to that script, then flashes and hides the
 * panel.
 */
using UnityEngine;

public class WebcamControl : MonoBehaviour {
	public string deviceName;
	private WebCamTexture wct;

	public HeadshotImageScript _headshotScript;
	public GameObject _takePicturePanel;
	public camFX_Anim_Events _camFX;

	void Start () {
		WebCamDevice[] devices = WebCamTexture.devices;
		// Starts with the first device and switches to the last front-facing one found; with no
		// camera there is nothing to show.
		if(devices.Length == 0){
			return;
		}
		deviceName = devices[0].name;

		for(int i = 0; i < devices.Length; i++){
			Debug.Log("Devices = " + devices[i].name);
			if(devices[i].isFrontFacing){
				deviceName = devices[i].name;
			}
		}
		Debug.Log("Selected Device = "  + deviceName);
		// Requests 640x480 at 12 frames per second. The device can deliver a different size, which
		// is why takePicture reads width and height from the texture.
		wct = new WebCamTexture(deviceName, 640, 480, 12);
		wct.Play();
		GetComponent<Renderer>().material.mainTexture = wct;
		GetComponent<Renderer>().material.shader = Shader.Find("Big2/MobileVertexEmission");

		Debug.Log("video Rotation Angle = " + wct.videoRotationAngle);
		Debug.Log("Video vertically mirrored = " + wct.videoVerticallyMirrored);
		Debug.Log("Video height = " + wct.requestedHeight);
		Debug.Log("Video width = " + wct.requestedWidth);

		Debug.Log("x = " + (8f * wct.requestedWidth / wct.requestedHeight));
		// Turns the preview about z by the feed's rotation angle so it shows upright.
		transform.localEulerAngles = new Vector3(0, 0, wct.videoRotationAngle);

		transform.localScale = new Vector3(3.7f, 2.78f, -1.0f);
	}

	void Update () {

	}

	void OnEnable(){
		if(wct){
			wct.Play();
		}
	}
	
	void OnDisable(){
		if(wct){
			wct.Pause();
		}
	}

	public void takePicture(){
		Debug.Log("Widht height = " + wct.width + "   " + wct.height);
		// Takes the centre square of the frame. For example, 640x480 gives a side of 480, starting
		// at x (640 - 480) / 2 = 80 and y 0.
		int squareDim = wct.width;
		if(wct.height < squareDim){
			squareDim = wct.height;
		}
		Texture2D tx2d = new Texture2D(squareDim, squareDim);
		tx2d.SetPixels(wct.GetPixels((wct.width - squareDim)/2, (wct.height - squareDim)/2, squareDim,squareDim));
		tx2d.Apply();
		// Each helper destroys the texture it is given, so only the returned texture may be used.
		tx2d = FlipHorizontally(tx2d);
		// The flip reverses the turn: the preview turns anticlockwise by the angle, so the flipped
		// photo turns clockwise by it.
		if(wct.videoRotationAngle == 180){
			tx2d = RotateBy180(tx2d);
		} else if(wct.videoRotationAngle == 90){
			tx2d = PortraitToLandscapeRight(tx2d);
		} else if(wct.videoRotationAngle == 270){
			tx2d = PortraitToLandscapeLeft(tx2d);
		}
		// The result of this call is not kept, and tx2d is passed on afterwards.
		TextureScale.Bilinear(tx2d, 240,240);
		_headshotScript.SetHeadshot(tx2d);
		_camFX.startFlash();
		_camFX.resetCam();
		_takePicturePanel.SetActive(false);
	}

	/// <summary>
	/// Mirrors pixel (x, y) to (width - 1 - x, y). For example, on width 4, x 0 goes to x 3. The
	/// texture passed in here is always square, so using height or width for the row length gives
	/// the same index.
	/// </summary>
	Texture2D FlipHorizontally(Texture2D origText){
		Color[] colors = origText.GetPixels();
		Color[] colors2 = new Color[colors.Length];

		for (int x = 0; x < origText.width; x++) {
			for (int y = 0; y < origText.height; y++) {
				int newX = origText.width - x - 1;
				int newY = y;

				colors2[newY * origText.height + newX] = colors[y * origText.width + x];
			}
		}
		Texture2D t2 = new Texture2D(origText.height, origText.width);
		t2.SetPixels(colors2);
		t2.Apply();
		Destroy(origText);
		return t2;
	}

	/// <summary>
	/// Moves pixel (x, y) to (width - 1 - x, height - 1 - y). For example, on a 4x4 texture, (0, 0)
	/// goes to (3, 3).
	/// </summary>
	Texture2D RotateBy180(Texture2D origText){
		Color[] colors = origText.GetPixels();
		Color[] colors2 = new Color[colors.Length];
		
		for (int x = 0; x < origText.width; x++) {
			for (int y = 0; y < origText.height; y++) {
				int newX = origText.width - x - 1;
				int newY = origText.height - y - 1;
				
				colors2[newY * origText.height + newX] = colors[y * origText.width + x];
			}
		}
		Texture2D t2 = new Texture2D(origText.width, origText.height);
		t2.SetPixels(colors2);
		t2.Apply();
		Destroy(origText);
		return t2;
	}


	/// <summary>
	/// Moves pixel (x, y) to (height - 1 - y, x), a quarter turn anticlockwise with Unity's
	/// bottom-left pixel origin. For example, on a 4x4 texture, (0, 0) lands at (3, 0).
	/// </summary>
	Texture2D PortraitToLandscapeLeft(Texture2D origText){
		Color[] colors = origText.GetPixels();
		Color[] colors2 = new Color[colors.Length];
		
		for (int x = 0; x < origText.width; x++) {
			for (int y = 0; y < origText.height; y++) {
				int originX = origText.height - y - 1; //1->(height -1), 2-> height-2,...
				int originY = x; //1st time x will be zero, 2nd x will be 1, 3rd x will be 2... 
				
				colors2[originY * origText.height + originX] = colors[y * origText.width + x];
			}
		}
		Texture2D t2 = new Texture2D(origText.height, origText.width);
		t2.SetPixels(colors2);
		t2.Apply();
		Destroy(origText);
		return t2;
	}

	/// <summary>
	/// Moves pixel (x, y) to (y, width - 1 - x), a quarter turn clockwise with a bottom-left
	/// origin. For example, on a 4x4 texture, (0, 0) lands at (0, 3).
	/// </summary>
	Texture2D PortraitToLandscapeRight(Texture2D origText){
		Color[] colors = origText.GetPixels();
		Color[] colors2 = new Color[colors.Length];
		
		for (int x = 0; x < origText.width; x++) {
			for (int y = 0; y < origText.height; y++) {
				int newX = y;
				int newY = origText.width - x - 1;
				
				colors2[newY * origText.height + newX] = colors[y * origText.width + x];
			}
		}
		Texture2D t2 = new Texture2D(origText.height, origText.width);
		t2.SetPixels(colors2);
		t2.Apply();
		Destroy(origText);
		return t2;
	}
}
