using UnityEngine;

//
// Class: GooglePurchaseTemplate
// Purpose: Helper class used to parse the JSON response obtained from
// the Google Android Billing library.
//
public class GooglePurchaseTemplate{//the data of whitch the purchases are signed
	public string orderId;
	public string  packageName;
	public string  SKU;
	public string developerPayload;
	/// <summary>
	/// The signed text is kept with its signature so the signature can be checked against the exact
	/// bytes.
	/// </summary>
	public string jsonStr;
	public string signature;
}
