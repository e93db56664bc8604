/*
 * Shows the player's next quest in a two-tab popup, and lets them either jump to the menu where
 * the quest is played or claim its reward from the server. SettingPopup caches the quest element
 * keyed one past the current quest step, and every later method reads that cached element.
 * Claiming runs local checks first. It then starts a coroutine that sends the quest Vnum, stores
 * the returned items and new step, and calls RefreshPopup to advance or hide the popup. The
 * bAdventure flag, set in SettingPopup, decides whether the adventure menu or the main menu has
 * its quest button, icon and alarm updated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class QuestPopup : MonoBehaviour
{
	public Text title;
	/// <summary>
	/// Fixed reward slots; SettingItemList fills them in order and hides any slot past the quest's
	/// reward count.
	/// </summary>
	public AchievementRewardItem[] itemList;

	public GameObject infoObj;
	public GameObject rewardObj;

	public GameObject directBtn;
	public GameObject getRewardBtn;

	public Image infoTabImage;
	public Image rewardTabImage;
	
	public Sprite enableTabSprite;
	public Sprite disableTabSprite;

	/// <summary>
	/// Set by SettingPopup; it is null until that has run, which ClickGetRewardBtn checks for.
	/// </summary>
	QuestElement questElement;
	/// <summary>
	/// Kept so that later refreshes, which take no argument, update the same menu that SettingPopup
	/// was told to use.
	/// </summary>
	bool bAdventure;

	public void SettingPopup(bool adventure = false)
	{
		bAdventure = adventure;
		// The entry shown is the one keyed one past the current step: with m_iQuestStep at 3 the
		// popup reads key 4.
		questElement = EpicTales.s_Instance.m_protoDataMgr.questElementDic[EpicTales.s_Instance.m_iQuestStep + 1];

		SetTitle();
		// The popup always opens on the info tab; the reward slots are only filled when the reward
		// tab is clicked.
		SwitchTab(true);
		RefreshBtn();
		
		if(bAdventure)
			UIManager.s_Instance.m_AdventureMenu.RefreshQuestIcon();
		else
			MainMenuBtnManager.sInstance.RefreshQuestIcon();
	}


	public void SetTitle()
	{
		title.text = Translation.GetStr(questElement.QuestNameID);
	}

	public void HidePopup()
	{
		gameObject.SetActive(false);

		if(bAdventure)
			UIManager.s_Instance.m_AdventureMenu.RefreshQuestIcon();
		else
			MainMenuBtnManager.sInstance.RefreshQuestIcon();
	}

	void SettingItemList()
	{
		List<AchievementRewardData> itemDataList = questElement.rewardList.rewardDataList;

		// Example: with four slots and two rewards, slots 0 and 1 are shown and slots 2 and 3 are
		// hidden; rewards beyond the slot count are never shown.
		for(int i = 0; i < itemList.Length; ++i)
		{
			if(i >= itemDataList.Count)
			{
				itemList[i].gameObject.SetActive(false);
				continue;
			}

			itemList[i].gameObject.SetActive(true);
			itemList[i].SettingItem(itemDataList[i].RewardType, itemDataList[i].RewardValue, false);
		}
	}

	/// <summary>
	/// The two tabs are exclusive: one content object is active and its tab gets the enabled
	/// sprite, while the other gets the disabled one.
	/// </summary>
	void SwitchTab(bool bInfo)
	{
		if(bInfo)
		{
			infoObj.SetActive(true);			
			rewardObj.SetActive(false);

			infoTabImage.sprite = enableTabSprite;
			rewardTabImage.sprite = disableTabSprite;
		}
		else
		{
			infoObj.SetActive(false);
			rewardObj.SetActive(true);

			infoTabImage.sprite = disableTabSprite;
			rewardTabImage.sprite = enableTabSprite;
		}
	}


	void RefreshBtn()
	{
		bool bComplete = false;
		// Reaching or passing MaxValue counts as complete, matching the check in
		// ClickGetRewardBtn.
		if(questElement.iValue >= questElement.MaxValue)
			bComplete = true;

		// Exactly one of the two buttons is visible: the go-to button while progress is short of
		// MaxValue, and the claim button once it is reached.
		if(bComplete)
		{
			directBtn.SetActive(false);
			getRewardBtn.SetActive(true);
		}
		else
		{
			directBtn.SetActive(true);
			getRewardBtn.SetActive(false);
		}
	}


	/// <summary>
	/// Called after a reward is claimed, once m_iQuestStep holds the server's new step. When the
	/// step has reached the number of quest entries, the quest button and the popup are hidden and
	/// the alarm is not updated.
	/// </summary>
	public void RefreshPopup()
	{
		//최대까지 깻다면 보상버튼 비활성화하고 더이상의 퀘스트를 보여주지않는다.
		if(EpicTales.s_Instance.m_iQuestStep >= EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count)
		{
			if(bAdventure)
				UIManager.s_Instance.m_AdventureMenu.questBtn.gameObject.SetActive(false);
			else
				MainMenuBtnManager.sInstance.questBtn.gameObject.SetActive(false);

			this.HidePopup();
			return;
		}
		//아직안깻으면 보상버튼 활성화
		else
		{
			if(bAdventure)
				UIManager.s_Instance.m_AdventureMenu.questBtn.gameObject.SetActive(true);
			else
				MainMenuBtnManager.sInstance.questBtn.gameObject.SetActive(true);			
		}

		// Only an open popup loads the next quest here; a hidden popup keeps its old element until
		// SettingPopup is called.
		if(gameObject.activeSelf)
			SettingPopup(bAdventure);

		if(bAdventure)
			UIManager.s_Instance.m_AdventureMenu.SetQuestAlarm();
		else
			MainMenuBtnManager.sInstance.SetQuestAlarm();
	}



	public void ClickInfoTab()
	{
		SwitchTab(true);
	}

	public void ClickRewardTab()
	{
		SwitchTab(false);
		SettingItemList();
	}
	

	/// <summary>
	/// Routes by quest Vnum to the menu where the quest can be progressed; a Vnum that matches no
	/// branch does nothing. In the adventure branches, the admission menu is shown and set up
	/// first. The adventure menu is then shown, with its kind and act number assigned before its
	/// SettingMenu call.
	/// </summary>
	public void ClickDirectBtn()
	{
		// 1, 5, 7, 9 입장의 탑
		if(questElement.Vnum == 1 || questElement.Vnum == 5 || questElement.Vnum == 7 || questElement.Vnum == 9)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			// Each adventure branch picks its own act number: 0 here, and 15, 1, 2 and 16 in the
			// branches below.
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
			UIManager.s_Instance.m_AdventureMenu.currentActNum = 0;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 4, 24, 6, 22, 10, 14, 27, 11, 18 영웅 장착
		else if(questElement.Vnum == 4 || questElement.Vnum == 24 || questElement.Vnum == 6 || questElement.Vnum == 22 || questElement.Vnum == 10 || questElement.Vnum == 14 || questElement.Vnum == 27 || questElement.Vnum == 11 || questElement.Vnum == 18)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
			UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.Have);
		}
		// 2 소환
		else if(questElement.Vnum == 2)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
			UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Summon;
			UIManager.s_Instance.m_ShopMenu.SettingMenu();

		}
		// 3 20 휴식의동굴
		else if(questElement.Vnum == 3 || questElement.Vnum == 20)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);	
			UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
		}
		// 8 길드
		else if(questElement.Vnum == 8)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.CooperativeMenu);
			UIManager.s_Instance.m_CooperativeMenu.SettingMenu();
			UIManager.s_Instance.m_CooperativeMenu.ClickMenuBtn(1);
		}
		// 12 13 대모험의탑
		else if(questElement.Vnum == 12 || questElement.Vnum == 13)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
			
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
			UIManager.s_Instance.m_AdventureMenu.currentActNum = 15;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 15 16 17 진화의탑
		else if(questElement.Vnum == 15 || questElement.Vnum == 16 || questElement.Vnum == 17)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
			
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
			UIManager.s_Instance.m_AdventureMenu.currentActNum = 1;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 21 23 26 28 균형의탑
		else if(questElement.Vnum == 21 || questElement.Vnum == 23 || questElement.Vnum == 26 || questElement.Vnum == 28)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
			
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
			UIManager.s_Instance.m_AdventureMenu.currentActNum = 2;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 30 아이템 제작
		else if(questElement.Vnum == 30)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
			
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			// No act number is set here, so currentActNum keeps whatever value the adventure menu
			// last held.
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureNormal;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 19
		else if(questElement.Vnum == 19)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
			UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

			UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
			UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
			UIManager.s_Instance.m_AdventureMenu.currentActNum = 16;
			UIManager.s_Instance.m_AdventureMenu.SettingMenu();
		}
		// 29
		else if(questElement.Vnum == 29)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
			UIManager.s_Instance.m_AbyssMenu.SettingMenu();
		}
		// 25
		else if(questElement.Vnum == 25)
		{
			UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
			UIManager.s_Instance.m_HeroSelectCanvas.ClickHeroCompose();
		}
	}

	/// <summary>
	/// The checks run in order, and each failure shows a notice and stops: no cached element, Vnum
	/// not a key in the table, progress below MaxValue, then all steps done. If every check passes
	/// but the network is not connected, nothing happens and no notice is shown.
	/// </summary>
	public void ClickGetRewardBtn()
	{
		if(questElement == null)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4422));
			return;
		}

		if(!EpicTales.s_Instance.m_protoDataMgr.questElementDic.ContainsKey(questElement.Vnum))
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4422));
			return;
		}

		// 최대값이 도달하지 않았다
		if(questElement.iValue < questElement.MaxValue)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4420));
			return;
		}

		//최대까지 깻다
		if(EpicTales.s_Instance.m_iQuestStep >= EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4421));
			return;
		}


		// 보상 획득 메시지 
		if(NetworkMgr.IsConnected())
			StartCoroutine(CoGetQuestReward());
	}


	/// <summary>
	/// Sends the quest's Vnum and waits behind the loading bar; Result1 is the list of reward items
	/// and Result2 is the new quest step.
	/// </summary>
	IEnumerator CoGetQuestReward()
	{
		var transaction = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, int>("sendQuest", questElement.Vnum);
		yield return transaction.WaitUntilDoneWithLoadingBar();

		if(transaction.IsSucceeded)
		{
			for(int i = 0; i < transaction.Result1.Count; ++i)
			{
				EpicTales.s_Instance.AddRewardItemToInven(transaction.Result1[i]);
				DBG.Log("sendQuestReward Vnum : " + transaction.Result1[i].Vnum);
			}

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup, false);
			UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(transaction.Result1, false);
			// The step must be stored before RefreshPopup runs, because RefreshPopup compares it
			// with the table size and SettingPopup reads the element at step + 1.
			EpicTales.s_Instance.m_iQuestStep = transaction.Result2;
			this.RefreshPopup();
		}
		else if(transaction.ReturnCode == 56)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4420));
		}
		else if(transaction.ReturnCode == 57)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4421));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(transaction);
			DBG.Log(transaction.ReturnCode);
		}
	}


}
