using System.Collections;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Pop-up of one earned achievement: shown for _showTime seconds, then AlertPanel shows the next one.
/// </summary>
public class AchievementItemScript : MonoBehaviour {
	public TextMesh _nameMesh;
	public TextMesh _descriptionMesh;
	public TextMesh _pointMesh;
	public float _showTime = 3f;
	public AlertPanel _alertPanel;

	IEnumerator Start () {
		yield return new WaitForSeconds (_showTime);
		_alertPanel.CloseAchievement ();
		Destroy (gameObject);
	}

	public void SetAchievement (Achievement achievement, int multiplier) {
		_nameMesh.text = LanguageManager.Instance.GetTextValue (achievement.nameKey);
		_descriptionMesh.text = LanguageManager.Instance.GetTextValue (achievement.descriptionKey);
		_pointMesh.text = "" + achievement.points * multiplier;
	}
}
