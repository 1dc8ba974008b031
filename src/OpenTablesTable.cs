/*
 * Draws the lobby's table list as a scrolling window of at most six pooled rows. RefreshTable
 * resets the list to the top, builds the first rows and sets the scroll limit. Each frame, Update
 * compares the vertical offset, in row heights, with currentTop, moves rows that leave the window
 * into disposedRows, and has CreateRow fill the newly exposed index. CreateRow reuses a pooled row
 * before instantiating the prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenTablesTable : MonoBehaviour
{
		public LobbySceneScript _lobbyScene;
		public AlrilioScrollView _scrollView;
		public GameObject _rowPrefab;

		/// <summary>
		/// CreateRow takes rows from here before instantiating a new prefab.
		/// </summary>
		List<GameObject> disposedRows = new List<GameObject> ();
		List<GameObject> currentRows = new List<GameObject> ();
		float rowHeight = 0.65f;
		int numberOfVisibleRows = 6;

		/// <summary>
		/// Index in _tableInfos of the first row held in currentRows.
		/// </summary>
		int currentTop;

		public GameObject _emptyLabel;

		// Use this for initialization
		void Start ()
		{
				currentTop = 0;
				RefreshTable ();
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Scrolls down by more than one row. With rowHeight 0.65 and y 1.4, the ratio is
				// 2.15, so from currentTop 0, newTop is 2 and gap is 2. The two top rows go to the
				// pool, and rows 6 and 7 are created if those tables exist.
				if (transform.localPosition.y / rowHeight > currentTop + 1) {
						int newTop = (int)(transform.localPosition.y / rowHeight);

						int gap = newTop - currentTop; 
						for (int count = 0; count < gap; count++) {
								//Remove rows
								if (currentRows.Count > 0) {
										GameObject toDisposed = currentRows [0];
										currentRows.RemoveAt (0);
										disposedRows.Add (toDisposed);
										currentTop++;

										//Add row
										int bottomIndex = currentTop + numberOfVisibleRows - 1;
										if (bottomIndex < _lobbyScene._tableInfos.Count) {
												CreateRow (bottomIndex, false);
										}
								}
						}
		
				} else if (transform.localPosition.y / rowHeight < currentTop) {
						int newTop = (int)(transform.localPosition.y / rowHeight);
						
						int gap = currentTop - newTop; 
						for (int count = 0; count < gap; count++) {
								//Remove rows
								GameObject toDisposed = currentRows [currentRows.Count - 1];
								currentRows.RemoveAt (currentRows.Count - 1);
								disposedRows.Add (toDisposed);
								currentTop--;

								//insert to top
								CreateRow (currentTop, true);
						}
						currentTop = newTop;

				}
	
		}

		public void RefreshTable ()
		{
				//remove all existing rows
				foreach (GameObject obj in currentRows) {
						obj.SetActive (false);
						disposedRows.Add (obj);
				}
				currentRows.Clear ();

				// Resets the scroll offset so that currentTop 0 matches the transform's position.
				transform.localPosition = Vector3.zero;
				currentTop = 0;


				for (int index=0; index<_lobbyScene._tableInfos.Count && index < numberOfVisibleRows; index++) {
						CreateRow (index, false);
				}
		
				// With 10 tables, the limit is (10 - 6 + 0.5) * 0.65 = 2.925. Fewer than six
				// tables give a negative value, which is clamped to 0.
				float newtop = (_lobbyScene._tableInfos.Count - numberOfVisibleRows + 0.5f) * rowHeight;
				if (newtop < 0) {
						_scrollView.topLimit = 0;
				} else {
						_scrollView.topLimit = newtop;
				}

				if (_lobbyScene._tableInfos.Count == 0) {
						_emptyLabel.SetActive (true);
				} else {
						_emptyLabel.SetActive (false);
				}
		}

		LobbyTableRow CreateRow (int rowIndex, bool top)
		{

				GameObject row;
				if (disposedRows.Count > 0) {
						row = disposedRows [0];
						row.SetActive (true);
						disposedRows.RemoveAt (0);
				} else {
						row = Instantiate (_rowPrefab, Vector3.zero, Quaternion.identity) as GameObject;	
						row.transform.parent = transform;
				}
				
				// Rows are stacked downward by index, so when the parent scrolls up by one
				// rowHeight, the next row comes into view.
				row.transform.localPosition = new Vector3 (0, -rowIndex * rowHeight, 0);
				row.name = rowIndex + "TableRow";
				LobbyTableRow tableRow = row.GetComponent<LobbyTableRow> ();			
				tableRow.SetTable (_lobbyScene._tableInfos [rowIndex].tablename, _lobbyScene._tableInfos [rowIndex].players);
				// Even and odd rows differ only in alpha, 88 against 45, giving alternating
				// stripes.
				if (rowIndex % 2 == 0) {
						tableRow.SetBackgroundColor (new Color (233f / 255f, 220 / 255f, 198f / 255f, 88f / 255f));
				} else {
						tableRow.SetBackgroundColor (new Color (233f / 255f, 220f / 255f, 198f / 255f, 45f / 255f));
				}

				tableRow._scrollView = _scrollView;

				// Inserting at the front keeps currentRows in index order, which both Update
				// branches depend on when they pool the first or last row.
				if (top) {
						currentRows.Insert (0, row);
				} else {
						currentRows.Add (row);
				}
				return tableRow;
		}
}
