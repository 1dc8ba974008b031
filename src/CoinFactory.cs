using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CoinFactory : MonoBehaviour
{
    private static CoinFactory instance = null;

    public GameObject 	coinPrefab;
    public float 		_CoinGenSpeed = 0.1f;
	
	public TopBarScript _topBar;
	
	public int coinToCreate;
	private bool _creatingCoins;
	
    public float _XOffsetRight, _XOffsetLeft;
    public float _YOffsetUp, _YOffsetDown;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
    }
	
	
	/// <summary>
	/// Returns the most recently awakened factory, or null before any Awake.
	/// </summary>
	public static CoinFactory Instance()
	{
		return instance;
	}
	
	IEnumerator CreateCoins()
	{	
		while (coinToCreate > 0) 
		{
			GenerateCoin(1);
			coinToCreate--;
			yield return new WaitForSeconds(_CoinGenSpeed);
		}
		_creatingCoins = false;
	}
	
	public void FinishGeneratingCoin()
	{		
		if (coinToCreate > 0)
		{	
			// Flushes the remaining count as one coin; the running loop then sees zero and ends.
			GenerateCoin(coinToCreate);
			coinToCreate = 0;
		}		
	}
	

	private void GenerateCoin(int value)
	{
		CoinScript coin = (Instantiate(coinPrefab) as GameObject).GetComponent<CoinScript>();
		coin.transform.parent = transform;
		coin.transform.localScale = new Vector3(2,2,2);
		coin._points = value;
		coin.transform.position = new Vector3(Random.Range(_XOffsetLeft, _XOffsetRight), Random.Range(_YOffsetUp, _YOffsetDown), 0);
	}
	
	public void CreateCoin(int howmany)
	{	
		coinToCreate += howmany;
		// Starts the coroutine only when no loop is running, so one loop runs at a time: 0+5
		// starts it, 5+3 only extends it, and so does a call during the loop's last wait.
		if (!_creatingCoins)
		{	
			_creatingCoins = true;
			StartCoroutine(CreateCoins());
		}
	}
	
	public void CoinArrived(int points)
	{
		_topBar.AddPoints(points);
	}
}
