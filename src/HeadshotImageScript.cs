/*
 * The headshot picture. Clicking it opens the take-picture screen, starts the camera effect and
 * registers this script and the effect with WebcamControl. WebcamControl's takePicture then calls
 * SetHeadshot with the new texture.
 */
using UnityEngine;

public class HeadshotImageScript : MonoBehaviour {
	public AlertPanel _alertPanel;
	private MeshRenderer _meshRenderer;
	public camFX_Anim_Events _camFX;
	public ButtonSound _ButtonSound;
	public bool _isHeadshotSet;

	public WebcamControl _webcamControl;
	// Use this for initialization
	void Start () {
		_meshRenderer = this.GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown() {
		Debug.Log("TODO : show take picture screen");
		_alertPanel.showTakePicture();
		_camFX.CamOn();
		_webcamControl._headshotScript = this;
		_webcamControl._camFX = _camFX;
		_ButtonSound.Playsound();
	}

	public void SetHeadshot(Texture2D tx2d){
		_isHeadshotSet = true;
		// SetHeadshot can run before Start has fetched the renderer, so the renderer is looked up
		// here if it is still missing.
		if(_meshRenderer == null){
			_meshRenderer = this.GetComponent<MeshRenderer>();
		}
		Debug.Log("TODO : SetHeadshot " + _meshRenderer + " || " + _meshRenderer + " ||  " + tx2d);
		_meshRenderer.material.mainTexture = tx2d;
	}

	public Texture2D GetHeadshotTexture2D(){
		// Returns null when the main texture is not a Texture2D.
		return _meshRenderer.material.mainTexture as Texture2D;
	}
}
