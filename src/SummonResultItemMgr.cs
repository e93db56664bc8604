/*
 * Fills summon result slots from a server reward list, after creating the shared tooltip once and
 * resetting it on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonResultItemMgr : MonoBehaviour {

	public SummonResultItem[] m_SummonResultItem;
	public SummonResultItem m_ResultItem;

	SubInfoTooltip toolTip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ResultSetting(List<SvrRewardItem> rewardList) {
		if (toolTip == null) {
			GameObject prefab = EpicTales.s_Instance.ItemInfo;
			GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			toolTip = go.GetComponent<SubInfoTooltip>();
			toolTip.transform.SetParent(this.transform);
			toolTip.transform.localScale = Vector3.one;
		}
		toolTip.InitTooltip();

		// A single reward goes to the separate large item. Otherwise rewards fill the array in
		// order. For example, 12 rewards with 10 slots leaves the last 2 rewards unshown, while
		// surplus slots keep their old content.
		if (rewardList.Count == 1) {
			m_ResultItem.ItemSetting(rewardList[0]);
		} else {
			for (int i = 0; i < m_SummonResultItem.Length; i++) {
				if (i < rewardList.Count) {
					m_SummonResultItem[i].ItemSetting(rewardList[i]);
				}
			}
		}
	}

}
