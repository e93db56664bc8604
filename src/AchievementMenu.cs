/*
 * Shows the achievement list for one of two tabs, mission or daily, and claims rewards from the
 * game server. SettingMenu rebuilds achievementElementList from the proto data dictionary,
 * filtered by the current achievementType, sorts it and hands it to the reusable scroller;
 * AchievementInitSetting switches the tab and triggers that rebuild. The claim paths send
 * "sendAchievenemt" for an element and apply the reward items, reward step, lord exp and black
 * stone data from the response. They then refresh the list and the tab notification dots.
 * bAllAchievement guards the claim-all chain and keeps the global bAchievementNotice flag off
 * until the chain ends or the menu is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;

public class AchievementMenu : UIMenu
{
	public ReuseableScroller m_ReuseableScroller;
	private AchievementType_E achievementType;
	public AchievementTabBtn[] tabBtn;

	public bool bAllAchievement;

	/// <summary>
	/// Number of rows pushed into the scroller. SettingMenu sets it to the filtered list count
	/// before CreateAndResetAchievement reads it, so the initial 10 is replaced on each rebuild.
	/// </summary>
	private int mi_Count = 10;

	private List<AchievementElement> achievementElementList = new List<AchievementElement>();

	public void HideMenu()
	{
		UIManager.s_Instance.HideMenu(MENUNAME_E.AchievementMenu, false);
	}

	/// <summary>
	/// On first enable the list is still empty and nothing is built here, so the first fill has to
	/// come from a SettingMenu call, directly or through AchievementInitSetting.
	/// </summary>
	private void OnEnable()
	{
		if (achievementElementList.Count > 0)
		{
			SettingMenu();
		}
	}

	/// <summary>
	/// If the menu closes while a claim-all chain is flagged, both flags are reset here so the
	/// global notice returns and a later claim-all can start.
	/// </summary>
	private void OnDisable()
	{
		if (bAllAchievement)
		{
			EpicTales.s_Instance.bAchievementNotice = true;
			bAllAchievement = false;
		}
	}

	public void SettingMenu()
	{
		// The list is cleared and rebuilt from the whole dictionary each time, so entries whose
		// state changed after a claim appear or disappear.
		achievementElementList.Clear();
		List<int> list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.Keys);
		if (achievementType == AchievementType_E.Mission)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]].MissionType != AchievementType_E.Mission)
				{
					continue;
				}
				// A mission whose reward step already equals its Step has every step claimed and
				// is left out of the list.
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]].Step == EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]].iRewardStep)
				{
					continue;
				}
				achievementElementList.Add(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]]);
			}
			// Only the button for the active type is shown active.
			tabBtn[0].SetActive(true);
			tabBtn[1].SetActive(false);
			mi_Count = achievementElementList.Count;
		}
		else
		{
			for (int k = 0; k < list.Count; k++)
			{
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].MissionType != AchievementType_E.Daily)
				{
					continue;
				}
				// Daily entries with these particular Vnum values are listed only once
				// GetNormalAdventureClear reports their paired stage as cleared. Daily entries
				// with any other Vnum are always added.
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 54 && !EpicTales.s_Instance.GetNormalAdventureClear(1003, 100306))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 53 && !EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 55 && !EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 56 && !EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 52 && !EpicTales.s_Instance.GetNormalAdventureClear(1001, 100112))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 58 && !EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 62 && !EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
				{
					continue;
				}
				if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]].Vnum == 63 && !EpicTales.s_Instance.GetNormalAdventureClear(1001, 100106))
				{
					continue;
				}
				achievementElementList.Add(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[k]]);
			}
			tabBtn[0].SetActive(false);
			tabBtn[1].SetActive(true);
			mi_Count = achievementElementList.Count;
		}
		// Both tabs' notification dots are computed from the full dictionary, whichever tab is
		// showing.
		tabBtn[0].notiImg.gameObject.SetActive(getAchievementMissionNotifyCheck());
		tabBtn[1].notiImg.gameObject.SetActive(getAchievementDailyNotifyCheck());
		achievementElementList.Sort(new SortAchievement());
		CreateAndResetAchievement();
	}

	private void CreateAndResetAchievement()
	{
		// The scroller is emptied and refilled in sorted order. Because mi_Count equals the list
		// count, every filtered entry is added.
		m_ReuseableScroller.Clear();
		for (int i = 0; i < mi_Count; i++)
		{
			m_ReuseableScroller.Add(achievementElementList[i]);
		}
		// Focus and refresh run only when there is a row, because index 0 does not exist
		// otherwise.
		if (m_ReuseableScroller.Count > 0)
		{
			m_ReuseableScroller.FocusIndex(0);
			m_ReuseableScroller.RefreshAll();
		}
	}

	/// <summary>
	/// With tabClick true, clicking the tab that is already open returns without rebuilding. Calls
	/// with tabClick false, as after a claim, always rebuild, even for the same type.
	/// </summary>
	public void AchievementInitSetting(AchievementType_E mi, bool tabClick = false)
	{
		if (tabClick && achievementType == mi)
		{
			return;
		}
		achievementType = mi;
		SettingMenu();
	}

	/// <summary>
	/// The offline branch sends nothing. It raises iRewardStep by one, capped at Step, then
	/// refreshes and shows the reward popup. Example: step 2 of 3 becomes 3, and a second call
	/// leaves it at 3.
	/// </summary>
	public void GetAchievementItem(int iAchievementVnum)
	{
		if (NetworkMgr.IsConnected())
		{
			// The notice flag is cleared before the request, and each failure branch of
			// CoAchievement sets it back to true.
			EpicTales.s_Instance.bAchievementNotice = false;
			StartCoroutine(CoAchievement(iAchievementVnum));
		}
		else
		{
			if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[iAchievementVnum].iRewardStep < EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[iAchievementVnum].Step)
			{
				EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[iAchievementVnum].iRewardStep++;
			}
			m_ReuseableScroller.RefreshAll();
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
			UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[iAchievementVnum], true);
		}
	}

	public IEnumerator CoAchievement(int iAchievementVnum)
	{
		// Result1 holds the reward items, Result2 the new reward step, and Result3 and Result4 are
		// passed to SyncBlackStoneFromServer.
		Response<List<SvrRewardItem>, int, int, float> rsp = NetConnectionExtension.SendOPREncrypted<List<SvrRewardItem>, int, int, float>(NetworkMgr.GameServer, "sendAchievenemt", iAchievementVnum);
		yield return rsp.WaitUntilDoneWithLoadingBar();
		if (rsp.IsSucceeded)
		{
			for (int i = 0; i < rsp.Result1.Count; i++)
			{
				EpicTales.s_Instance.AddRewardItemToInven(rsp.Result1[i]);
				DBG.Log("sendAchievenemt Vnum : " + rsp.Result1[i].Vnum);
			}
			EpicTales.s_Instance.m_InfoNotifyData.setNotify();
			AchievementElement achievementElement = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[iAchievementVnum];
			// The reward step comes from the server reply rather than from a local increment.
			achievementElement.iRewardStep = rsp.Result2;
			DBG.Log("Reward Step : " + rsp.Result2);
			EpicTales.s_Instance.SetLordExp(achievementElement.LordExp);
			EpicTales.s_Instance.SyncBlackStoneFromServer(rsp.Result3, rsp.Result4);
			MainUserInfo.sInstance.SetUserInfo();
			if (achievementElement.MissionType == AchievementType_E.Daily)
			{
				// A daily entry whose returned step is zero or below has its progress reset to 0
				// and bReward cleared before the list is rebuilt.
				if (achievementElement.iRewardStep <= 0)
				{
					achievementElement.bReward = false;
					achievementElement.iValue = 0;
				}
				AchievementInitSetting(achievementType);
				if (EpicTales.s_Instance.myGuildId > 0)
				{
					EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
				}
			}
			else if (achievementElement.iRewardStep == achievementElement.Step)
			{
				// A mission with every step claimed is removed from the scroller directly, without
				// a rebuild. achievementElementList still holds it until the next SettingMenu.
				for (int j = 0; j < m_ReuseableScroller.Count; j++)
				{
					AchievementElement listedElement = (AchievementElement)m_ReuseableScroller[j];
					if (listedElement.Vnum == iAchievementVnum)
					{
						m_ReuseableScroller.Remove(listedElement);
					}
				}
			}
			else
			{
				// A mission with steps still left is rebuilt so its row shows the next step's
				// target and rewards.
				AchievementInitSetting(achievementType);
			}
			tabBtn[0].notiImg.gameObject.SetActive(getAchievementMissionNotifyCheck());
			tabBtn[1].notiImg.gameObject.SetActive(getAchievementDailyNotifyCheck());
			EpicTales.s_Instance.m_InfoNotifyData.setAchievementNotify();
			if (EpicTales.IsTutorial(2))
			{
				EpicTales.SetTutorial(2);
				// The guide goes on to the reward popup's close button.
				EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
			}
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
			UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(achievementElement, true);
		}
		else if (rsp.ReturnCode == 57)
		{
			// Return codes 57 and 56 each get their own translated notice. Every other failure
			// goes to ProcessError.
			DBG.Log(((ErrorCode)rsp.ReturnCode).ToString());
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4192));
			EpicTales.s_Instance.bAchievementNotice = true;
		}
		else if (rsp.ReturnCode == 56)
		{
			DBG.Log(((ErrorCode)rsp.ReturnCode).ToString());
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4193));
			EpicTales.s_Instance.bAchievementNotice = true;
		}
		else
		{
			NetworkMgr.Instance.ProcessError(rsp);
			DBG.Log(rsp.ReturnCode);
			EpicTales.s_Instance.bAchievementNotice = true;
		}
	}

	/// <summary>
	/// An entry is claimable when its completed steps, iValue / GiveValue in integer division,
	/// exceed its claimed steps. Example: iValue 25, GiveValue 10 gives 2, so it is claimable while
	/// iRewardStep is 0 or 1. GiveValue must be nonzero.
	/// </summary>
	public bool getAchievementMissionNotifyCheck()
	{
		List<int> list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			AchievementElement achievementElement = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]];
			if (achievementElement.MissionType != AchievementType_E.Mission)
			{
				continue;
			}
			if (achievementElement.iValue / achievementElement.GiveValue > achievementElement.iRewardStep)
			{
				return true;
			}
		}
		return false;
	}

	public bool getAchievementDailyNotifyCheck()
	{
		List<int> list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			AchievementElement achievementElement = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[list[i]];
			if (achievementElement.MissionType != AchievementType_E.Daily)
			{
				continue;
			}
			if (achievementElement.iValue / achievementElement.GiveValue > achievementElement.iRewardStep)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing when offline or while a chain is already flagged. The flag is set before the
	/// coroutine starts, so repeated taps are ignored.
	/// </summary>
	public void GetAllAchievementItem()
	{
		if (NetworkMgr.IsConnected() && !bAllAchievement)
		{
			EpicTales.s_Instance.bAchievementNotice = false;
			bAllAchievement = true;
			StartCoroutine(CoAllAchievement());
		}
	}

	/// <summary>
	/// Each run claims the first claimable entry in achievementElementList, waits, then starts a
	/// fresh run and ends itself, because a successful claim may rebuild the list. The chain ends
	/// when a pass finds nothing claimable or a request fails. The flags stay set across restarts.
	/// </summary>
	private IEnumerator CoAllAchievement()
	{
		for (int j = 0; j < achievementElementList.Count; j++)
		{
			AchievementElement awardCheck = achievementElementList[j];
			if (awardCheck.iValue / awardCheck.GiveValue <= awardCheck.iRewardStep)
			{
				continue;
			}
			// rewardList is indexed by iRewardStep, which gives the rewards of the next unclaimed
			// step.
			List<AchievementRewardData> list = awardCheck.rewardList[awardCheck.iRewardStep].rewardDataList;
			for (int k = 0; k < list.Count; k++)
			{
				// If the step grants a soul stone while that inventory already holds 200 or more,
				// the whole chain stops before any request is sent.
				if (TYPE_COMMON.FindType(list[k].RewardType) == eItemKind.SoulStone && EpicTales.s_Instance.soulStoneInven.Count >= 200)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
					UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
					EpicTales.s_Instance.bAchievementNotice = true;
					bAllAchievement = false;
					yield break;
				}
			}
			Response<List<SvrRewardItem>, int, int, float> rsp = NetConnectionExtension.SendOPREncrypted<List<SvrRewardItem>, int, int, float>(NetworkMgr.GameServer, "sendAchievenemt", awardCheck.Vnum);
			yield return rsp.WaitUntilDoneWithLoadingBar();
			if (rsp.IsSucceeded)
			{
				for (int i = 0; i < rsp.Result1.Count; i++)
				{
					EpicTales.s_Instance.AddRewardItemToInven(rsp.Result1[i]);
					DBG.Log("sendAchievenemt Vnum : " + rsp.Result1[i].Vnum);
				}
				EpicTales.s_Instance.m_InfoNotifyData.setNotify();
				awardCheck.iRewardStep = rsp.Result2;
				DBG.Log("Reward Step : " + rsp.Result2);
				EpicTales.s_Instance.SetLordExp(awardCheck.LordExp);
				EpicTales.s_Instance.SyncBlackStoneFromServer(rsp.Result3, rsp.Result4);
				MainUserInfo.sInstance.SetUserInfo();
				if (awardCheck.MissionType == AchievementType_E.Daily)
				{
					if (awardCheck.iRewardStep <= 0)
					{
						awardCheck.bReward = false;
						awardCheck.iValue = 0;
					}
					AchievementInitSetting(achievementType);
					if (EpicTales.s_Instance.myGuildId > 0)
					{
						EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
					}
				}
				else if (awardCheck.iRewardStep == awardCheck.Step)
				{
					for (int l = 0; l < m_ReuseableScroller.Count; l++)
					{
						AchievementElement achievementElement = (AchievementElement)m_ReuseableScroller[l];
						if (achievementElement.Vnum == awardCheck.Vnum)
						{
							m_ReuseableScroller.Remove(achievementElement);
						}
					}
				}
				else
				{
					AchievementInitSetting(achievementType);
				}
				tabBtn[0].notiImg.gameObject.SetActive(getAchievementMissionNotifyCheck());
				tabBtn[1].notiImg.gameObject.SetActive(getAchievementDailyNotifyCheck());
				EpicTales.s_Instance.m_InfoNotifyData.setAchievementNotify();
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
				UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(awardCheck, false);
				// Each reward popup stays up for one second and is hidden before the next claim
				// starts.
				yield return new WaitForSeconds(1f);
				UIManager.s_Instance.HidePopup(POPUPNAME_E.AchievementRewardPopup);
				StartCoroutine(CoAllAchievement());
				yield break;
			}
			if (rsp.ReturnCode == 57)
			{
				DBG.Log(((ErrorCode)rsp.ReturnCode).ToString());
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4192));
				EpicTales.s_Instance.bAchievementNotice = true;
				bAllAchievement = false;
				yield break;
			}
			if (rsp.ReturnCode == 56)
			{
				DBG.Log(((ErrorCode)rsp.ReturnCode).ToString());
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4193));
				EpicTales.s_Instance.bAchievementNotice = true;
				bAllAchievement = false;
				yield break;
			}
			NetworkMgr.Instance.ProcessError(rsp);
			DBG.Log(rsp.ReturnCode);
			EpicTales.s_Instance.bAchievementNotice = true;
			bAllAchievement = false;
			// Leaves the loop so the run ends without trying later entries.
			break;
		}
		// Reached when a pass finds nothing left to claim, which ends the chain.
		EpicTales.s_Instance.bAchievementNotice = true;
		bAllAchievement = false;
	}
}
