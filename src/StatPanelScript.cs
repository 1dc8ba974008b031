/*
 * Fills a stats panel with career figures from the Photon client and local figures from
 * PreferenceHelper, and animates the panel in and out.
 */
using UnityEngine;
using System.Collections;

public class StatPanelScript : RightPanel
{
	public Big2PhotonClient _big2Client;

	public TextMesh CareerScore;
	public TextMesh CareerAverage;
	public TextMesh CareerWinPercentage;
	public TextMesh CareerStreak;

	public TextMesh LocalScoreText;
	public TextMesh LocalAverageText;
	public TextMesh LocalWinPercentageText;
	public TextMesh LocalStreakText;

	void OnEnable ()
	{
		RefreshScore ();
	}

	/// <summary>
	/// Averages are the score divided by games played, while the career win rate divides by
	/// _playedSince30; 3 wins over 12 such games shows 25%. A zero divisor prints 0 or 0% instead.
	/// </summary>
	public void RefreshScore ()
	{
		CareerScore.text = _big2Client._score.ToString ();
		if (_big2Client._played == 0) {
			CareerAverage.text = "0";
		} else {
			CareerAverage.text = (((float)_big2Client._score) / ((float)_big2Client._played)).ToString ();
		}
		if (_big2Client._playedSince30 == 0) {
			CareerWinPercentage.text = "0%";
		} else {
			CareerWinPercentage.text = (_big2Client._gamesWon * 100.0f / _big2Client._playedSince30).ToString () + "%";
		}
		CareerStreak.text = _big2Client._longestStreak.ToString ();

		int localScore = PreferenceHelper.GetLocalScore ();
		int localPlayed = PreferenceHelper.GetLocalPlayed ();
		int localWin = PreferenceHelper.GetLocalWin ();
		int localStreak = PreferenceHelper.GetLocalStreak ();

		LocalScoreText.text = localScore.ToString ();

		if (localPlayed == 0) {
			LocalAverageText.text = "0";
			LocalWinPercentageText.text = "0%";
		} else {
			LocalAverageText.text = (((float)localScore) / ((float)localPlayed)).ToString ();
			LocalWinPercentageText.text = (localWin * 100.0f / localPlayed).ToString () + "%";
		}

		LocalStreakText.text = localStreak.ToString ();
	}

	/// <summary>
	/// Showing activates the object first, so OnEnable and this call both refresh. Hiding clears
	/// the Animator's Show flag and deactivates the object 0.25 s later; a panel that is already
	/// inactive is left alone.
	/// </summary>
	public override void SetShow (bool show)
	{
		if (show) {
			this.gameObject.SetActive (true);
			RefreshScore ();
		}

		if (this.gameObject.activeSelf) {
			if (myAnim == null) {
				myAnim = this.GetComponent<Animator> ();
			}
			myAnim.SetBool ("Show", show);
			if (!show && this.gameObject.activeSelf) {
				StartCoroutine ("DelayDisable");
			}
		}
	}

	IEnumerator DelayDisable ()
	{
		yield return new WaitForSeconds (0.25f);
		this.gameObject.SetActive (false);
	}
}
