using UnityEngine;

/// <summary>
/// Shows one achievement's localized name, description and points, and colors them by earned state.
/// </summary>
public class AchievementRow : MonoBehaviour {

	public TextMesh _nameMesh;
	public TextMesh _descriptionMesh;
	public TextMesh _pointMesh;
	public bool _earned;

	//Non-Earned Achievement Color (Grayish when non-earned)
	public Color _Name;
	//Non-Earned Achievement Color (Grayish when non-earned)
	public Color _Descript;
	//Non-Earned Achievement Color (Grayish when non-earned)
	public Color _points;

	//Earned Achievement Color
	public Color _NameEarned;
	//Earned Achievement Color
	public Color _DescriptEarned;
	//Earned Achievement Color
	public Color _pointsEarned;

	public GameObject _lineBG;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetAchievement(Achievement achievement){
		// Text comes from localization keys, so it follows the current language instead of being
		// set directly.
		_nameMesh.GetComponent<SmartLocalization.AlrilioLocalizeTextMesh>().UpdateLocalizedKey(achievement.nameKey);
		_descriptionMesh.GetComponent<SmartLocalization.AlrilioLocalizeTextMesh>().UpdateLocalizedKey(achievement.descriptionKey);
		_pointMesh.text = "" + achievement.points;
	}

	/// <summary>
	/// Only the colors change; _earned is left untouched here.
	/// </summary>
	public void EarnedAchievement(bool earned){
		if(earned){
			_nameMesh.color = _NameEarned;
			_descriptionMesh.color = _DescriptEarned;
			_pointMesh.color = _pointsEarned; 
		} else {
			_nameMesh.color = _Name;
			_descriptionMesh.color = _Descript;
			_pointMesh.color = _points; 
		}
	}

	/// <summary>
	/// Even indexes hide the background line and odd ones show it, giving alternating row stripes.
	/// </summary>
	public void AchievementBG(int RowIndex){
		if(RowIndex%2 == 0){
			_lineBG.SetActive(false);
		}else{
			_lineBG.SetActive(true);
		}
	}
}
