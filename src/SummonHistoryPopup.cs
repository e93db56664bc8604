/*
 * Shows the description text for a summon or event shop entry in a panel that opens and closes by
 * toggling its game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonHistoryPopup : MonoBehaviour {

	public Text msg;
	public RectTransform msgTrans;

	void Awake() {
		msgTrans = msg.gameObject.GetComponent<RectTransform> ();
	}

	public void SettingPopup(ShopType shopType, int idx) {
		// The message returns to its anchor each time. Summon indices past the list give empty
		// text, event indices go straight to the dictionary, and other shop types leave the text
		// unchanged.
		msgTrans.anchoredPosition = Vector2.zero;
		if (shopType == ShopType.Summon) {
			if (idx < EpicTales.s_Instance.m_protoDataMgr.shopSummonDescList.Count) {
				msg.text = Translation.GetStr (EpicTales.s_Instance.m_protoDataMgr.shopSummonDescList [idx]);
			} else {
				msg.text = string.Empty;
			}
		} else if (shopType == ShopType.Event) {
			msg.text = Translation.GetStr (EpicTales.s_Instance.m_protoDataMgr.eventGachaGemElementDic[idx].DescID);
		}
	}

	public void HidePopup() {
		gameObject.SetActive(false);
	}
}
