/*
 * Shows a long list through a small pool of row objects placed under the scroll view's target,
 * with row i at local y -i*rowHeight. Each frame, Update compares how far the target has moved
 * past firstRollOnTopAtY with currentTop, the index of the first visible row. It then recycles
 * rows from one end of currentRows into disposedRows and fills the other end through CreateRow.
 * RefreshTable rebuilds the first rows and the scroll limits from the data source.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TableView : MonoBehaviour
{
	/// <summary>
	/// Holds inactive rows waiting for reuse; currentRows keeps the visible rows in top-to-bottom
	/// order.
	/// </summary>
	List<GameObject> disposedRows = new List<GameObject> ();
	List<GameObject> currentRows = new List<GameObject> ();
	public TableViewDataSource _dataSource;
	public int numberOfVisibleRows = 5;
	public AlrilioScrollView _scrollView;
	int currentTop = 0;
	public float firstRollOnTopAtY;

	void Start ()
	{
		// Zero counts as unset and falls back to the scroll view's bottom limit.
		if (firstRollOnTopAtY == 0) {
			Debug.LogError ("Please set first roll on top at y " + this.gameObject.name);
			firstRollOnTopAtY = _scrollView.bottomLimit;
		}
	}

	void Update ()
	{
		// y divided by rowHeight is the number of rows scrolled past the first one.
		float y = _scrollView.target.transform.localPosition.y - firstRollOnTopAtY;
		// Recycling starts only once more than one row beyond currentTop has passed. For example,
		// with rowHeight 0.45, currentTop 0 and y 1.0, the ratio is 2.2. Two top rows are hidden,
		// and with five visible rows, rows 5 and 6 are created.
		if ((y / _dataSource.rowHeight) > (currentTop + 1)) {
			// sliding down move it to top
			int heightMoved = (int)(y / _dataSource.rowHeight);
			int hideRows = heightMoved - currentTop;
			for (int i = 0; i < hideRows; i++) {
				if (currentRows.Count > 0) {
					GameObject go = currentRows [0];
					currentRows.RemoveAt (0);
					go.SetActive (false);
					disposedRows.Add (go);
					currentTop++;
					int createRow = currentTop + numberOfVisibleRows - 1;
					if (createRow < _dataSource.NumberOfRows()) {
						CreateRow (createRow, false);
					}
				}
			}
		} else if (y < 0) {
			// Coming back past row 0 in one jump: each pass drops the bottom row and recreates the
			// row above the top until currentTop reaches 0.
			if (currentTop != 0) {
				int heightMoved = 0;
				int hideRows = currentTop - heightMoved;
				for (int i = 0; i < hideRows; i++) {
					int createRow = (currentTop + numberOfVisibleRows) - 1;
					if (createRow >= _dataSource.NumberOfRows()) {
						createRow = _dataSource.NumberOfRows() - 1;
					}
					GameObject go = currentRows [currentRows.Count - 1];
					currentRows.RemoveAt (currentRows.Count - 1);
					go.SetActive (false);
					disposedRows.Add (go);
					currentTop--;
					CreateRow (currentTop, true);
				}
				currentTop = heightMoved;
			} else {
				// We need to hide a row / show on top of sliding up
				int currentRowCount = currentRows.Count;
				// At the top, y is negative, so fewer rows show. With y -0.9 and height 0.45 the
				// result is -2, leaving three of five rows. Later frames add rows back in index
				// order, up to the row count.
				int heightMoved = Mathf.RoundToInt (y / _dataSource.rowHeight);
				int shouldShowRows = numberOfVisibleRows + heightMoved;
				if (shouldShowRows > currentRowCount) {
					// add some row
					int addRows = shouldShowRows - currentRowCount;
					for (int i = 0; i < addRows; i++) {
						int nextTopRow = (currentRowCount + i);
						if (nextTopRow >= _dataSource.NumberOfRows()) {
							break;						
						} 
						 CreateRow (nextTopRow, false); 
					} 
				} else if (shouldShowRows < currentRowCount) { 
					AlrilioLog.LogDebug ("Remove some row !! should show = " + shouldShowRows + " current showing = " + currentRowCount +
					"should hide " + heightMoved + " movedy " + y + " height = " +
					_dataSource.rowHeight);
					int removeRows = currentRowCount - shouldShowRows;
					for (int i = 0; i < removeRows; i++) {
						GameObject go = currentRows [currentRows.Count - 1];
						currentRows.RemoveAt (currentRows.Count - 1);
						go.SetActive (false);
						disposedRows.Add (go);
					}
				}
			}
		} else if ((y / _dataSource.rowHeight) < currentTop) {
			// sliding up
			Debug.Log ("Top Row needs to move back in" + y + " " + (y / _dataSource.rowHeight) + "  " +currentTop);
			// The cast truncates toward zero. Each missing row is recreated above the top, and the
			// bottom row is dropped while more than numberOfVisibleRows are shown.
			int newTop = (int)(y / _dataSource.rowHeight);
				int addRows = currentTop - newTop;
			for (int i = 0; i < addRows; i++) {
				CreateRow (currentTop - i - 1, true);
				if (currentRows.Count > numberOfVisibleRows) {
					GameObject go = currentRows [(currentRows.Count - 1)];
					currentRows.RemoveAt (currentRows.Count - 1);
					go.SetActive (false);
					Debug.Log ("Disposing bottomrow " + go.name);
					disposedRows.Add (go);
				}
			}
			currentTop = newTop;
		}
	}

	public void RefreshTable ()
	{    
		foreach (GameObject go in currentRows) {
			go.SetActive (false);
			disposedRows.Add (go);
		} 
		currentRows.Clear ();       

		for (int i = 0; ((i < _dataSource.NumberOfRows ()) && (i < numberOfVisibleRows)); i++) {
			CreateRow (i, false);
		}
		float topOfTable;
		// With fewer rows than the visible slots minus one, the limit stays at the first row.
		// Otherwise, 10 rows, 5 visible, height 0.45 and offset 0 give 2.7 before TopInset is
		// added.
		if ((_dataSource.NumberOfRows ()-numberOfVisibleRows+1)<0) {
			topOfTable = firstRollOnTopAtY;
		} else {
		topOfTable = (((_dataSource.NumberOfRows ()) - numberOfVisibleRows + 1) * _dataSource.rowHeight) +
					firstRollOnTopAtY;		
		}
		if (topOfTable < 0) {
			_scrollView.topLimit = firstRollOnTopAtY;
		} else {
			_scrollView.topLimit =  topOfTable+ _dataSource.TopInset ;
		}
		currentTop = 0;
		_scrollView.ScrollToTop();		
	}

	public void ScrollToTop(){
		currentTop = 0;
		_scrollView.ScrollToTop();		
	}

	public void ScrollToBottom(){
		_scrollView.ScrollToBottom();		
	}

	GameObject CreateRow (int rowIndex, bool top)
	{
		GameObject row;
		// Pooled rows are reused first and keep their parent; new rows are built from the prefab
		// under the scroll target.
		if (disposedRows.Count > 0) {
			row = disposedRows [0];
			row.SetActive (true);
			disposedRows.RemoveAt (0);
		} else {
			row = (GameObject)Instantiate (_dataSource._rowPrefab, Vector3.zero, Quaternion.identity);
			row.transform.parent = _scrollView.target.transform;
		}
		row.transform.localPosition = new Vector3 (0, -rowIndex * _dataSource.rowHeight, 0);       
		row.name = rowIndex + "TableRow";
		if (top) {
			currentRows.Insert (0, row);
		} else {
			currentRows.Add (row);
		}
		_dataSource.UpdateRow (row, rowIndex);
		return row;
	}
}
