/*
 * Drives the purchase service from a test scene. Start registers two product IDs for the running
 * platform and waits for a refresh. OnGUI then offers Purchase, Consume and Refresh buttons, each
 * of which starts a coroutine. hidebutton hides the buttons while a request runs. lastReq holds
 * one successful purchase awaiting consumption, so Purchase does nothing while it is set and
 * Consume does nothing while it is empty.
 */
using UnityEngine;
using System.Collections;
using IAPSDK;

public class BillingTest : MonoBehaviour
{
	IAPService.PurchaseRequest lastReq;
	bool hidebutton;
	
	IEnumerator Start ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			IAPService.AddProduct ("testproduct1");
			IAPService.AddProduct ("testproduct2");
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			IAPService.AddProduct ("com.test.product1");
			IAPService.AddProduct ("com.test.product2");
		}
		
		hidebutton = true;
		var refreshReq = new IAPService.RefreshRequest ();
		yield return refreshReq.Refresh ();
		hidebutton = false;
	}
	
	void Update ()
	{
		
	}
	
	void OnGUI ()
	{
		int scalingH = Screen.height / 400;
		int scalingW = Screen.width / 600;
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (scalingH, scalingW, 1));
		if (!hidebutton && GUILayout.Button ("Purchase"))
			StartCoroutine (Purchase ());
		if (!hidebutton && GUILayout.Button ("Consume"))
			StartCoroutine (Consume ());
		if (!hidebutton && GUILayout.Button ("Refresh"))
			StartCoroutine (Refresh ());
		IAPService.GUIFunc ();
	}
	
	IEnumerator Purchase ()
	{
		if (lastReq!=null)
			yield break;
		hidebutton = true;
		string sku = Application.platform == RuntimePlatform.Android ? "testproduct1" : "com.test.product1";
		IAPService.PurchaseRequest perchaseReq = new IAPService.PurchaseRequest (sku, "yeah");
		yield return perchaseReq.Purchase ();
		DBG.Log(perchaseReq.error);
		if (perchaseReq.isSucceeded)
			lastReq = perchaseReq;
		hidebutton = false;
	}
	
	IEnumerator Consume ()
	{
		if (lastReq==null)
			yield break;
		hidebutton = true;
		yield return lastReq.Consume ();
		DBG.Log(lastReq.error);
		// On failure lastReq is kept, so Consume can be tried again.
		if (lastReq.isSucceeded)
			lastReq = null;
		hidebutton = false;
	}
	
	IEnumerator Refresh ()
	{
		hidebutton = true;
		IAPService.RefreshRequest refreshReq = new IAPService.RefreshRequest ();
		yield return refreshReq.Refresh ();
		// Consumes every purchase the refresh returned, one at a time, with each finishing before
		// the next starts.
		foreach (var thisPending in refreshReq.purchases)
		{
			DBG.Log("Consuming "+thisPending.SKU);
			yield return thisPending.Consume ();
		}
		hidebutton = false;
	}
}
