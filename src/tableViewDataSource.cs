using UnityEngine;

/// <summary>
/// Supplies row count, prefab, height and content. UpdateRow may receive a recycled row and must
/// overwrite all of it.
/// </summary>
public abstract class TableViewDataSource : MonoBehaviour {
    public float TopInset;
    public float BottomInset;
    public float rowHeight = 0.45f;
    public GameObject _rowPrefab;

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
    }

    public abstract int NumberOfRows ();
    public abstract void UpdateRow (GameObject rowObject, int rowIndex);

}
