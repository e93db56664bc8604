// Stand-in for the IAP plug-in's AndroidInventory (the plug-in is not to be had here); it lives in src
// because it holds the game's GooglePurchaseTemplate and GoogleProductTemplate.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Products and purchases the store reported, at most one entry per SKU (a new one replaces the old).
/// </summary>
public class AndroidInventory
{
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

	public void addPurchase(GooglePurchaseTemplate purchase)
	{
		purchases.RemoveAll(p => p.SKU == purchase.SKU);
		purchases.Add(purchase);
	}

	public void removePurchase(GooglePurchaseTemplate purchase)
	{
		purchases.RemoveAll(p => p.SKU == purchase.SKU);
	}

	public void addProduct(GoogleProductTemplate product)
	{
		products.RemoveAll(p => p.SKU == product.SKU);
		products.Add(product);
	}

	public void GUIFunc()
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.fontSize = 30;
		foreach (var item in purchases)
			foreach (FieldInfo fi in typeof(GooglePurchaseTemplate).GetFields())
				GUILayout.Label(fi.Name + " : " + fi.GetValue(item), style);
		foreach (var item in products)
			foreach (FieldInfo fi in typeof(GoogleProductTemplate).GetFields())
				GUILayout.Label(fi.Name + " : " + fi.GetValue(item), style);
	}
}
