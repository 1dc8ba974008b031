/*
 * Shows a notification with a title and message on two TextMeshes, and fades the sprite and both
 * texts together by giving all three one white color whose alpha is the given value.
 */
using UnityEngine;

public class NotificationItemScript : MonoBehaviour {
	private SpriteRenderer _renderer;
	
	public TextMesh _title;
	public TextMesh _message;
	
	// Use this for initialization
	void Start () {
		_renderer = (SpriteRenderer)this.gameObject.GetComponent("Renderer");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetTitleMessage(string title, string message)
	{
		this.gameObject.SetActive(true);
		
		_title.text = title;
		_message.text = message;
	}
	
	public void SetTransparency(float percentage)
	{
		Color color = new Color(1f,1f,1f,percentage);
		
		_renderer.color = color;
		_title.color = color;
		_message.color = color;
	}
}
