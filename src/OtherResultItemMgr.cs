using UnityEngine;

public class OtherResultItemMgr : MonoBehaviour {

	public OtherResultItem m_ResultItem;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Always passes false as the third argument, while ShopBuyResultPopup.ConfirmPopup passes true
	/// for the confirm view.
	/// </summary>
	public void ResultSetting(ShopType shopType, byte idx) {
		m_ResultItem.ItemSetting(shopType, idx, false);
	}
}
