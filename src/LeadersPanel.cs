/*
 * Right-side panel that fetches total and average leaderboards from the server's Leaders.php and
 * fills ten name and score text rows for each. Fetches happen at most once per 300 seconds and
 * never overlap, and loading indicators replace the lists until the request ends. SetShow drives
 * an Animator "Show" flag and disables the object 0.25 seconds after a hide.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class LeadersPanel : RightPanel
{
	/// <summary>
	/// This starts far in the past so the first enable always fetches.
	/// </summary>
	private float _lastRefreshed = -1000;
	private bool _refreshing = false;
	
	public GameObject _totalLoading;
	public GameObject _avgLoading;
	public GameObject _totalList;
	public GameObject _avgList;
	
	public TextMesh[] _totalLeaderNames;
	public TextMesh[] _totalLeaderScores;
	public TextMesh[] _avgLeaderNames;
	public TextMesh[] _avgLeaderScores;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	void OnEnable()
	{
		RefreshLeaders ();
	}
	
	public void RefreshLeaders()
	{
		if (_refreshing) {
			return;
		}
		// For example, after a refresh at t=100, an enable at t=250 is ignored, while one at t=400
		// fetches again.
		if (Time.time - _lastRefreshed < 300.0) {
			return;
		}
		_refreshing = true;
		_totalLoading.SetActive (true);
		_avgLoading.SetActive (true);
		_totalList.SetActive (false);
		_avgList.SetActive (false);
		StartCoroutine(GetLeadersFromServer());
	}
	
	IEnumerator GetLeadersFromServer()
	{
		string leadersURL="https://"+Big2PhotonClient.Instance().ServerIP+"/Leaders.php";
		WWW w=new WWW(leadersURL);

		yield return w;

		// The timestamp is updated even when the request fails, so an error also waits out the 300
		// seconds.
		_lastRefreshed = Time.time;
		_refreshing = false;
		_totalLoading.SetActive (false);
		_avgLoading.SetActive (false);
		_totalList.SetActive (true);
		_avgList.SetActive (true);


		if (!string.IsNullOrEmpty (w.error)) {
			print (w.error);
		} else {
			string json=w.text;
			var data = (IDictionary) Json.Deserialize (json);

			List<object> totalLeaders = (List<object>)data ["total"];
			// Exactly the first ten entries are read, so each list and each TextMesh array needs
			// at least ten items, and scores must arrive as JSON strings.
			for(int i = 0 ; i < 10; i++) {
				IDictionary totalLeader = (IDictionary)(totalLeaders[i]);
				_totalLeaderNames[i].text = (string)(totalLeader["alias"]);
				_totalLeaderScores[i].text = (string)(totalLeader["score"]);
			}

			List<object> avgLeaders = (List<object>)data ["average"];
			for(int i = 0 ; i < 10; i++) {
				IDictionary avgLeader = (IDictionary)(avgLeaders[i]);

				_avgLeaderNames[i].text = (string)(avgLeader["alias"]);
				_avgLeaderScores[i].text = (string)(avgLeader["average"]);
			}
		}
	}

	public override void SetShow(bool show) {
		if(show) {
			gameObject.SetActive(true);
			RefreshLeaders();
		}
		// Hiding only animates an active object, because a coroutine cannot start on an inactive
		// one.
		if(gameObject.activeSelf) {
			if(myAnim==null)
				myAnim= GetComponent<Animator>();
			myAnim.SetBool("Show", show);
			if(show==false && gameObject.activeSelf) {
				StartCoroutine("DelayDisable");
			}
		}
	}

	IEnumerator DelayDisable() {
		yield return new WaitForSeconds(0.25f);
		gameObject.SetActive(false);
	}
}
