/*
 * Lets the player pick upgrade-material items from the inventory and trade them to the server for
 * port points, with a second progress bar previewing the gain. SettingPopup reads the current
 * points, resets both bars and rebuilds the scroller list. Cells call SelectItem, which keeps
 * m_SelectItemDic and the summed preview in step. ClickOk sends the dictionary through the
 * SendExchangePoint coroutine. On success the inventory is updated and both this popup and the
 * port popup are rebuilt. mb_ExchangeState blocks a second send until the coroutine finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PortExchangePopup : MonoBehaviour
{
    public ItemCountPopup	m_ItemCountPopup;
	public ReuseableScroller m_ReuseableScroller;

	public Text mt_Point;

	public UIProgressBar	m_Bar;
	public UIProgressBar	m_AddBar;

	private int mi_NowPoint;
	private int mi_AddPoint;

	private ProductionPort	m_ProductionPort;

	/// <summary>
	/// True while an exchange request is in flight; ClickOk ignores clicks until the coroutine
	/// clears it on every exit path.
	/// </summary>
	private bool mb_ExchangeState = false;

	//dictionary <vnum / count>
	private Dictionary<int, int> m_SelectItemDic = new Dictionary<int, int>();

	public GameObject mg_Back;

	ScrollRect m_ScrollRect;

	private List<ProtoItem> mlst_NowSlotItemList = new List<ProtoItem>();

	/// <summary>
	/// The backdrop is shown and hidden together with this popup.
	/// </summary>
	private void OnEnable()
	{
		mg_Back.SetActive (true);
	}

	private void OnDisable()
	{
		mg_Back.SetActive (false);
	}

	public void SettingPopup()
    {
        m_ItemCountPopup.gameObject.SetActive(false);

        m_ProductionPort	= EpicTales.s_Instance.m_ProductionPort;

		mi_NowPoint		= m_ProductionPort.mi_Point;
		mi_AddPoint		= 0;
		// Points are shown against a fixed cap of 10000; for example 2500 reads "2,500/10,000".
		mt_Point.text	= string.Format("{0}/{1}", mi_NowPoint.ToString("n0"), 10000.ToString("n0"));

		// The bar fills in proportion to the cap and stays full at or above it, so 2500 gives 0.25
		// and 12000 gives 1.
		if( mi_NowPoint < 10000 )
		{
			m_Bar.Value = mi_NowPoint / 10000.0f;
		}
		else
		{
			m_Bar.Value = 1.0f;
		}

		m_AddBar.Value	= 0;

		CreateItemCell();
    }

	private void CreateItemCell()
	{
		// Rebuilding the list also drops any earlier selection, so the cell state and the
		// dictionary start empty together.
		m_SelectItemDic.Clear();

		m_ReuseableScroller.Clear ();

		int i = 0;

		mlst_NowSlotItemList.Clear();

		List<int> lst = new List<int>(EpicTales.s_Instance.itemInven.Keys);

		// Only upgrade materials with a positive count are collected from the inventory before
		// sorting.
		for(int j = 0; j < lst.Count; j ++)
		{
			if( EpicTales.s_Instance.itemInven[lst[j]].itemElement.ItemType != eItemType.EquipUpgradeMaterial)
				continue;

			if( EpicTales.s_Instance.itemInven[lst[j]].Count <= 0)
				continue;

			mlst_NowSlotItemList.Add (EpicTales.s_Instance.itemInven[lst[j]]);
		}

		// The order comes from the SortGradeProtoItem comparer.
		mlst_NowSlotItemList.Sort (new SortGradeProtoItem ());

		for (int j = 0; j < mlst_NowSlotItemList.Count; j++)
		{
			if( mlst_NowSlotItemList[j].itemElement.ItemType != eItemType.EquipUpgradeMaterial)
				continue;

			PortExchangeItemCellInfo itemCellInfo = new PortExchangeItemCellInfo ();
			itemCellInfo.m_ProtoItem	= mlst_NowSlotItemList[j];
			// i counts the cells added, so it is the scroller position that SelectItem later uses
			// to find this cell.
			itemCellInfo.mi_Index		= i;
			itemCellInfo.mb_Select	= false;
			itemCellInfo.mi_SelectCount	= 0;
			itemCellInfo.m_PortExchangePopup = this;

			m_ReuseableScroller.Add (itemCellInfo);
            i++;
        }
	}

	public void SelectItem(int index, int vnum, int Count)
	{
		// index is the cell's scroller position and vnum its inventory key; a Count above the held
		// amount is refused without changing anything.
		PortExchangeItemCellInfo itemCellInfo = (PortExchangeItemCellInfo)m_ReuseableScroller[index];

		if( Count > EpicTales.s_Instance.itemInven[vnum].Count )
			return;

		itemCellInfo.mi_SelectCount	= Count;

		// A positive Count adds or replaces the entry and zero removes it, so the dictionary holds
		// only items actually chosen.
		if ( false == m_SelectItemDic.ContainsKey (vnum) )
		{
			if (Count > 0)
			{
				m_SelectItemDic.Add (vnum, Count);
			}
		}
		else
		{
			if (Count > 0)
			{
				m_SelectItemDic [vnum] = Count;
			}
			else
			{
				m_SelectItemDic.Remove (vnum);
			}
		}

		// The preview is summed again from scratch: an item worth 5 points chosen 3 times adds 15.
		mi_AddPoint = 0;

		foreach (KeyValuePair<int, int> pair in m_SelectItemDic) 
		{
			ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic [pair.Key];

			mi_AddPoint	+= itemElement.GetPoint * pair.Value;
		}
			
		// The cell is redrawn so its shown count matches mi_SelectCount.
		m_ReuseableScroller.RefreshIndex(index);

		SettingProgressBar ();
	}

	private void SettingProgressBar()
	{
		mt_Point.text	= string.Format("{0}<color=white>(+{1})</color>/{2}", mi_NowPoint.ToString("n0"), mi_AddPoint.ToString("n0"), 10000.ToString("n0"));

		// The preview bar shows current plus selected points, capped at full; 9000 plus 1500 gives
		// 1.
		if ((mi_NowPoint + mi_AddPoint) < 10000)
		{
			m_AddBar.Value = (mi_NowPoint + mi_AddPoint) / 10000.0f;
		}
		else
		{
			m_AddBar.Value = 1.0f;
		}
	}

	public void ClickExit()
	{
		gameObject.SetActive(false);
	}

	public void ClickCancel()
	{
		// Cancelling just re-runs setup, which clears the selection and rebuilds the list from the
		// inventory.
		SettingPopup ();
	}

	public void ClickOk()
	{
		// Checks run in order: a request already pending, no connection, then an empty selection.
		if (mb_ExchangeState)
		{
			return;
		}

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		if (m_SelectItemDic.Count <= 0)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(507));
			return;
		}

		mb_ExchangeState = true;

		StartCoroutine("SendExchangePoint");
	}

	IEnumerator SendExchangePoint()
	{
		// The whole vnum-to-count dictionary goes to the server as the request.
		var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionPort>("SendPortExchangePoint", m_SelectItemDic);

		yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);

		if (response.IsSucceeded)
		{
			// The gain is taken before SetProductionInfo overwrites the stored points; for example
			// 4000 before and 4600 after gives 600, and only a positive gain is reported.
			int iPoint = response.Result.Point - EpicTales.s_Instance.m_ProductionPort.mi_Point;

			if (0 < iPoint) {
				EpicTales.s_Instance.AchievementUpdate(19, iPoint);
			}

			EpicTales.s_Instance.SetProductionInfo(response.Result);

			// Keys are copied first, and each selected item is removed locally by the count that
			// was sent.
			List<int> lst = new List<int>(m_SelectItemDic.Keys);

			for(int i = 0; i < lst.Count; i ++)
			{
				EpicTales.s_Instance.DelInvenItem(lst[i], m_SelectItemDic[lst[i]]);
			}

			// Both popups are rebuilt from the updated data, and SettingPopup also empties the
			// selection.
			UIManager.s_Instance.m_PortPopup.SettingPopup();

			SettingPopup();
		}
		else
		{
			if (response.ReturnCode == (int)ReturnCode.Not_Found_Hero_SoulStone_Exchange_Mat)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(256));
			}
			else if (response.ReturnCode == (int)ReturnCode.Less_Hero_SoulStone_Exchange_Mat_Count)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(257));
			}
			else
			{
				// Other failures go to the shared error handler, and OK becomes usable again.
				NetworkMgr.Instance.ProcessError (response);
				DBG.Log(response.ReturnCode);
				mb_ExchangeState = false;
				yield break;
			}
		}

		mb_ExchangeState = false;
	}
}
