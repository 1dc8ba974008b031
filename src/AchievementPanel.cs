/*
 * Builds a scrolling list of achievement rows from startIndex on, and keeps only a window of rows
 * active as the scroll view moves. Awake creates every row, sizes the scroll collider and limits,
 * and registers the panel as the scroll listener. OnEnable then recolours the rows by earned
 * state. ScrollViewMoved shifts the window by at most one row per call, and while currentTop is 0
 * it shows row 6 only once the list is above y 0.3.
 */
using UnityEngine;

public class AchievementPanel : AlrilioScrollViewListener {

	public AlrilioScrollView _scrollPanel;
	public GameObject _rowPrefab;
	public float _TopPadding;
	public float _BottomPadding;

	AchievementRow[] _achievementRows;
	private int currentTop = 0; //top row that is being shown, first index is always 0, updated when scrollview listener is used.
	private int _rowsVisible = 7;
	/// <summary>
	/// Achievements below this index get no row, so row k shows achievement startIndex + k.
	/// </summary>
	private int startIndex = 16;

	void Awake () {
		_scrollPanel._listener = this;
		Achievement[] achievements = AchievementManager.Instance().getAchievements();
		// The manager must hold at least startIndex + 7 achievements, because both this array size
		// and the direct use of row 6 below depend on it.
		_achievementRows = new AchievementRow[achievements.Length - startIndex];
		float yOffset = 3f;
		for(int i = startIndex; i < achievements.Length; i++){
			GameObject go = (GameObject)GameObject.Instantiate(_rowPrefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = _scrollPanel.transform;
			go.transform.localPosition = new Vector3(0, yOffset, 0);
			go.name = "" + i + go.name;

			AchievementRow ar = go.GetComponent<AchievementRow>();
			ar.AchievementBG(i);
			ar.SetAchievement(achievements[i]);
			ar.EarnedAchievement(true);
			_achievementRows[i - startIndex] = ar;
			yOffset -= 1.5f;
			// Rows from the eighth on start hidden, and ScrollViewMoved turns them on as the list
			// moves up.
			if(i - startIndex >= _rowsVisible){
				ar.gameObject.SetActive(false);
			}
		}
		// Each row is 1.5 units tall, so 20 rows give a collider 30 + 3 units long.
		float length =  _achievementRows.Length * 1.5f;
		BoxCollider2D collider = (BoxCollider2D) _scrollPanel.GetComponent<Collider2D>();
		collider.size = new Vector2(20, length + 3);
		collider.offset = new Vector2(5.5f, -(length/2) + 3);
		AlrilioScrollView ss = _scrollPanel.GetComponent<AlrilioScrollView>();
		ss.bottomLimit = _TopPadding;
		// With 20 rows, yOffset ends at 3 - 30 = -27, so topLimit is 27 - 4.5 = 22.5.
		ss.topLimit = -yOffset - 4.5f;

		_achievementRows[6].gameObject.SetActive(false);

	}

	void Update () {

	}

	void OnEnable(){
		RefreshAchievements();
	}

	void RefreshAchievements(){
		Achievement[] achievements = AchievementManager.Instance().getAchievements();
		for(int i = startIndex; i < achievements.Length; i++){
			_achievementRows[i - startIndex].EarnedAchievement(AchievementManager.Instance().hasEarned(i));
		}
	}

	public void TurnOnAchievement(int index, bool on){
		if(index < startIndex){
			return;
		}
		_achievementRows[index - startIndex].EarnedAchievement(on);
	}

	public override void ScrollViewMoved (Transform t){
		// At currentTop 0, passing y 2.8 hides row 0, shows row 7 and sets currentTop to 1. The
		// next step comes at 4.3, and moving back below 2.8 undoes the first one.
		if(t.localPosition.y > 2.8 + (currentTop * 1.5)){
			_achievementRows[currentTop].gameObject.SetActive(false);
			if(currentTop + _rowsVisible < _achievementRows.Length){
				_achievementRows[currentTop + _rowsVisible].gameObject.SetActive(true);
			}
			currentTop++;
		} else if(t.localPosition.y < 2.8 + ((currentTop - 1) * 1.5)) {
			if(currentTop - 1 + _rowsVisible < _achievementRows.Length){
				_achievementRows[currentTop - 1 + _rowsVisible].gameObject.SetActive(false);
			}
			if(currentTop > 0){
				_achievementRows[currentTop - 1].gameObject.SetActive(true);
				currentTop--;
			}
		}
		if(currentTop == 0){
			if(t.localPosition.y < .3){
				_achievementRows[6].gameObject.SetActive(false);
			} else {
				_achievementRows[6].gameObject.SetActive(true);
			}
		}
	}
}
