using UnityEngine;

/// <summary>
/// id is the product id and is also the inventory key.
/// </summary>
public class IOSPurchaseTemplate {
	
	public string id			= null;
	public string receipt		    = null; 
	public string payload		  = null; // Any developer specific data that was sent when the product was ordered.
}
