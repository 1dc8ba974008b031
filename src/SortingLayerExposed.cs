using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Start and Update run in the editor too. Both are empty here.
/// </summary>
[ExecuteInEditMode]
public class SortingLayerExposed : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
