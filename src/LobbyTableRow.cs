/*
 * Shows one lobby table's name and seat count. Presses and drags go to the shared scroll view. The
 * row joins its table only when the pointer moved less than 5 pixels vertically between press and
 * release.
 */
using UnityEngine;

public class LobbyTableRow : MonoBehaviour
{
		public AlrilioScrollView _scrollView;
		public SpriteRenderer background;

		public TextMesh tablenameMesh;
		public TextMesh seatMesh;

		private string _tableName;
		private float downy;
		private float upy;

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		void OnMouseDown ()
		{
				downy = Input.mousePosition.y;
				_scrollView.RowMouseDown ();
		}

		void OnMouseDrag ()
		{
				_scrollView.RowMouseDrag ();
		}

		public void SetTable (string tablename, int players)
		{
				_tableName = tablename;
				// Only the text before the first '-' is displayed, so "abc-123" shows "abc". The
				// full name is kept for JoinTable.
				tablenameMesh.text = tablename.Substring (0, tablename.IndexOf ('-'));
		
				seatMesh.text = "" + players + " / 4";
		
		}

		void OnMouseUpAsButton ()
		{

				upy = Input.mousePosition.y;

				// A release at y 203 after a press at y 200 joins the table. One at y 220 is
				// treated as a scroll and ignored.
				if (System.Math.Abs (upy - downy) < 5) {

						Debug.Log ("Clicked on tablename " + _tableName);
						Big2PhotonClient.Instance ().JoinTable (_tableName);
				} else {
						Debug.Log ("ignore because moved = " + System.Math.Abs (upy - downy));
				}
		}

		public void SetBackgroundColor (Color color)
		{
				background.color = color;
		}
}
