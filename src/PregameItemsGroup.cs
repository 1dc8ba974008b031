/*
 * Keeps the options in a group mutually exclusive, like radio buttons, and copies each selection
 * or deselection into the user's player info through _scoreCard.
 */
using UnityEngine;

public class PregameItemsGroup : MonoBehaviour
{
	public PregameItemOption[] options;
	private PregameItemOption _selectedOption;

	public ScoreCardScript _scoreCard;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void Refresh ()
	{
		// All options refresh first, then each one that reports itself selected is reselected. If
		// several do, the last one wins, because SelectItem clears the rest.
		foreach (PregameItemOption option in options) {
			option.Refresh();	
		}
		
		foreach (PregameItemOption option in options)
		{
			if (option.isSelected())
			{
				SelectItem(option);
			}
		}
	}
	
	public void DeselectAllInGroup()
	{
		foreach (PregameItemOption option in options)
		{
			option.SetSelected(false);
			// Player info is told to deselect every option, not just the one that was selected.
			_scoreCard.getUserPlayerInfo().DeselectPregameItem(option);
		}
		_selectedOption = null;
	}

	public void SelectItem(PregameItemOption option)
	{
		foreach (PregameItemOption groupOption in options)
		{
			if (groupOption == option)
				groupOption.SetSelected(true);
			else
				groupOption.SetSelected(false);
		}
		
		_selectedOption = option;
		_scoreCard.getUserPlayerInfo().SelectPregameItem(option._itemID);
		
	}
	
	public void DeselectItem(PregameItemOption option)
	{
		option.SetSelected(false);
		
		if (_selectedOption == option)
			_selectedOption = null;
		
		_scoreCard.getUserPlayerInfo().DeselectPregameItem(option);
	}
	
	public PregameItemOption GetSelectedItem()
	{
		return _selectedOption;	
	}
	
	
	public void ConsumeSelectedItem()
	{
		// Consume runs only on the selected option; _selectedOption is not cleared afterward.
		if (_selectedOption!=null)
		{
			Debug.Log("consuming "+_selectedOption._itemID);
			_selectedOption.Consume();	
		}	
	}	
}
