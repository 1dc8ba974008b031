/*
 * A scene component that registers itself as the shared instance in Start and finds the alert
 * panel and top bar by object name. Instance() returns null until Start has run.
 * SendVerifyInAppBillingReceipt starts a coroutine that logs an error and ends at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class IapProcessing : MonoBehaviour {


	private static IapProcessing instance = null;
	private AlertPanel AlertPanel;

	private TopBarScript TopBar;

	// Use this for initialization
	void Start () {
		instance = this;
		AlertPanel = GameObject.Find ("0Alert").GetComponent<AlertPanel> ();
		TopBar = GameObject.Find("1TopBar").GetComponent<TopBarScript>();
	}
	

	public static IapProcessing Instance()
	{
		return instance;
	}


	public void SendVerifyInAppBillingReceipt(string purchaseData,string signature)
	{
		
		StartCoroutine(VerifyInAppPurchase(purchaseData, signature));
		
	}

	IEnumerator VerifyInAppPurchase(string purchaseData, string signature)
	{
		Debug.LogError("WE ARE NOT SUPPORTING VerifyInAppPurchase YET!!! Server needs to return new value");

		yield break;
		

	}
}
