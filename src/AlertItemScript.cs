using SmartLocalization;
using UnityEngine;

/// <summary>
/// One alert of AlertPanel's stack. Each button is a copy of the message text, named by its key and carrying this
/// script too: a tap on it gives the callback the button's index and dismisses the alert.
/// </summary>
public class AlertItemScript : MonoBehaviour {
	public AlertPanel _panel;
	public TextMesh _title;
	public TextMesh _message;
	public float _buttonY = -1.5f;
	public float _buttonSpacing = 3f;

	AlertItemCallback _callback;
	AlertItemScript _owner;
	int _index;
	bool _answered;
	int _baseOrder;

	public void SetTitleMessageButton (string title, string message, AlertItemCallback callback, string[] args) {
		_callback = callback;
		for (int i = 0; i < args.Length; i++) {
			TextMesh label = Instantiate (_message);
			label.name = args [i];
			label.transform.SetParent (transform, false);
			label.transform.localPosition = new Vector3 ((i - (args.Length - 1) / 2f) * _buttonSpacing, _buttonY, 0f);
			label.text = Localize (args [i]);
			label.gameObject.AddComponent<BoxCollider2D> ();
			AlertItemScript button = label.gameObject.AddComponent<AlertItemScript> ();
			button._owner = this;
			button._index = i;
		}
		_title.text = Localize (title);
		_message.text = Localize (message);
	}

	/// <summary>
	/// Moves every renderer of the alert to order, keeping the prefab's order between them.
	/// </summary>
	public void SetBaseLayerOrder (int order) {
		foreach (Renderer r in GetComponentsInChildren<Renderer> ()) {
			r.sortingOrder += order - _baseOrder;
		}
		_baseOrder = order;
	}

	void OnMouseUpAsButton () {
		if (_owner) {
			_owner.Answer (_index);
		}
	}

	/// <summary>
	/// An alert is answered once, even if a button is pressed again while it goes away.
	/// </summary>
	void Answer (int index) {
		if (_answered) {
			return;
		}
		_answered = true;
		if (_callback) {
			_callback.AlertCallback (index);
		}
		_panel.dismissAlert ();
	}

	/// <summary>
	/// Titles and messages are localisation keys or raw text (server messages, errors): a key shows its text.
	/// </summary>
	static string Localize (string text) {
		return LanguageManager.Instance.GetTextValue (text) ?? text;
	}
}
