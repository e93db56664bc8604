/*
 * Confirms a gem purchase of either a skill gem exchange or a dungeon entry count, chosen by the
 * flag passed to SettingPopup. SetText fixes the gem cost and message. ClickOk checks the
 * connection, the limits and the gem balance, then starts the matching coroutine. That coroutine
 * sends the request, writes the values the server returns into shared game state, refreshes the
 * related menu and closes the popup. While a request is pending, mb_sendBuy blocks a second one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Locus.NetMessage;

public class SkillGemBuyPopup : UIPopup {

	public Text mt_Msg;
	public Text titleText;

	/// <summary>
	/// The gem cost shown in the message and compared with the player's gems in ClickOk. Only
	/// SetText sets it, so SettingPopup must run first.
	/// </summary>
	int mi_NeedGem;
	
	/// <summary>
	/// Set just before a purchase coroutine starts and cleared when it ends, so repeated clicks
	/// during a pending request are ignored.
	/// </summary>
	bool mb_sendBuy = false;

	/// <summary>
	/// Selects the skill gem branch or the dungeon count branch in both SetText and ClickOk.
	/// </summary>
	bool bBuySkillGem = false;


	public void HidePopup() {
		UIManager.s_Instance.HidePopup (POPUPNAME_E.SkillGemBuyPopup);
	}

	/// <summary>
	/// Defaults to the skill gem purchase. Passing false selects the dungeon count purchase, whose
	/// cost is fixed at 30 gems.
	/// </summary>
	public void SettingPopup(bool bSkill = true) {
		bBuySkillGem = bSkill;
		
		SetText();
	}

	void SetText() {
		if (bBuySkillGem) {
			titleText.text = Translation.GetStr(202);
			// The cost is indexed by the number of exchanges already made. For example, after 3
			// exchanges the fourth list entry is the price, so the list needs an entry for every
			// count below the cap.
			mi_NeedGem = EpicTales.s_Instance.m_protoDataMgr.skillGemBuyGem[EpicTales.s_Instance.m_iSkillGemExchangeCnt];
			mt_Msg.text = string.Format(Translation.GetStr(262), mi_NeedGem, 10);
		} else {
			titleText.text = Translation.GetStr(4464);
			mi_NeedGem = 30;
			mt_Msg.text = string.Format(Translation.GetStr(4463), 30);
		}



	}



	//======================================================
	public void ClickOk() {

		// When offline, show a notice and stop before any other check.
		if (!NetworkMgr.IsConnected()) {
			UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (99));
			return;
		}
		if (bBuySkillGem) {
			// 20 exchanges is the local cap. The same notice also appears when the server answers
			// with return code 17.
			if (EpicTales.s_Instance.m_iSkillGemExchangeCnt >= 20) {
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (205));
				return;
			}

			if (EpicTales.s_Instance.m_iGem < mi_NeedGem) {
				
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup (TermsNotSatisfyKind_E.Gem);
				return;
			}
			
			// The pending-request guard comes after the local checks, so their notices still
			// appear while a request is in flight.
			if (mb_sendBuy) {
				return;
			}
			mb_sendBuy = true;
			
			// The coroutine is started by its name as a string, so renaming the method breaks this
			// call without a compile error.
			StartCoroutine ("coBuySkillGem");

		} else {
			//던전 도전권 구매
			if (UIManager.s_Instance.m_DungeonMenu.dungeonElement.MapNum == 2001) {
				if (EpicTales.s_Instance.m_iDungeonGold > 0) {
					UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4465));
					return;
				}
			} else if (UIManager.s_Instance.m_DungeonMenu.dungeonElement.MapNum == 2002) {
				if (EpicTales.s_Instance.m_iDungeonGiant > 0) {
					UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4465));
					return;
				}
			} else {
				if (EpicTales.s_Instance.m_iDungeonWeek > 0) {
					UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
					UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4465));
					return;
				}
			}

			// Compares the gems against the 30 that SetText stored for this branch.
			if (EpicTales.s_Instance.m_iGem < mi_NeedGem) {
				
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup (TermsNotSatisfyKind_E.Gem);
				return;
			}
			
			if (mb_sendBuy) {
				return;
			}
			mb_sendBuy = true;
			
			StartCoroutine ("coBuyDungeonCount");
		}

	}
	
	public void ClickCancel() {
		HidePopup ();
	}

	
	//======================================================




	IEnumerator coBuySkillGem() {

		// The three results are read as the new skill points, gem total and exchange count, in
		// that order.
		var coBuySkillGem = NetworkMgr.GameServer.SendOPREncrypted<int, int, int> ("SendBuySkillGem");
		yield return coBuySkillGem.WaitUntilDoneWithLoadingBar ();

		
		if ( coBuySkillGem.IsSucceeded )
		{
			EpicTales.s_Instance.m_iSkillPoint = coBuySkillGem.Result1;
			EpicTales.s_Instance.m_iGem = coBuySkillGem.Result2;
			EpicTales.s_Instance.m_iSkillGemExchangeCnt = coBuySkillGem.Result3;
			
			UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu();
			
			HidePopup ();
			
		}
		else
		{
			// Return codes 9 and 17 get dedicated popups. Any other failure goes to the shared
			// error handler and is logged.
			if (coBuySkillGem.ReturnCode == 9) {
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup (TermsNotSatisfyKind_E.Gem);
			}
			else if (coBuySkillGem.ReturnCode == 17) {
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (205));
			}
			else {
				NetworkMgr.Instance.ProcessError (coBuySkillGem);
				DBG.Log (coBuySkillGem.ReturnCode);
			}
		}
		
		// Reached on both success and failure, so another purchase can be tried afterwards.
		mb_sendBuy = false;
		
	}

	IEnumerator coBuyDungeonCount() {

		// Uses the same map-number rule as ClickOk, so the count that was checked there is the one
		// updated here.
		DungeonType dungeonType = DungeonType.None;
		if (UIManager.s_Instance.m_DungeonMenu.dungeonElement.MapNum == 2001) {
			dungeonType = DungeonType.Gold;
		} else if (UIManager.s_Instance.m_DungeonMenu.dungeonElement.MapNum == 2002) {
			dungeonType = DungeonType.Giant;
		} else {
			dungeonType = DungeonType.Week;
		}

		// Only the dungeon type is sent. Result1 is the new count for that type and Result2 the
		// new gem total.
		var coBuyDungeonCount = NetworkMgr.GameServer.SendOPREncrypted<byte, int> ("SendBuyDungeonCount", dungeonType);
		yield return coBuyDungeonCount.WaitUntilDoneWithLoadingBar ();
		
		if ( coBuyDungeonCount.IsSucceeded )
		{
			
			if (dungeonType == DungeonType.Gold) {
				EpicTales.s_Instance.m_iDungeonGold = coBuyDungeonCount.Result1;
			} else if (dungeonType == DungeonType.Giant) {
				EpicTales.s_Instance.m_iDungeonGiant = coBuyDungeonCount.Result1;
			} else {
				EpicTales.s_Instance.m_iDungeonWeek = coBuyDungeonCount.Result1;
			}
			
			EpicTales.s_Instance.m_iGem = coBuyDungeonCount.Result2;
			
			// Reselecting the current dungeon redraws the dungeon menu with the updated count.
			UIManager.s_Instance.m_DungeonMenu.SelectDungeon(UIManager.s_Instance.m_DungeonMenu.dungeonElement);
			
			HidePopup ();
			
		}
		else
		{
			if (coBuyDungeonCount.ReturnCode == 9) {
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup (TermsNotSatisfyKind_E.Gem);
			}
			else if (coBuyDungeonCount.ReturnCode == 17) {
				UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4465));
			}
			else {
				NetworkMgr.Instance.ProcessError (coBuyDungeonCount);
				DBG.Log (coBuyDungeonCount.ReturnCode);
			}
		}
		
		mb_sendBuy = false;
		
	}

}
