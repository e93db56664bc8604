/*
 * Draws one slot of the port shop and forwards clicks to PortPopup. One SettingCell overload shows
 * an open slot with its point price, sold-out mark and reward. The other shows a locked slot with
 * its unlock cost in gems or gold. Click then chooses between buying the item and unlocking the
 * slot, based on the sold-out flag and whether the lock is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortItemCell : MonoBehaviour
{
    /// <summary>
    /// Slot position used by Click; neither SettingCell overload sets it.
    /// </summary>
    public int mi_Index;

    public GameObject	 mg_Lock;
	public GameObject	 mg_LockOpenGold;
	public GameObject	 mg_LockOpenGem;

	public Text			 mt_LockOpenCost;
	public Text			 mt_Name;
	public Text			 mt_NeedPoint;

	public ItemKindSetting	m_ItemKindSetting;

	public GameObject	mg_SoldOut;

	private ExchangeProbData	m_ExchangeProbData = null;

	private ItemElement	m_ItemElement;

	private int			mi_GetCount;

	private bool		mb_SoldOut;

	private ShopType m_NeedGoodsKind;

	private int mi_LockOpenGoodsCount;

	public void SettingCell(int Index, int Vnum, int Count, bool SoldOutState)
	{
		// Slots from index 3 read their price from port table Index - 2, so slot 3 uses table 1
		// and slot 5 uses table 3, matching on both item ID and count. Lower slots cost 10 points
		// per item.
		if (Index >= 3)
		{
			m_ExchangeProbData = null;
			for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[Index - 2].coinExchangeDataList[0].coinProbDataList.Count; i++)
			{
				if (EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[Index - 2].coinExchangeDataList[0].coinProbDataList[i].ItemID
					== Vnum
					&& EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[Index - 2].coinExchangeDataList[0].coinProbDataList[i].ItemCnt == Count)
				{
					m_ExchangeProbData = EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[Index - 2].coinExchangeDataList[0].coinProbDataList[i];
					break;
				}
			}
			// If no entry matches, no point cost is shown.
			mt_NeedPoint.text = m_ExchangeProbData != null ? m_ExchangeProbData.ItemCoin.ToString("n0") : string.Empty;
		}
		else
		{
			mt_NeedPoint.text = (10 * Count).ToString("n0");
		}

		mb_SoldOut	= SoldOutState;

		mg_SoldOut.SetActive(mb_SoldOut);

		mg_Lock.SetActive(false);

		m_ItemKindSetting.gameObject.SetActive (true);

		m_ItemKindSetting.SetItem (Vnum, 1);  ///이미지 및 레어도 프레임

		// Heroes and soul stones are labelled as a single unit, while seeds, items and shoes show
		// the slot count.
		switch (TYPE_COMMON.FindType(Vnum))
        {
			case eItemKind.Seed:
			case eItemKind.Item:
			{
				mi_GetCount			= Count;
			}
			break;

			case eItemKind.Hero:
			{
				mi_GetCount			= 1;
			}
			break;

			case eItemKind.Shoes:
			{
				mi_GetCount = Count;
			}
			break;

			case eItemKind.SoulStone:
			{
				mi_GetCount			= 1;

				// For soul stones, the count picks the frame sprite rather than a quantity.
				m_ItemKindSetting.mi_SoulStoneFrame.sprite
				= EpicTales.s_Instance.getSoulStoneFrame(Count);
			}
			break;
		}

		mt_Name.text = string.Format(Translation.GetStr(259), mi_GetCount);
	}

	public void SettingCell(ShopType GoodsKind, int Cost, int Vnum, int Count)
	{
		mi_LockOpenGoodsCount	= Cost;
		m_NeedGoodsKind = GoodsKind;

		mg_Lock.SetActive(true);

		m_ItemKindSetting.gameObject.SetActive (false);

		mg_LockOpenGold.SetActive(false);
		mg_LockOpenGem.SetActive(false);

		// Only the icon for the matching currency is shown; any other kind shows neither.
		if (m_NeedGoodsKind == ShopType.Gem)
		{
			mg_LockOpenGem.SetActive(true);
		}
		else if (m_NeedGoodsKind == ShopType.Gold)
		{
			mg_LockOpenGold.SetActive(true);
		}

		mt_LockOpenCost.text = mi_LockOpenGoodsCount.ToString("n0");

		// The icon is shown again after being hidden above, so a locked slot still previews its
		// item.
		m_ItemKindSetting.gameObject.SetActive (true);

		m_ItemKindSetting.SetItem(Vnum, 1);

		switch (TYPE_COMMON.FindType(Vnum))
        {
			case eItemKind.Seed:
			case eItemKind.Item:
			{
				mi_GetCount			= Count;
			}
			break;

			case eItemKind.Hero:
			{
				mi_GetCount			= 1;
			}
			break;

			case eItemKind.Shoes:
			{
				mi_GetCount = Count;
			}
			break;

			case eItemKind.SoulStone:
			{
				mi_GetCount			= 1;

				m_ItemKindSetting.mi_SoulStoneFrame.sprite
				= EpicTales.s_Instance.getSoulStoneFrame(Count);
			}
			break;
		}

		mt_Name.text = string.Format(Translation.GetStr(259), mi_GetCount);
	}

	public void Click()
	{
		if( mb_SoldOut )
		{
			return;
		}

		// Locked slots open only in order: any slot past mi_OpenCount shows a notice, so only the
		// first locked slot reaches the unlock popup.
		if( mg_Lock.activeSelf )
		{
			if (mi_Index > EpicTales.s_Instance.m_ProductionPort.mi_OpenCount)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(260));

				return;
			}
			UIManager.s_Instance.m_PortPopup.ClickLockOpen
				(mi_Index, m_NeedGoodsKind, mi_LockOpenGoodsCount);
			return;
		}

		UIManager.s_Instance.m_PortPopup.ClickBuyItem(mi_Index);
	}
}
