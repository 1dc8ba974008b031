/*
 * Shows a titled message plate that is sized to the message text, and drives it through its
 * Animator's On flag.
 */
using UnityEngine;

public class InGameAlert : MonoBehaviour {

    public TextMesh _titleText;
    public TextMesh _messageText;
    public GameObject _titlePlate;
    public GameObject _messagePlate;
    private Animator _AlertAnim;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetTitleAndMessage(string title, string message)
    {
        _titleText.text = title;
        _messageText.text = message;

        TextSize textsize = new TextSize(_messageText);
        float width = textsize.GetTextWidth(message);

        // The plate's x scale is the measured text width divided by 3, so a width of 6 gives a
        // scale of 2.
        _messagePlate.transform.localScale = new Vector3(width/3.0f, 1, 1);
    }

    public void HideInGameAlert()
    {
        gameObject.SetActive(false);

    }

    public void ShowInGameAlert()
    {
        gameObject.SetActive(true);
        _AlertAnim = GetComponent<Animator>();
        _AlertAnim.SetBool("On", true);

    }

    /// <summary>
    /// Call ShowInGameAlert first, because that is where _AlertAnim is fetched.
    /// </summary>
    public void ResetAlert()
    {
        _AlertAnim.SetBool("On", false);
    }
}
