using UnityEngine;

//
// Class: GoogleProductTemplate
// Purpose: Helper class used to parse a JSON description of a procude from the 
// Google Android Market.
//
public class GoogleProductTemplate{
	public string SKU;
	public string price;
	public string title;
	public string description;
	/// <summary>
	/// The price is kept both as display text and as a float.
	/// </summary>
	public float priceNumber;
	public string currencyCode;
}
