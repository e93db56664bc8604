/*
 * Popup where the player picks soul stones to trade for fusion points. SettingPopup reads the
 * current total from attribute slot 0, clears the selection, and rebuilds the scroller from the
 * sorted inventory list. Cells call SelectCell and DetachCell, which keep a list of slot keys and
 * a running point bonus. ClickComplete sends those keys to the server. On success the production
 * state is replaced, the stones are removed from the local inventory, and the menu plays its
 * exchange effect before the popup closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using Locus.NetMessage;

public class FusionSoulStoneInvenPopup : UIPopup
{
	public Text				mt_Point;
	public SoulStoneInfoPopup m_SoulStoneInfoPopup;
	public ReuseableScroller   m_ReuseableScroller;
	/// <summary>
	/// Points held before this exchange, shown as the base number.
	/// </summary>
	private int 				mi_RealPoint;
	/// <summary>
	/// Sum of GetPoint over the selected stones, shown as (+n) after the base.
	/// </summary>
	private int					mi_AddPoint;

	private bool 				mb_SendExchangePoint = false;


	private List<ProtoSoulStone>	mlst_SoulStone = new List<ProtoSoulStone>();
	private List<long>				mlst_SelectSlotKey = new List<long>();

	public FusionSoulStoneInvenPopup()
	{		
		
	}

	public void HidePopup()
	{
		// Closing is refused while the exchange request is pending.
		if(mb_SendExchangePoint) { return; }

		m_ReuseableScroller.Clear();
		m_ReuseableScroller.ForceUpdate();
		
		UIManager.s_Instance.HidePopup(POPUPNAME_E.FusionSoulStoneInvenPopup);
	}
	
	public void SettingPopup()
	{
		m_SoulStoneInfoPopup.gameObject.SetActive(false);

		mi_RealPoint = EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint[0];
		mi_AddPoint = 0;
		mt_Point.text = string.Format("{0}", mi_RealPoint);

		mlst_SelectSlotKey.Clear();

		CreateSoulStone();
	}

	private void CreateSoulStone()
	{
		m_ReuseableScroller.Clear();

		// Sorting runs before the list is read, so cell indices follow the sorted order.
		EpicTales.s_Instance.setQualitySortSoulStoneInvenListLowSort();

		mlst_SoulStone = EpicTales.s_Instance.mlst_SoulStoneInven;

		for(int i = 0; i < mlst_SoulStone.Count; i++)
		{
			SoulStoneCellInfo sci = new SoulStoneCellInfo();
			sci.mi_Index = i;
			sci.m_ProtoSoulStone = mlst_SoulStone[i];
			sci.mb_Select = false;

			// Each cell's mi_Index equals its position in the scroller, which SelectCell and
			// DetachCell use for lookups.
			m_ReuseableScroller.Add(sci);
		}
	}

	public void SelectCell(int index)
	{
		SoulStoneCellInfo sci = (SoulStoneCellInfo)m_ReuseableScroller[index];

		long Key = sci.m_ProtoSoulStone.slotKey;

		mlst_SelectSlotKey.Add(Key);
		sci.mb_Select = true;

		m_ReuseableScroller.RefreshIndex(index);

		// Example: a base of 120 with stones worth 5 and 8 selected shows "120 (+13)".
		mi_AddPoint = mi_AddPoint + GetPoint(sci.m_ProtoSoulStone);
		mt_Point.text = string.Format("{0} (+{1})", mi_RealPoint, mi_AddPoint);
	}

	


	public void DetachCell(int index)
	{
		SoulStoneCellInfo sci = (SoulStoneCellInfo)m_ReuseableScroller[index];

		long Key = sci.m_ProtoSoulStone.slotKey;

		// Removes only the first matching key, so each select and detach pair stays balanced.
		for(int i = 0; i < mlst_SelectSlotKey.Count; i++)
		{
			if(Key == mlst_SelectSlotKey[i])
			{
				mlst_SelectSlotKey.RemoveAt(i);
				break;
			}
		}
		sci.mb_Select = false;

		m_ReuseableScroller.RefreshIndex(index);

		mi_AddPoint = mi_AddPoint - GetPoint(sci.m_ProtoSoulStone);
		// With nothing left selected the bonus is 0, and only the plain total is shown.
		if(mi_AddPoint > 0)
		{
			mt_Point.text = string.Format("{0} (+{1})", mi_RealPoint, mi_AddPoint);
		}
		else
		{
			mt_Point.text = string.Format("{0}", mi_RealPoint);
		}
		
	}

	private int GetPoint(ProtoSoulStone pss)
	{
		// The point value is looked up by stone quality, then by grade. Grade 1 reads element 0 of
		// the list.
		return EpicTales.s_Instance.m_protoDataMgr.fusionExtractionDataElement[pss.soulStoneElement.Quality].SoulStoneGradeDataList[pss.grade - 1];
	}

	public void ClickCancel()
	{
		
		// Cancel discards the selection by rebuilding the popup from scratch.
		SettingPopup();
	}

	public void ClickComplete()
	{
		if(mb_SendExchangePoint)
		{
			return;
		}
		if(!NetworkMgr.IsConnected()) {
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		mb_SendExchangePoint = true;
		if(GoodsCanvas.s_Instance != null)
		{
			GoodsCanvas.s_Instance.bNotClickEscape = true;
		}

		StartCoroutine("coExchangePoint");
	}

	private IEnumerator coExchangePoint()
	{
		// The request sends the selected slot keys, and the reply is the new production state.
		var res = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionFusion>("sendProductionFusionExchangePoint", mlst_SelectSlotKey);
        yield return res.WaitUntilDoneWithLoadingBar();
		if(res.IsSucceeded)
		{
			EpicTales.s_Instance.SetProductionInfo(res.Result);

			for(int i = 0; i < mlst_SelectSlotKey.Count; i++)
			{
				// Removal is local and keyed by the same slot keys, so the inventory matches the
				// server without a reload.
				if(EpicTales.s_Instance.soulStoneInven.ContainsKey(mlst_SelectSlotKey[i]))
				{
					EpicTales.s_Instance.soulStoneInven.Remove(mlst_SelectSlotKey[i]);
				}
			}

			// Cleared before HidePopup because HidePopup returns early while the flag is set.
			mb_SendExchangePoint = false;

			UIManager.s_Instance.m_FusionMenuManager.ExchangeEff();


			HidePopup();
		}
		else
		{
			if(res.ReturnCode == 44)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
			}
			else
			{
				NetworkMgr.Instance.ProcessError(res);
				DBG.Log(res.ReturnCode);
			}
		}
		mb_SendExchangePoint = false;
	}
	
	#region 정보 팝업

	public void ShowSoulStoneInfoPopup(Transform tf, ProtoSoulStone pss)
	{
		// SetParent keeps world position by default. Parenting to the cell, setting the offset,
		// then reparenting leaves the box 10 units above the cell while it stays under the popup.
		m_SoulStoneInfoPopup.transform.SetParent(tf);
		m_SoulStoneInfoPopup.transform.localPosition = new Vector3(0f, 10f, 0f);
		
		m_SoulStoneInfoPopup.transform.SetParent(transform);
		m_SoulStoneInfoPopup.gameObject.SetActive(true);
		
		m_SoulStoneInfoPopup.Setting(pss);
	}
	
	public void HideSoulStoneInfoPopup()
	{
		m_SoulStoneInfoPopup.gameObject.SetActive(false);
	}
	
	#endregion
}
