/*
 * Keeps the iOS products and purchases that IAPService receives, each keyed by id, so adding an
 * existing id replaces the entry. The purchases and products properties return new lists on every
 * read, and IAPService searches those copies. GUIFunc prints every public field of each entry for
 * debugging.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class IOSInventory : MonoBehaviour
{
	/// <summary>
	/// Entries leave only through removePurchase. Products are cleared all at once by
	/// ClearProducts.
	/// </summary>
	private Dictionary<string, IOSPurchaseTemplate> _purchases;
	private Dictionary<string, IOSProductTemplate> _products;

	public IOSInventory() 
	{
		_purchases = new Dictionary<string, IOSPurchaseTemplate>();
		_products = new Dictionary<string, IOSProductTemplate>();
	}
	
	public void GUIFunc()
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.fontSize = 30;
		if (_purchases != null)
		{
			// Public fields are read by reflection, so new template fields appear in the dump
			// automatically.
			FieldInfo[] fields = typeof(IOSPurchaseTemplate).GetFields();		
			
			foreach (var item in _purchases)
			{
				foreach (var fi in fields)
					GUILayout.Label(fi.Name + " : " + fi.GetValue(item.Value).ToString(), style);
			}
		}
		
		if (_products != null)
		{
			FieldInfo[] fields = typeof(IOSProductTemplate).GetFields();		
			
			foreach (var item in _products)
			{
				foreach (var fi in fields)
					GUILayout.Label(fi.Name + " : " + fi.GetValue(item.Value).ToString(), style);
			}
		}
	}
	
	public void addProduct(IOSProductTemplate product)
	{
		if (_products.ContainsKey(product.id))
		{
			_products[product.id] = product;
		}
		else
		{
			_products.Add(product.id, product);
		}
	}

	public void addPurchase(IOSPurchaseTemplate purchase)
	{
		if (_purchases.ContainsKey(purchase.id))
		{
			_purchases[purchase.id] = purchase;
		}
		else
		{
			_purchases.Add(purchase.id, purchase);
		}
	}
	
	/// <summary>
	/// Only the argument's id is used for the lookup.
	/// </summary>
	public void removePurchase(IOSPurchaseTemplate purchase)
	{
		if (_purchases.ContainsKey(purchase.id))
		{
			_purchases.Remove(purchase.id);
		}	
	}
	
	public bool IsProductPurchased(string SKU)
	{
		if(_purchases.ContainsKey(SKU))
		{
			return true;
		}
		return false;
	}
	
	public IOSProductTemplate GetProductDetails(string SKU)
	{
		if(_products.ContainsKey(SKU))
		{
			return _products[SKU];
		}
		return null;
	}
	
	public IOSPurchaseTemplate GetPurchaseDetails(string SKU)
	{
		if(_purchases.ContainsKey(SKU))
		{
			return _purchases[SKU];
		}
		return null;
	}
	
	/// <summary>
	/// Builds a new list on every read, so edits to it do not change the inventory.
	/// </summary>
	public List<IOSPurchaseTemplate> purchases
	{
		get { return new List<IOSPurchaseTemplate>(_purchases.Values); }
	}
	
	public List<IOSProductTemplate> products
	{
		get { return new List<IOSProductTemplate>(_products.Values); }
	}
	
	public void ClearProducts()
	{
		_products.Clear();
	}

	/// <summary>
	/// Returns the raw price, not localizedPrice, or null for an unknown sku.
	/// </summary>
	public string GetProductPrice(string sku)
	{
		if(_products.ContainsKey(sku))
		{
			return _products[sku].price;
		}
		return null;
	}

}
