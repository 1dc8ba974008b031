using UnityEngine;

/// <summary>
/// Creates a private table on press, acting on mouse-down rather than release.
/// </summary>
public class CreatePrivateTable : MonoBehaviour {

    public PrivateTableScript _privateTable;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        _privateTable.CreatePrivateTable();
    }
}
