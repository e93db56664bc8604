/*
 * Data for one iOS product. IAPService parses priceNumber from price and copies localizedPrice
 * into request prices.
 */
using UnityEngine;

public class IOSProductTemplate {
	
	public string id            	= null;
	public string title         	= null;
	public string description   	= null;
	public string price    			= null;
	public string localizedPrice    = null;
	public float priceNumber		= 0.0f;
	public string currencyCode  	= null;

}
