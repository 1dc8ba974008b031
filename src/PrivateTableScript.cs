/*
 * Places an IMGUI text field over a table sprite so the user can type a table name, then creates
 * or joins that table through the client. Start and Update turn the sprite's world bounds into a
 * screen rectangle. OnGUI draws the field there and toggles a watermark according to focus and
 * content. TableInfo is the small record the lobby list uses.
 */
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class PrivateTableScript : MonoBehaviour
{
		public Big2PhotonClient _photonClient;
		private AlertPanel _alertPanel;
		private TopBarScript _topBarScript;
		public GameObject _tableField;
		public GameObject _tableWaterMark;

		public GUIStyle textFieldStyle;
	
		private string _table_name = string.Empty;
		private string _default = string.Empty;

		private float _tablePadding = 0.1f;

		private Vector3 tablePos;
		private Vector2 tableSize;

		// Use this for initialization
		void Start ()
		{

				_alertPanel = GameObject.Find ("0Alert").GetComponent<AlertPanel> ();
		
				GameObject topbar = GameObject.Find ("1TopBar");
				if (topbar) {
						_topBarScript = topbar.GetComponent<TopBarScript> ();
				}
		
				_tableWaterMark.SetActive (true);
		
				SpriteRenderer render = (SpriteRenderer)_tableField.GetComponent<Renderer> ();
				Bounds tableBounds = render.bounds;
		
				// Takes the sprite's top-left (min x, max y) and bottom-right corners. Screen y
				// grows upward, so the height is tablePos.y minus v3.y.
				tablePos = Camera.main.WorldToScreenPoint (new Vector3 (tableBounds.min.x, tableBounds.max.y));
				Vector3 v3 = Camera.main.WorldToScreenPoint (new Vector3 (tableBounds.max.x, tableBounds.min.y));
				tableSize = new Vector2 (v3.x - tablePos.x, tablePos.y - v3.y);
		}
	
		// Update is called once per frame
		void Update ()
		{
				SpriteRenderer render = (SpriteRenderer)_tableField.GetComponent<Renderer> ();
				Bounds tableBounds = render.bounds;
		
				// Recomputed every frame so the field follows the sprite if the camera or sprite
				// moves. The left edge is inset by _tablePadding world units.
				tablePos = Camera.main.WorldToScreenPoint (new Vector3 (tableBounds.min.x + _tablePadding, tableBounds.max.y));
				Vector3 v3 = Camera.main.WorldToScreenPoint (new Vector3 (tableBounds.max.x, tableBounds.min.y));
				tableSize = new Vector2 (v3.x - tablePos.x, tablePos.y - v3.y);
		}

		void OnGUI ()
		{
				// && binds tighter than ||. The field is drawn when an alert panel exists with no
				// alert and no top bar menu showing, or when there is no alert panel at all.
				if (_alertPanel && !_alertPanel.isAlertShowing () && !(_topBarScript && _topBarScript.IsMenuShowing ()) || _alertPanel == null) {
						GUI.skin.settings.cursorColor = Color.black;
						GUI.SetNextControlName ("table_name");
						// GUI coordinates start at the top-left, so the screen y is flipped with
						// pixelHeight. Input is capped at 40 characters.
						_table_name = GUI.TextField (new Rect (tablePos.x, Camera.main.pixelHeight - tablePos.y, tableSize.x, tableSize.y), _table_name, 40, textFieldStyle);
				}

				// On repaint, focusing the field hides the watermark. Leaving it shows the
				// watermark again.
				if (Event.current.type == EventType.Repaint) {
						if (GUI.GetNameOfFocusedControl () == "table_name") {
								if (_table_name == _default) {
										_table_name = string.Empty;
								}
								_tableWaterMark.SetActive (false);
						} else {
								if (_table_name == string.Empty) {
										_table_name = _default;
								}
								_tableWaterMark.SetActive (true);
						}
				}
				// Runs after the block above, so any typed name left in an unfocused field hides
				// the watermark again.
				if (Event.current.type == EventType.Repaint && GUI.GetNameOfFocusedControl () != "table_name" && _table_name != string.Empty) {
						_tableWaterMark.SetActive (false);
				}
		}

		public void CreatePrivateTable ()
		{
				// An empty name is ignored, and no request is sent.
				if (_table_name.Length > 0) {
						Big2PhotonClient.Instance ().CreatePrivateTable (_table_name);
				}
		}

		public void JoinPrivateTable ()
		{
				if (_table_name.Length > 0) {
						Big2PhotonClient.Instance ().JoinTable (_table_name);
				}
		}
}

/// <summary>
/// Room name and player count for one lobby entry. LobbySceneScript creates these, and
/// OpenTablesTable reads them to fill its rows.
/// </summary>
public class TableInfo
{
		public string tablename;
		public int players;

		public TableInfo (string tablename, int players)
		{
				this.tablename = tablename;
				this.players = players;
		}

}
