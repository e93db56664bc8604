/*
 * Drives the purchase popup for one shop entry. ConfirmPopup stores the shop type, box id and
 * index and shows the confirm item. BuyClick sends those stored values to whichever shop menu is
 * active. SettingPopup then swaps the confirm item for the result item. HidePopup closes nested
 * layers before closing the popup itself. The tooltip is created once and reset on every enable.
 */
using UnityEngine;

public class ShopBuyResultPopup : UIPopup {
	public OtherResultItem confirmMgr;
	public OtherResultItemMgr otherItemMgr;
	public SummonHistoryPopup summonHistoryPopup;
	public PopupInChoosePopup choosePopup;
	int iBoxId;
	byte iIdx;

	ShopType currentShopType;

	SubInfoTooltip toolTip;

	void OnEnable() {
		SetTooltip();
	}

	public void HidePopup() {
		// Each call closes only the topmost open layer: first the choose popup, then the summon
		// history, and only after both are closed this popup.
		if (choosePopup != null && choosePopup.gameObject.activeSelf) {
			choosePopup.HidePopup();
		} else if (summonHistoryPopup.gameObject.activeSelf) {
			summonHistoryPopup.gameObject.SetActive (false);
		} else {
			UIManager.s_Instance.HidePopup (POPUPNAME_E.ShopBuyResultPopup);
		}
	}

	/// <summary>
	/// Call this before BuyClick or ShowSummonHistoryPopup, because both read the type, box id and
	/// index stored here.
	/// </summary>
	public void ConfirmPopup(ShopType shopType, int boxId, byte idx) {
		currentShopType = shopType;
		iBoxId = boxId;
		iIdx = idx;
		confirmMgr.ItemSetting (currentShopType, idx, true);
		
		otherItemMgr.gameObject.SetActive(false);
		confirmMgr.gameObject.SetActive(true);
	}

	public void SettingPopup(byte idx) {
		// A NONE shop type hides both item views. Any other type fills the result item from the
		// shop type stored by ConfirmPopup, using the idx passed in.
		if (currentShopType == ShopType.NONE) {
			otherItemMgr.gameObject.SetActive (false);
			confirmMgr.gameObject.SetActive(false);
		} else {
			otherItemMgr.ResultSetting(currentShopType, idx);
			otherItemMgr.gameObject.SetActive(true);
			confirmMgr.gameObject.SetActive(false);
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(7);
		}
	}

	void SetTooltip() {
		// The tooltip is instantiated from the shared prefab and parented here only once. Later
		// enables only reset it.
		if (toolTip == null) {
			GameObject prefab = EpicTales.s_Instance.ItemInfo;
			GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			toolTip = go.GetComponent<SubInfoTooltip>();
			toolTip.transform.SetParent(this.transform);
			toolTip.transform.localScale = Vector3.one;
		}
		toolTip.InitTooltip();
	}

	//1회 구매
	public void BuyClick() {
		// The purchase goes to the shop menu if it is active, otherwise to the cooperative menu's
		// friend shop. If neither is active, the click does nothing.
		if (UIManager.s_Instance.m_ShopMenu && UIManager.s_Instance.m_ShopMenu.gameObject.activeSelf) {
			UIManager.s_Instance.m_ShopMenu.BuyShop(currentShopType, iBoxId, iIdx);
		} else if (UIManager.s_Instance.m_CooperativeMenu && UIManager.s_Instance.m_CooperativeMenu.gameObject.activeSelf) {
			UIManager.s_Instance.m_CooperativeMenu.friendShopMenu.BuyFriendItem(iBoxId, iIdx);
		}
	}

	public void ShowSummonHistoryPopup() {
		summonHistoryPopup.gameObject.SetActive(true);
		summonHistoryPopup.SettingPopup(currentShopType,iIdx);
	}

	public int GetBoxId() {
		return iBoxId;
	}

	public void ShowChoosePopup() {
		// The first call loads the prefab and instantiates it centred under this popup. Later
		// calls reactivate the same instance.
		if (choosePopup == null) {
			GameObject go = BundleResources.Load("Prefabs/UI/Popup/PopupInChoosePopup") as GameObject;
			GameObject item = Instantiate(go);
			choosePopup = item.GetComponent<PopupInChoosePopup>();
			
			choosePopup.transform.SetParent(transform);
			choosePopup.transform.localScale = Vector3.one;
			choosePopup.transform.localPosition = Vector3.zero;
		} else {
			choosePopup.gameObject.SetActive(true);
		}
	}
}
