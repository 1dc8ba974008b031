/*
 * Shows one icon per pregame item category, with each id range mapped to a single renderer: 0-2
 * timer, 3-5 point multiplier, 6-8 score multiplier, 9-11 score insurance. Ids outside 0-11 match
 * no case and change nothing.
 */
using UnityEngine;

public class UserPregameItems : MonoBehaviour
{
	public SpriteRenderer _timerRenderer;
	public SpriteRenderer _pointMultiplierRenderer;
	public SpriteRenderer _scoreMultiplierRenderer;
	public SpriteRenderer _scoreInsuranceRenderer;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void SelectPregameObject(PregameItemObject itemObject)
	{
		switch (itemObject.id) {
		case 0:
		case 1:
		case 2:
			// Each category has one slot, so selecting id 4 and then id 5 leaves only id 5's
			// sprite showing.
			_timerRenderer.sprite = itemObject.sprite;
			_timerRenderer.gameObject.SetActive(true);
			break;
		case 3:
		case 4:
		case 5:
			_pointMultiplierRenderer.sprite = itemObject.sprite;
			_pointMultiplierRenderer.gameObject.SetActive(true);
			break;
		case 6:
		case 7:
		case 8:
			_scoreMultiplierRenderer.sprite = itemObject.sprite;
			_scoreMultiplierRenderer.gameObject.SetActive(true);
			break;
		case 9:
		case 10:
		case 11:
			_scoreInsuranceRenderer.sprite = itemObject.sprite;
			_scoreInsuranceRenderer.gameObject.SetActive(true);
			break;
		}
	}

	public void DeselectPregameObject(PregameItemObject itemObject)
	{
		// Deselecting hides the whole category whichever id is showing, so deselecting id 1 also
		// hides an icon set by id 2.
		switch (itemObject.id) {
		case 0:
		case 1:
		case 2:
			_timerRenderer.gameObject.SetActive(false);
			break;
		case 3:
		case 4:
		case 5:
			_pointMultiplierRenderer.gameObject.SetActive(false);
			break;
		case 6:
		case 7:
		case 8:
			_scoreMultiplierRenderer.gameObject.SetActive(false);
			break;
		case 9:
		case 10:
		case 11:
			_scoreInsuranceRenderer.gameObject.SetActive(false);
			break;
		}
	}

	public void DeselectAllItems()
	{
		// All four category icons are hidden no matter which items were selected.
		_timerRenderer.gameObject.SetActive(false);
		_pointMultiplierRenderer.gameObject.SetActive(false);
		_scoreMultiplierRenderer.gameObject.SetActive(false);
		_scoreInsuranceRenderer.gameObject.SetActive(false);
	}
}
