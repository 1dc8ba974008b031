/*
 * Shows the signed-in player's avatar, alias, score statistics and an activation button, all taken
 * from the assigned Big2PhotonClient. While enabled, it listens for image and alias events and
 * updates only that part, after a full refresh on enable.
 */
using UnityEngine;

public class LogoutPanelScript : MonoBehaviour {

	public AlertPanel _alertPanel;
	public Big2PhotonClient _big2Client;

	public SpriteRenderer imageRenderer;
	public ActivateBtnScript _activateBtn;

	public TextMesh usernameTextMesh;

	public TextMesh scoreTextMesh;
	public TextMesh playedTextMesh;
	public TextMesh averageTextMesh;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDisable()
	{
		_big2Client._imageHandler -= ImageDownloaded;
		_big2Client._aliasHandler -= AliasChanged;
	}

	void OnEnable()
	{
		_big2Client._imageHandler += ImageDownloaded;
		_big2Client._aliasHandler += AliasChanged;

		Refresh();
	}

	public void AliasChanged()
	{
		usernameTextMesh.text = _big2Client._alias;
	}

	public void ImageDownloaded()
	{
		imageRenderer.sprite = _big2Client._imageSprite;
	}

	public void Refresh()
	{
		imageRenderer.sprite = _big2Client._imageSprite;
		usernameTextMesh.text = _big2Client._alias;
		// The activate button appears only for accounts not yet activated.
		_activateBtn.gameObject.SetActive(!_big2Client._activated);

		RefreshScore();
	}

	public void RefreshScore()
	{
		scoreTextMesh.text = _big2Client._score.ToString();
		playedTextMesh.text = _big2Client._played.ToString();

		// Guards against division by zero: with no games played the average shows 0. Otherwise it
		// is a float ratio, so a score of 7 over 2 games shows 3.5.
		if(_big2Client._played ==0){
			averageTextMesh.text = "0";
		}
		else{
			averageTextMesh.text = ((float)_big2Client._score/(float)_big2Client._played).ToString();
		}
	}

}
