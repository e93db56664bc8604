/*
 * Confirmation popup for extracting items from one fusion attribute's points. SettingPopup caches
 * the per-extraction point and gold cost from the proto table and fills the texts. ClickExtraction
 * checks the connection, points, soul stone inventory room and gold, in that order. It then starts
 * a coroutine that sends the request. On success the coroutine updates production info, gold and
 * inventory and hands the rewards to the menu's effect. mb_SendExtraction blocks repeat requests
 * while one is in flight.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Locus.NetMessage;

public class FusionExtractionPopup : UIPopup
{
	public Text		mt_Msg_1;
	public Text		mt_Msg_2;
	public Text		mt_Gold;
	public Text		mt_Gold_10;

	public Image	mi_AttributeIcon;
	public Text 	mt_AttributeCount;

	/// <summary>
	/// True while a request is pending. It is set after all local checks pass and cleared when the
	/// coroutine finishes.
	/// </summary>
	private bool 	mb_SendExtraction = false;
	private int		mi_NeedExtraction = 0;
	private int		mi_NeedGold = 0;
	/// <summary>
	/// Key into fusionElementDic and index into mlst_AttributePoint. FusionMenuManager passes its
	/// button index plus one.
	/// </summary>
	private int		mi_Index = 0;
	private string  ms_NoPoint = null;
	private int 	mi_Count = 0;

	public FusionExtractionPopup()
	{		
		
	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.FusionExtractionPopup);
	}
	
	public void SettingPopup(int Index)
	{
		mi_Index = Index;

		mi_NeedExtraction	= EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[Index].ExtractionPoint;
		// The shown grade is AttributeGrade + 1, so a stored grade of 0 displays grade 1 text.
		string attributeName = EpicTales.s_Instance.getGradeText(EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[Index].AttributeGrade + 1);
		mt_Msg_1.text		= string.Format(Translation.GetStr(281),attributeName, mi_NeedExtraction);


		int Level			= EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[Index].AttributeGrade + 1;
		string Grade1		= EpicTales.s_Instance.getGradeText(1);
		string Grade6		= EpicTales.s_Instance.getGradeText(6);
		mt_Msg_2.text		= string.Format(Translation.GetStr(282), Level, Grade1, Grade6);
		
		mi_NeedGold = EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[Index].ExtractionGold;
		mt_Gold.text		= mi_NeedGold.ToString("n0");
		// Gold for ten extractions, formatted with group separators and no decimals. For example,
		// 150 per extraction shows as 1,500.
		mt_Gold_10.text		= (mi_NeedGold * 10).ToString("n0");

		// Two translated strings are joined into one format string and filled with the attribute
		// name. The result is reused by both point-shortage notices.
		ms_NoPoint			= string.Format(Translation.GetStr(289) + Translation.GetStr(274), attributeName);

		mi_AttributeIcon.sprite = EpicTales.s_Instance.getAttributeCrystalIcon(mi_Index + 1);
		mt_AttributeCount.text = EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint[mi_Index].ToString();
		// The count text turns red when the player holds zero or fewer points for this attribute.
		if(EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint[mi_Index]>0)
		{
			mt_AttributeCount.color = Color.white;
		}
		else
		{
			mt_AttributeCount.color = Color.red;
		}
	}
	
	public void ClickCancel()
	{
		HidePopup();
	}

	public void ClickExtraction(int Count)
	{
		// Ignores taps while an earlier request is still pending.
		if(mb_SendExtraction) { return; }

		mi_Count = Count;

		if(!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}
		
		// Total point cost is count times per-extraction points. For example, 10 extractions at 5
		// points need 50 points.
		if(mi_Count * mi_NeedExtraction > EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint[mi_Index])
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(ms_NoPoint);
			return;
		}

		// Rejects the request when adding Count to the soul stone inventory size would exceed 200.
		if( EpicTales.s_Instance.soulStoneInven.Count+mi_Count > 200 )
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven );
			return ;
		}

		if(mi_NeedGold * mi_Count > EpicTales.s_Instance.m_iGold)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			return;
		}

		// Set only after every check passes, so a rejected tap never locks the popup.
		mb_SendExtraction = true;
		
		if(GoodsCanvas.s_Instance != null)
		{
			// Blocks escape-key closing during the request. FusionMenuManager.SettingMenu resets
			// this flag.
			GoodsCanvas.s_Instance.bNotClickEscape = true;
		}

		// Started by method name, so renaming coFusionExtraction requires changing this string.
		StartCoroutine("coFusionExtraction");
	}

	private IEnumerator coFusionExtraction()
	{
		// The request carries the attribute index and count. Result1, Result2 and Result3 are the
		// new production state, the new gold total and the reward list.
		var res = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionFusion, int, List<SvrRewardItem>>("sendProductionFusionExtraction", mi_Index, mi_Count);
        yield return res.WaitUntilDoneWithLoadingBar();
		if(res.IsSucceeded)
		{
			EpicTales.s_Instance.SetProductionInfo(res.Result1);
			EpicTales.s_Instance.m_iGold = res.Result2;

			for(int i = 0; i < res.Result3.Count; i++)
			{
				EpicTales.s_Instance.AddRewardItemToInven(res.Result3[i]);
			} 

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			mb_SendExtraction = false;

			// The menu's effect later opens the completion popup with these rewards and refreshes
			// the menu.
			UIManager.s_Instance.m_FusionMenuManager.ExtractionEff(mi_Index, res.Result3);

			HidePopup();
		}
		else
		{
			// Return codes 44, 8 and 66 each map to a dedicated message. Any other code goes to
			// the generic network error handler.
			if(res.ReturnCode == 44)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
			}
			else if(res.ReturnCode == 8)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			}
			else if(res.ReturnCode == 66)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(ms_NoPoint);
			}
			else
			{
				NetworkMgr.Instance.ProcessError(res);
				DBG.Log(res.ReturnCode);
			}
		}
		// Reached on both paths, so a failed request also unlocks the popup.
		mb_SendExtraction = false;
	}
}
