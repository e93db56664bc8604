/*
 * Drives the hero management screen. It keeps a filtered list of the player's heroes, built from
 * EpicTales' global hero list, and tracks the selected hero by both its index and its hero number.
 * For that hero it repaints the model view, the grade stars, the soul stone gauge, the equipment
 * buttons and the tabbed right-hand panel. SettingMenu and ReSetting are the two refresh paths
 * that nearly every action ends in, and SettingHaveHeroDic must run before any index lookup
 * because it rebuilds the list the index points into. Waking, evolving, promoting, training and
 * stone exchange each check their conditions, start a coroutine that sends a server request, copy
 * the returned values into the hero and refresh the screen; most of them also re-sort, rebuild and
 * find the hero again by number. Update turns a held press into horizontal drag deltas for the
 * hero model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Common;

/// <summary>
/// Screen controller derived from UIMenu. Inspector fields wire up the UI pieces, and private flags
/// stop grade-up, promotion, training and reincarnation requests from being sent again while one is
/// still waiting for the server.
/// </summary>
public class HeroPlaceMenuManager : UIMenu
{
	/// <summary>
	/// Shows the selected hero's model. It receives the hero number on each selection change, the
	/// drag deltas from Update, and animation triggers.
	/// </summary>
	public HeroPlaceSubMenuInfo m_HeroPlaceSubMenuInfo;

	public HeroPlaceBaseInfo m_HeroPlaceBaseInfo;

	/// <summary>
	/// Lock overlays whose active state is set once in Start from adventure progress. SettingMenu
	/// and ReSetting read mg_LevelUpBtnLock's state to decide whether the level-up alarm may show.
	/// </summary>
	public GameObject mg_LevelUpBtnLock;
	public GameObject mg_TrainingBtnLock;

	public Text mt_HeroPower;

	public HeroPlaceHeroAbilityInfo m_HeroPlaceHeroAbilityInfo;
	public GameObject mg_HeroStoryInfo;

	public HeroPlaceTrainingBtn m_HeroPlaceTrainingBtn;

	public GameObject mg_WakeUpBtn;
	public GameObject mg_ReincarnationBtn;

	public Text mt_ReincarnationName;

	public GameObject mg_HeroEquip;
	/// <summary>
	/// Indexed in step with the selected hero's equipSlot array, so it must not hold more buttons
	/// than the hero has slots.
	/// </summary>
	public HeroPlaceEquipBtn[] m_EquipBtn;

	public GameObject mg_SoulStoneNotifyIcon;

	/// <summary>
	/// mi_HeroGage's fillAmount shows soul stone progress toward the next grade, and
	/// HeroGageSetting moves mt_HeroGageLight along the filled edge.
	/// </summary>
	public Image mi_HeroGage;
	public Transform mt_HeroGageLight;

	public Text mt_SoulStone;

	public GameObject mg_HeroUpgradeBtn;

	/// <summary>
	/// Anchor points for the floating stat texts shown after training. coAbilityTextEff picks one
	/// distinct anchor per stat, so there must be at least as many anchors as stats with a positive
	/// gain.
	/// </summary>
	public Transform[] mt_AbilityTextEffGrid;
	/// <summary>
	/// Seconds waited between spawning successive stat texts, 0.05 by default.
	/// </summary>
	public float mf_AbilityEffDelayTime = 0.05f;

	/// <summary>
	/// Heroes the screen can page through, rebuilt by SettingHaveHeroDic from EpicTales' list.
	/// Every read of mi_SelectBaseObjIndex indexes into this list, so after a rebuild the index has
	/// to be searched for again.
	/// </summary>
	[HideInInspector]
	public List<BaseObj> mlst_BaseObj = new List<BaseObj>();

	[HideInInspector]
	public List<BaseObj> mlst_HaveBaseObj = new List<BaseObj>();

	public Sprite[] msp_InfoBtns;

	/// <summary>
	/// Right tab buttons, paired by index with mg_RightBtnLock. Entries from index 2 up are
	/// disabled and locked for a hero that is not yet woken but holds soul stones.
	/// </summary>
	public ButtonSound[] m_RightBtns;

	public GameObject[] mg_RightBtnLock;

	public GameObject[] mg_RightEquipMenu;

	/// <summary>
	/// The right panels and mg_SelectSubMenuBtn below are both indexed by casting
	/// HeroPlaceRightMenu_E, so both arrays follow the enum's order and have equal length.
	/// </summary>
	public GameObject[] mg_RightMenu;
	/// <summary>
	/// One star object per grade. GradeStarUpdate shows the first m_iGrade of them, e.g. grade 3
	/// turns on stars 0 to 2.
	/// </summary>
	public GameObject[] mg_GradeStar;

	public GameObject[] mg_SelectSubMenuBtn;

	/// <summary>
	/// Hero number of the selection. It is kept alongside the index so the same hero can be found
	/// again after the list is re-sorted or rebuilt.
	/// </summary>
	public int mi_SelectHeroVnum;

	/// <summary>
	/// Position of the selected hero in mlst_BaseObj; it stays valid only until the list is
	/// rebuilt.
	/// </summary>
	int mi_SelectBaseObjIndex;

	/// <summary>
	/// Tab currently shown on the right. RightSubMenu sets it and ReSetting re-applies it.
	/// </summary>
	public HeroPlaceRightMenu_E m_NowRightSubMenu;

	/// <summary>
	/// Mouse x from the previous drag frame; the difference to the current x is what HeroMoving
	/// receives.
	/// </summary>
	float mf_OldControlValue;

	/// <summary>
	/// Becomes true once a press has lasted mf_Time. While it is set, ClickHero ignores taps, so a
	/// drag does not also trigger an animation.
	/// </summary>
	bool mb_DrageState = false;

	/// <summary>
	/// mb_StartDrageStayTime is set by Drag and cleared on mouse release. mf_Frame counts the
	/// seconds held and is clamped at mf_Time, 0.15 seconds, once dragging has begun.
	/// </summary>
	bool mb_StartDrageStayTime = false;
	float mf_Frame = 0.0f;
	float mf_Time = 0.15f;

	bool mb_ViewEquipInven = false;

	[HideInInspector]
	public eInvenSlot m_SelectHeroEquip;

	[HideInInspector]
	public long m_SelectEquipKey;
	ProtoEquip m_SelectEquip;

	/// <summary>
	/// This flag and the three below are raised before their coroutine starts and lowered at its
	/// end after every result branch, so a second tap while a request is pending returns early.
	/// </summary>
	bool mb_HeroUpgradeState = false;

	bool mb_ClickGrade = false;
	bool mb_SendTraining = false;
	bool mb_SendAvatarReincarnation = false;

	/// <summary>
	/// Loaded on first use by setAbilityTextEff and reused after that.
	/// </summary>
	GameObject mg_AbilityTextEffPrefab;

	public GameObject mg_GradeUpEffPrefab;
	/// <summary>
	/// A single instance created lazily from mg_GradeUpEffPrefab in HeroGageSetting. It is shown
	/// while the soul stone notify icon is shown and hidden in OnDisable.
	/// </summary>
	GameObject mg_GradeUpEff;

	/// <summary>
	/// Stat text objects spawned by coAbilityTextEff, kept so DestroyAbilityEff can remove them
	/// when the hero changes or the menu is disabled.
	/// </summary>
	List<GameObject> mlst_AbilityEffObj = new List<GameObject>();

	/// <summary>
	/// Stat gains of the latest training, keyed by stat type and already formatted as text.
	/// GetAbility fills it and coAbilityTextEff copies it before use.
	/// </summary>
	Dictionary<eAbilityType, string> m_TrainingAbilityDic = new Dictionary<eAbilityType, string>();

	bool mb_TrainingDelay = false;
	float mf_TrainingFrame = 0.0f;
	/// <summary>
	/// Arguments of the pending training request, stored by ClickHeroTrainning for coHeroTraining
	/// to send. A slot of -1 skips SetProductionTrainingInfo on success.
	/// </summary>
	int mi_TrainingCount = 0;
	int mi_TrainingSlot = -1;

	/// <summary>
	/// Decides whether coHeroGradeUp treats Result3 as the new soul stone count or as the number of
	/// rank stones to remove from the inventory.
	/// </summary>
	bool mb_UseSeed = false;

	/// <summary>
	/// Shown when level-up is unlocked and the hero's level is below GetRealMaxLevel.
	/// </summary>
	public GameObject mg_HeroLevelUpAlram;

	public void HideMenu()
	{
	}

	/// <summary>
	/// Shows or hides this menu and the shared background together, so the two stay in step.
	/// </summary>
	public void MenuConceal(bool st)
	{
		gameObject.SetActive(st);
		UIManager.s_Instance.mg_HeroPlaceBg.SetActive(st);
	}

	/// <summary>
	/// The lock overlays are set once here from adventure clear checks on VillageAltar_1001. The
	/// refresh methods in this class do not evaluate them again.
	/// </summary>
	void Start()
	{
		mg_LevelUpBtnLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(BuildSlot.VillageAltar_1001, 1001_04));
		mg_TrainingBtnLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(BuildSlot.VillageAltar_1001, 1001_03));
	}

	/// <summary>
	/// Full refresh that keeps the current hero, followed by the model setup for that hero number.
	/// </summary>
	public void ReViewSetting()
	{
		SettingMenu(true, 0);
		m_HeroPlaceSubMenuInfo.Setting(mi_SelectHeroVnum);
	}

	/// <summary>
	/// With refresh false it re-sorts EpicTales' hero list and selects the entry at SelectIndex.
	/// With refresh true it keeps the order and relocates mi_SelectHeroVnum in the rebuilt list.
	/// Either way the whole screen is then repainted.
	/// </summary>
	public void SettingMenu(bool refresh = false, int SelectIndex = 0)
	{
		if (!refresh) EpicTales.s_Instance.SortNowSelectHero();
		
		// With no owned heroes nothing is drawn and the selection is left as it was.
		if (EpicTales.s_Instance.mlst_BaseObj.Count <= 0) return;

		if (!refresh)
		mi_SelectBaseObjIndex = SelectIndex;

		if (UIManager.s_Instance.m_HeroPlaceRaceInfoPopup != null)
			UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.gameObject.SetActive(false);
		
		SettingHaveHeroDic();
		// Filtering can also empty the list, for instance when the selected hero has grade 0 and
		// no unwoken hero holds soul stones; returning here keeps the index from being used on an
		// empty list.
		if (mlst_BaseObj.Count <= 0) return;

		if (!refresh)
		{
			// SelectIndex is used without a range check, so it must be a valid index into the
			// filtered list.
			mi_SelectHeroVnum = mlst_BaseObj[mi_SelectBaseObjIndex].heroElement.heroID;
			m_HeroPlaceSubMenuInfo.Setting(mi_SelectHeroVnum);
		}
		else
		{
			// If the stored hero number is no longer in the list, the old index is kept.
			int index = 0;
			for (int IsBaseObj = 0; IsBaseObj < mlst_BaseObj.Count; IsBaseObj++)
			{
				if (mlst_BaseObj[IsBaseObj].m_iVnum == mi_SelectHeroVnum)
				{
					mi_SelectBaseObjIndex = index;
					break;
				}
				index++;
			}
		}

		// Reopens the equipment menu when the saved menu state says it was showing.
		if (EpicTales.s_Instance.m_SaveMenuInfo.mb_ShowEquipMenu && UIManager.s_Instance.m_HeroEquipMenu != null)
			UIManager.s_Instance.m_HeroEquipMenu.gameObject.SetActive(true);
		
		EquipSetting();

		mt_HeroPower.text = string.Format(Translation.GetStr(193), mlst_BaseObj[mi_SelectBaseObjIndex].GetBattlePower().ToString());

		{
			// The tab choice persists through PlayerPrefs under "HeroPlaceSubMenu" and defaults to
			// HeroInfo; RightSubMenu may still redirect it.
			int Kind = PlayerPrefsMgr.LoadValueInt("HeroPlaceSubMenu", (int)HeroPlaceRightMenu_E.HeroInfo);
		
			RightSubMenu((HeroPlaceRightMenu_E)Kind);
		}

		GradeStarUpdate();
		
		HeroGageSetting();

		UpgradeBtnViewCheck();

		m_HeroPlaceBaseInfo.SettingHeroInfo(mlst_BaseObj[mi_SelectBaseObjIndex]);
		
		m_HeroPlaceTrainingBtn.SettingTrainingBtn(mlst_BaseObj[mi_SelectBaseObjIndex]);
		ReincarantionBtnSetting();

		ReSettingAbilityInfo();

		mg_HeroLevelUpAlram.SetActive(false);
		// The alarm shows only if the level-up lock is off and the hero is below its real max
		// level, e.g. level 29 against a max of 30.
		if (!mg_LevelUpBtnLock.activeSelf && mlst_BaseObj[mi_SelectBaseObjIndex].m_iHeroLevel < mlst_BaseObj[mi_SelectBaseObjIndex].GetRealMaxLevel())
			mg_HeroLevelUpAlram.SetActive(true);
	}

	/// <summary>
	/// Loads and instantiates the race popup on the first request, caches it on UIManager and
	/// reuses that instance afterward.
	/// </summary>
	public void ShowHeroPlaceRaceInfoPopup(eHeroRace race)
	{
		if (UIManager.s_Instance.m_HeroPlaceRaceInfoPopup == null)
		{
			GameObject RaceInfoPopup = BundleResources.Load<GameObject>("Prefabs/UI/Menu/HeroPlaceRaceInfoPopup");
			GameObject RaceInfoPopupInst = (GameObject)Instantiate(RaceInfoPopup, Vector3.zero, Quaternion.identity);

			UIManager.s_Instance.m_HeroPlaceRaceInfoPopup = RaceInfoPopupInst.GetComponent<HeroPlaceRaceInfoPopup>();
		}

		UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.gameObject.SetActive(true);
		UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.SettingPopup(race, false);
	}

	void NotifyCheck()
	{
	}

	/// <summary>
	/// Shows the promotion button only when the hero's upgrade is below 6 and each of its first
	/// three equipment slots has reached the length of its EquipUpgradeInfoList. On the Solidarity
	/// tab the button is left as RightSubMenu set it.
	/// </summary>
	void UpgradeBtnViewCheck()
	{
		if (m_NowRightSubMenu == HeroPlaceRightMenu_E.Solidarity)
			return;

		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];

		mg_HeroUpgradeBtn.SetActive(false);

		// Example: upgrade 6 returns with the button hidden. Upgrade 4 with slot totals 10, 10 and
		// 9 against list sizes of 10 returns at the third slot, also hidden.
		if (bo.m_iUpgrade >= 6)
			return;

		for (int EquipIdx = 0; EquipIdx < 3; ++EquipIdx)
		{
			EquipElement ee = bo.equipSlot[EquipIdx].equipElement;
			if (bo.equipSlot[EquipIdx].totalUpgrade < ee.EquipUpgradeInfoList.Count)
				return;
		}

		mg_HeroUpgradeBtn.SetActive(true);
	}

	void EquipSetting()
	{
		// Each button gets its slot and the owning hero; the loop count follows m_EquipBtn's
		// length.
		for (int EquipCount = 0; EquipCount < m_EquipBtn.Length; EquipCount++)
		{
			m_EquipBtn[EquipCount].SettingEquip(mlst_BaseObj[mi_SelectBaseObjIndex].equipSlot[EquipCount], mlst_BaseObj[mi_SelectBaseObjIndex]);
		}
	}

	/// <summary>
	/// Rebuilds mlst_BaseObj in EpicTales' list order, keyed to the grade of the currently selected
	/// hero. If that hero is at grade 0 or is not found, the list keeps heroes not above grade 0,
	/// except grade-0 heroes with no soul stones. If it is above grade 0, the list keeps every hero
	/// above grade 0. The two groups never mix, so paging stays within woken or unwoken heroes.
	/// </summary>
	void SettingHaveHeroDic()
	{
		mlst_BaseObj.Clear();

		int SelectHeroVnum = mi_SelectHeroVnum;
		int SelectHeroGrade = 0;

		for (int HaveHero = 0; HaveHero < EpicTales.s_Instance.mlst_BaseObj.Count; HaveHero++)
		{
			if (SelectHeroVnum == EpicTales.s_Instance.mlst_BaseObj[HaveHero].m_iVnum)
			{
				SelectHeroGrade = EpicTales.s_Instance.mlst_BaseObj[HaveHero].m_iGrade;
				break;
			}
		}

		for (int MyHero = 0; MyHero < EpicTales.s_Instance.mlst_BaseObj.Count; MyHero++)
		{
			BaseObj bo = EpicTales.s_Instance.mlst_BaseObj[MyHero];

			if (SelectHeroGrade <= 0)
			{
				if (bo.m_iGrade == 0 && bo.m_iSoulStone <= 0)
				{
					continue;
				}

				if (bo.m_iGrade > 0)
				{
					continue;
				}

				mlst_BaseObj.Add(bo);
			}	
			else
			{
				if (bo.m_iGrade == 0)
					continue;

				mlst_BaseObj.Add(bo);
			}
		}
	}

	/// <summary>
	/// Lighter refresh than SettingMenu: it neither rebuilds nor re-sorts the list and trusts
	/// mi_SelectBaseObjIndex, so callers that changed the list must relocate the index first. A
	/// vnum of -1 means the current selection.
	/// </summary>
	public void ReSetting(int vnum = -1)
	{
		if (vnum == -1)
			vnum = mi_SelectHeroVnum;

		if (m_HeroPlaceHeroAbilityInfo.gameObject.activeSelf)
			m_HeroPlaceHeroAbilityInfo.SettingAbility(mlst_BaseObj[mi_SelectBaseObjIndex]);
		
		m_HeroPlaceSubMenuInfo.Setting(vnum);

		// Stats are recomputed before the power text and the panels read them.
		mlst_BaseObj[mi_SelectBaseObjIndex].SetUpdateCharStat();

		mt_HeroPower.text = string.Format(Translation.GetStr(193), mlst_BaseObj[mi_SelectBaseObjIndex].GetBattlePower().ToString());

		RightSubMenu(m_NowRightSubMenu);
		EquipSetting();
		GradeStarUpdate();

		m_HeroPlaceBaseInfo.SettingHeroInfo(mlst_BaseObj[mi_SelectBaseObjIndex]);
		HeroGageSetting();

		UpgradeBtnViewCheck();

		m_HeroPlaceTrainingBtn.SettingTrainingBtn(mlst_BaseObj[mi_SelectBaseObjIndex]);

		ReincarantionBtnSetting();
		WakeUpBtnSetting();

		ReSettingAbilityInfo();

		// An open food popup is refreshed through ClickLevelUp, so it shows the newly selected
		// hero.
		if (UIManager.s_Instance.m_HeroPlaceFoodPopup != null && UIManager.s_Instance.m_HeroPlaceFoodPopup.gameObject.activeSelf)
			ClickLevelUp();

		mg_HeroLevelUpAlram.SetActive(false);
		if (!mg_LevelUpBtnLock.activeSelf && mlst_BaseObj[mi_SelectBaseObjIndex].m_iHeroLevel < mlst_BaseObj[mi_SelectBaseObjIndex].GetRealMaxLevel())
			mg_HeroLevelUpAlram.SetActive(true);
	}

	void ReincarantionBtnSetting()
	{
		mg_ReincarnationBtn.SetActive(false);
	}

	/// <summary>
	/// The wake-up button is shown for heroes at grade 0 or below and hidden once they are woken.
	/// </summary>
	void WakeUpBtnSetting()
	{
		if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade <= 0)
		{
			mg_WakeUpBtn.SetActive(true);
		}
		else
		{
			mg_WakeUpBtn.SetActive(false);
		}
	}

	//플레이어의 영웅 진화 재료로 영웅의 최대 진화치 게이지가 결정된다.
	public void HeroGageSetting()
	{
		// The fill is soul stones over the seed cost of the next grade, clamped to the range 0 to
		// 1; e.g. 30 stones against a cost of 50 gives 0.6. Before waking, the cost comes from the
		// hero's startGrade entry instead of grade + 1.
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];

		if (mg_GradeUpEff == null)
		{
			// Created once and kept for later calls.
			mg_GradeUpEff = (GameObject)Instantiate(mg_GradeUpEffPrefab, Vector3.zero, Quaternion.identity);
			mg_GradeUpEff.transform.localScale = Vector3.one;
		}
		
		float SoulStoneMaxValue = 0;
		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[bo.m_iVnum];
		IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);

		int SoulStoneValue = bo.m_iSoulStone;

		int RankStoneCount = EpicTales.s_Instance.getHaveRankStoneCount(bo.heroElement.heroRank);

		// This branch runs while a next grade exists within endGrade. At endGrade the text reads
		// stones/MAX instead.
		if (he.endGrade >= bo.m_iGrade + 1)//Soulstone
		{
			int NeedRankStoneCount = 0;

			int EvolRank = 0;
			if (bo.m_iGrade <= 0)
			{
				NeedRankStoneCount = evoDic[he.startGrade].Seed;
			}
			else
			{
				NeedRankStoneCount = evoDic[bo.m_iGrade + 1].Seed;
				// Evolution stones are required only above grade 0. EvolRank stays 0 before
				// waking, so at that point only soul stones can light the notify icon.
				EvolRank = evoDic[bo.m_iGrade + 1].EvolStone;
			}

			mt_SoulStone.text = string.Format("{0}/{1}", SoulStoneValue, NeedRankStoneCount);

			// The counts are cast to float so that 30 over 50 yields 0.6 rather than 0.
			SoulStoneMaxValue = (float)SoulStoneValue / (float)NeedRankStoneCount;

			// The icon lights when soul stones cover the cost, or when held rank stones cover a
			// nonzero evolution stone cost even with too few soul stones.
			if (SoulStoneValue >= NeedRankStoneCount || (EvolRank > 0 && RankStoneCount >= EvolRank))
				mg_SoulStoneNotifyIcon.SetActive(true);
			else
				mg_SoulStoneNotifyIcon.SetActive(false);
		}
		else//gradestar
		{
			mg_SoulStoneNotifyIcon.SetActive(false);
			mt_SoulStone.text = string.Format("{0}/MAX", SoulStoneValue);
			// Zeroing the count skips the light positioning below. SoulStoneMaxValue is still 0
			// here, so the gauge empties and the light hides.
			SoulStoneValue = 0;
		}
		
		mg_GradeUpEff.SetActive(mg_SoulStoneNotifyIcon.activeSelf);
		
		// The light shows only for a partly filled gauge; a full or empty gauge hides it.
		if (SoulStoneMaxValue >= 1.0f)
		{
			SoulStoneMaxValue = 1.0f;

			mt_HeroGageLight.gameObject.SetActive(false);
		}
		else if (SoulStoneMaxValue <= 0.0f)
		{
			SoulStoneMaxValue = 0.0f;

			mt_HeroGageLight.gameObject.SetActive(false);
		}
		else
		{
			mt_HeroGageLight.gameObject.SetActive(true);
		}

		mi_HeroGage.fillAmount = SoulStoneMaxValue;

		// The light follows the fill: x moves 50 per unit of fill up to 0.62 and then stops, while
		// y moves 160 per unit. At fill 0.6, x = -102 + 30 = -72 and y = -230 + 96 = -134. At fill
		// 0.8, x = -102 + 31 = -71 and y = -230 + 128 = -102.
		if (SoulStoneValue > 0)
		{
			mi_HeroGage.color = Color.white;

			float fx = -102.0f;
			float fy = -230.0f;
			float LenX = 160.0f;
			float LenY = 50.0f;
			float fMaxPercent = 0.62f;

			if (mi_HeroGage.fillAmount < fMaxPercent)
			{
				mt_HeroGageLight.localPosition = new Vector3(fx + LenY * mi_HeroGage.fillAmount, fy + LenX * mi_HeroGage.fillAmount, 0);
			}
			else
			{
				mt_HeroGageLight.localPosition = new Vector3(fx + LenY * fMaxPercent, fy + LenX * mi_HeroGage.fillAmount, 0);
			}
		}
	}

	public void ReSettingAbilityInfo()
	{
		// Recomputes stats and the power text, and refreshes the ability panel only if it is open.
		mlst_BaseObj[mi_SelectBaseObjIndex].SetUpdateCharStat();
		mt_HeroPower.text = string.Format(Translation.GetStr(193), mlst_BaseObj[mi_SelectBaseObjIndex].GetBattlePower().ToString());

		if (m_HeroPlaceHeroAbilityInfo.gameObject.activeSelf) m_HeroPlaceHeroAbilityInfo.SettingAbility(mlst_BaseObj[mi_SelectBaseObjIndex]);
	}

	public void GradeStarUpdate()
	{
		for (int grade = 0; grade < mg_GradeStar.Length; grade++)
		{
			// Stars below the grade are switched on and the rest off.
			if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade > grade) mg_GradeStar[grade].SetActive(true);
			else mg_GradeStar[grade].SetActive(false);
		}
	}

	//HeroPlaceSubMenu
	public void RightSubMenu(HeroPlaceRightMenu_E kind)
	{
		// Makes every tab clickable first, so that a previous hero's locks do not linger, before
		// deciding on this hero's locks.
		for (int i = 0; i < m_RightBtns.Length; ++i)
			m_RightBtns[i].interactable = true;

		// An unwoken hero with soul stones gets the tabs from index 2 up disabled and locked, and
		// a Solidarity request falls back to HeroInfo. Any other hero has the locks removed from
		// index 1 up.
		if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade <= 0 && mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone > 0)
		{
			for (int i = 2; i < m_RightBtns.Length; ++i)
			{
				m_RightBtns[i].interactable = false;
				mg_RightBtnLock[i].SetActive(true);
			}

			if (kind == HeroPlaceRightMenu_E.Solidarity)
				kind = HeroPlaceRightMenu_E.HeroInfo;
		}
		else
		{
			for (int i = 1; i < m_RightBtns.Length; ++i)
			{
				m_RightBtns[i].interactable = true;
				mg_RightBtnLock[i].SetActive(false);
			}
		}
		

		// The possibly redirected kind is what gets stored, shown and saved.
		m_NowRightSubMenu = kind;

		for (int RightMenuCount = 0; RightMenuCount < mg_RightMenu.Length; RightMenuCount++)
		{
			mg_RightMenu[RightMenuCount].SetActive(false);
			mg_SelectSubMenuBtn[RightMenuCount].SetActive(false);
		}

		// These lookups rely on both arrays following HeroPlaceRightMenu_E's order.
		mg_SelectSubMenuBtn[(int)m_NowRightSubMenu].SetActive(true);
		mg_RightMenu[(int)m_NowRightSubMenu].SetActive(true);

		switch (m_NowRightSubMenu)
		{
			case HeroPlaceRightMenu_E.HeroInfo:
				m_SelectHeroEquip = eInvenSlot.None;
				UpgradeBtnViewCheck();
				mg_RightMenu[(int)m_NowRightSubMenu].GetComponent<HeroPlaceHeroInfo>().SettingHeroInfo(mlst_BaseObj[mi_SelectBaseObjIndex]);
				break;

			case HeroPlaceRightMenu_E.Skill:
				UpgradeBtnViewCheck();
				mg_RightMenu[(int)m_NowRightSubMenu].GetComponent<HeroPlaceSkill>().SettingSkill(mlst_BaseObj[mi_SelectBaseObjIndex]);
				break;

			// Opening Solidarity clears the soul stone notification and hides the promotion
			// button, which UpgradeBtnViewCheck then leaves alone while this tab is current.
			case HeroPlaceRightMenu_E.Solidarity:
				EpicTales.s_Instance.m_InfoNotifyData.setSoulStoneNotify(false);
				m_HeroPlaceBaseInfo.ResetSolidarityNotify();
				mg_HeroUpgradeBtn.SetActive(false);
				mg_RightMenu[(int)m_NowRightSubMenu].GetComponent<HeroPlaceSolidarity>().SettingSubMenu(mlst_BaseObj[mi_SelectBaseObjIndex], false);
				break;
		}

		// When IsTutorial(TutorialHeroPlaceEnable) is false, the tab is remembered, and opening
		// Solidarity with the adventure check passed ends the solidarity tutorial if it is still
		// flagged. Otherwise nothing is saved, and choosing Skill ends the hero place tutorial
		// only when connected; offline it shows a notice instead.
		if (!EpicTales.IsTutorial(TutorialName_e.TutorialHeroPlaceEnable))
		{
			PlayerPrefsMgr.SaveValue("HeroPlaceSubMenu", (int)m_NowRightSubMenu);

			if (kind == HeroPlaceRightMenu_E.Solidarity
				&& EpicTales.s_Instance.GetNormalAdventureClear(BuildSlot.VillageAltar_1001, 1001_05)
				&& EpicTales.IsTutorial(TutorialName_e.TutorialHeroPlaceSoliInfo)
				)
			{
				EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(TutorialName_e.TutorialHeroPlaceSoliInfo));
			}
		}
		else
		{
			if (kind == HeroPlaceRightMenu_E.Skill)
			{
				if (!NetworkMgr.IsConnected())
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
				}
				else
				{
					EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(TutorialName_e.TutorialHeroPlaceEnable));
				}
			}
		}
	}

	/// <summary>
	/// Each getter returns the component on the panel at a fixed enum index, whether or not that
	/// panel is active. getHeroPlaceSolidarity reads the panel of the current tab instead.
	/// </summary>
	public HeroPlaceHeroInfo getHeroPlaceInfo()
	{
		return mg_RightMenu[(int)HeroPlaceRightMenu_E.HeroInfo].GetComponent<HeroPlaceHeroInfo>();
	}

	public HeroPlaceEquip getHeroPlaceEquip()
	{
		return mg_RightMenu[(int)HeroPlaceRightMenu_E.Equip].GetComponent<HeroPlaceEquip>();
	}

	public HeroPlaceSkill getHeroPlaceSkill()
	{
		return mg_RightMenu[(int)HeroPlaceRightMenu_E.Skill].GetComponent<HeroPlaceSkill>();
	}

	public HeroPlaceSolidarity getHeroPlaceSolidarity()
	{
		return mg_RightMenu[(int)m_NowRightSubMenu].GetComponent<HeroPlaceSolidarity>();
	}

	public void ChoicHero(int vnum)
	{
		// A tutorial dialogue plays at step 8, or at step 7 when isResetMarathon is set.
		if (EpicTales.IsTutorial(0))
		{
			if (!EpicTales.s_Instance.isResetMarathon)
			{
				if (EpicTales.m_tutoStep == 8)
				{
					EpicTales.s_Instance.TutoDialogue(17); //검은 머리 영웅
				}
			}
			else
			{
				if (EpicTales.m_tutoStep == 7)
				{
					EpicTales.s_Instance.TutoDialogue(17); //검은 머리 영웅
				}
			}
		}

		// The list is rebuilt using the previous selection's grade and then searched for vnum. If
		// vnum is not in it, the old index stays while mi_SelectHeroVnum takes the new number.
		SettingHaveHeroDic();

		int baseObjVnum = vnum;

		for (int baseObj = 0; baseObj < mlst_BaseObj.Count; baseObj++)
		{
			if (mlst_BaseObj[baseObj].m_iVnum == baseObjVnum)
			{
				mi_SelectBaseObjIndex = baseObj;
				break;
			}
		}

		EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum = baseObjVnum;

		mi_SelectHeroVnum = vnum;

		ReSetting(vnum);

		m_HeroPlaceSubMenuInfo.Setting(vnum);
	}

	/// <summary>
	/// Steps the selection back one place with wraparound, e.g. from 0 to Count - 1. In equip mode
	/// it keeps stepping past heroes at grade 0, so the list must contain a hero above grade 0 for
	/// the loop to end. Stat texts still running are destroyed first so they do not carry over.
	/// </summary>
	public void LeftChange(bool EquipMode = false)
	{
		DestroyAbilityEff();

		if (!EquipMode)
		{
			if (mi_SelectBaseObjIndex - 1 < 0)
				mi_SelectBaseObjIndex = mlst_BaseObj.Count - 1;
			else
				mi_SelectBaseObjIndex--;
		}
		else
		{
			while (true)
			{
				if (mi_SelectBaseObjIndex - 1 < 0)
					mi_SelectBaseObjIndex = mlst_BaseObj.Count - 1;
				else
					mi_SelectBaseObjIndex--;

				if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade > 0)
					break;
			}
		}

		// The number comes from heroElement.heroID and is saved so the menu reopens on this hero.
		mi_SelectHeroVnum = mlst_BaseObj[mi_SelectBaseObjIndex].heroElement.heroID;
		EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum = mi_SelectHeroVnum;

		ReSetting(mi_SelectHeroVnum);

		// Repeats panel updates that ReSetting has already made, and also refreshes the equipment
		// menu if it is open.
		if (m_HeroPlaceHeroAbilityInfo.gameObject.activeSelf) m_HeroPlaceHeroAbilityInfo.SettingAbility(mlst_BaseObj[mi_SelectBaseObjIndex]);
		m_HeroPlaceBaseInfo.SettingHeroInfo(mlst_BaseObj[mi_SelectBaseObjIndex]);
		if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf) UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(mlst_BaseObj[mi_SelectBaseObjIndex]);
	}

	/// <summary>
	/// Mirror of LeftChange; Count - 1 wraps to 0.
	/// </summary>
	public void RightChange(bool EquipMode = false)
	{
		DestroyAbilityEff();

		if (!EquipMode)
		{
			if (mi_SelectBaseObjIndex + 1 >= mlst_BaseObj.Count)
				mi_SelectBaseObjIndex = 0;
			else
				mi_SelectBaseObjIndex++;
		}
		else
		{
			while (true)
			{
				if (mi_SelectBaseObjIndex + 1 >= mlst_BaseObj.Count)
					mi_SelectBaseObjIndex = 0;
				else
					mi_SelectBaseObjIndex++;

				if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade > 0)
					break;
			}
		}

		mi_SelectHeroVnum = mlst_BaseObj[mi_SelectBaseObjIndex].heroElement.heroID;
		EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum = mi_SelectHeroVnum;

		ReSetting(mi_SelectHeroVnum);

		if (m_HeroPlaceHeroAbilityInfo.gameObject.activeSelf) m_HeroPlaceHeroAbilityInfo.SettingAbility(mlst_BaseObj[mi_SelectBaseObjIndex]);
		m_HeroPlaceBaseInfo.SettingHeroInfo(mlst_BaseObj[mi_SelectBaseObjIndex]);
		if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf) UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(mlst_BaseObj[mi_SelectBaseObjIndex]);
	}

	public void ClickHero()
	{
		// A tap plays a random animation unless the press has already turned into a drag.
		if (mb_DrageState) return;

		m_HeroPlaceSubMenuInfo.RandomAni();
	}

	public void Update()
	{
		// After Drag, each frame adds deltaTime. Once 0.15 seconds have passed, the first such
		// frame records mouse x and sends 0, and later frames send the change in x, e.g. 480 then
		// 500 sends 20. Releasing the button resets the state and skips the rest of that frame.
		if (Input.GetMouseButtonUp(0))
		{
			if (mb_StartDrageStayTime)
			{
				mb_DrageState = false;
				mb_StartDrageStayTime = false;
				mf_Frame = 0;
				return;
			}
		}

		if (mb_StartDrageStayTime)
		{
			mf_Frame += Time.deltaTime;

			if (mf_Frame >= mf_Time)
			{
				if (!mb_DrageState)
				{
					mf_OldControlValue = Input.mousePosition.x;
					mb_DrageState = true;
				}

				// Clamping stops the timer from growing for as long as the drag lasts.
				mf_Frame = mf_Time;

				m_HeroPlaceSubMenuInfo.HeroMoving((Input.mousePosition.x - mf_OldControlValue) * 1f);
				mf_OldControlValue = Input.mousePosition.x;
			}
		}
	}

	public void Drag()
	{
		// Starts the hold timer that Update checks.
		mb_StartDrageStayTime = true;
	}

	/// <summary>
	/// Refuses with a notice while the level-up requirement is unmet. Otherwise it opens the food
	/// popup only if it is not already open and fills it for the selected hero; ReSetting calls
	/// this to refresh an open popup.
	/// </summary>
	public void ClickLevelUp()
	{
		if (!EpicTales.s_Instance.GetNormalAdventureClear(BuildSlot.VillageAltar_1001, 1001_04))
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 4));
			return;
		}

		if (UIManager.s_Instance.m_HeroPlaceFoodPopup != null)
		{
			if (!UIManager.s_Instance.m_HeroPlaceFoodPopup.gameObject.activeSelf)
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroPlaceFoodPopup);
		}
		else
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroPlaceFoodPopup);

		UIManager.s_Instance.m_HeroPlaceFoodPopup.SettingPopup(mlst_BaseObj[mi_SelectBaseObjIndex]);
	}

	public void ClickGetItem()
	{
		// Equipment panels are switched by fixed index: ClickGetItem shows panel 1, and
		// SetEquipInfo shows panel 0 after storing the chosen slot.
		for (int EquipMenu = 0; EquipMenu < mg_RightEquipMenu.Length; EquipMenu++)
		{
			if (EquipMenu == 1) mg_RightEquipMenu[EquipMenu].SetActive(true);
			else mg_RightEquipMenu[EquipMenu].SetActive(false);
		}
	}

	public void SetEquipInfo(eInvenSlot kind)
	{
		m_SelectHeroEquip = kind;

		for (int EquipMenu = 0; EquipMenu < mg_RightEquipMenu.Length; EquipMenu++)
		{
			if (EquipMenu == 0) mg_RightEquipMenu[EquipMenu].SetActive(true);
			else mg_RightEquipMenu[EquipMenu].SetActive(false);
		}
	}

	public void ClickAddOption()
	{
	}

	public void ClickEquipUpgrade()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.EquipUpgradePopup);
	}

	public void ClickEquipMenu()
	{
		// ClickEquipMenu shows right panel 2 and ClickSkillMenu shows panel 1 directly, without
		// updating m_NowRightSubMenu or the tab markers.
		for (int EquipMenu = 0; EquipMenu < mg_RightMenu.Length; EquipMenu++)
		{
			if (EquipMenu == 2) mg_RightMenu[EquipMenu].SetActive(true);
			else mg_RightMenu[EquipMenu].SetActive(false);
		}
	}

	public void ClickSkillMenu()
	{
		for (int skillMenu = 0; skillMenu < mg_RightMenu.Length; skillMenu++)
		{
			if (skillMenu == 1) mg_RightMenu[skillMenu].SetActive(true);
			else mg_RightMenu[skillMenu].SetActive(false);
		}
	}

	public void ShowAskWakeUpReincarnationPopup()
	{
		// An unwoken hero short of the startGrade seed cost gets CharacterGetStagePopup, and one
		// with enough gets the wake-up confirmation. A woken hero goes to the evolution popup.
		int SoulStone = mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone;
		int NeedSoulStone = 0;

		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum];
		IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];

		if (bo.m_iGrade <= 0)
		{
			NeedSoulStone = evoDic[he.startGrade].Seed;
			if (SoulStone < NeedSoulStone)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup);
				UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(bo);
			}
			else
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.AskWakeUpReincarnationPopup);
				UIManager.s_Instance.m_AskWakeUpReincarnationPopup.SettingPopup(bo);
			}
		}
		else
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.EvolutionPopup);
			UIManager.s_Instance.m_EvolutionPopup.SettingPopup(bo);
		}
	}

	public void ClickReincarnation()
	{
		// Soul stones are checked against the next step's cost (startGrade before waking, grade +
		// 1 after), and a shortfall opens the evolution popup instead of sending. Next come gold
		// against the grade + 1 entry, the connection and the in-flight flag.
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];
		int SoulStone = bo.m_iSoulStone;
		int NeedSoulStone = 0;

		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[bo.m_iVnum];
		IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);

		if (bo.m_iGrade <= 0)
		{
			NeedSoulStone = evoDic[he.startGrade].Seed;
		}
		else
		{
			NeedSoulStone = evoDic[bo.m_iGrade + 1].Seed;
		}

		if (SoulStone < NeedSoulStone)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.EvolutionPopup);
			UIManager.s_Instance.m_EvolutionPopup.SettingPopup(bo);
		}
		else
		{
			if (EpicTales.s_Instance.m_iGold < evoDic[bo.m_iGrade + 1].Gold)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
				return;
			}

			if (!NetworkMgr.IsConnected())
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
				return;
			}

			if (mb_SendAvatarReincarnation)
				return;
			mb_SendAvatarReincarnation = true;

			StartCoroutine("coSendAvatarReincarnation");
		}
	}

	IEnumerator coSendAvatarReincarnation()
	{
		// The hero number is captured before the wait so the hero can be found again after the
		// list is re-sorted.
		int Vnum = mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum;

		var request2 = NetworkMgr.GameServer.SendOPREncrypted<int, int, byte>(ProtoFunc.SendAvatarReincarnation, Vnum);
		yield return request2.WaitUntilDoneWithLoadingBar();
		// Result1 is the new soul stone count, Result2 the gold total and Result3 the grade. The
		// hero element is reloaded and stats recomputed before the model is recreated and the list
		// is re-sorted and rebuilt.
		if (request2.IsSucceeded)
		{
			UIManager.s_Instance.ShowReincarnationEff(mlst_BaseObj[mi_SelectBaseObjIndex]);
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone = request2.Result1;
			EpicTales.s_Instance.m_iGold = request2.Result2;
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade = request2.Result3;
			mlst_BaseObj[mi_SelectBaseObjIndex].heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[Vnum];
			mlst_BaseObj[mi_SelectBaseObjIndex].SetUpdateCharStat();

			MainMenuCharManager.sInstance.CreateChar();
			EpicTales.s_Instance.m_InfoNotifyData.setNotify(Vnum);
			GradeStarUpdate();
			EpicTales.s_Instance.SortNowSelectHero();
			SettingHaveHeroDic();

			// Finds the hero again after the rebuild, because ReSetting below reads the index.
			int index = 0;
			for (int baseObj = 0; baseObj < mlst_BaseObj.Count; baseObj++)
			{
				if (mlst_BaseObj[baseObj].m_iVnum == Vnum)
				{
					mi_SelectBaseObjIndex = index;
					break;
				}
				index++;
			}

			ReSetting(mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);

			EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.HeroReincarnation, eSummonType.Special, true, mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade, mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);

			// Achievement 13 advances when its iValue equals the new grade minus 1, e.g. iValue 4
			// with a new grade of 5.
			if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(13) && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[13].iValue == mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade - 1)
			{
				EpicTales.s_Instance.AchievementUpdate(13, 1);
			}
		}
		else if (request2.ReturnCode == 8)
		{
			// Return code 8 is handled as a gold shortfall, 12 and 48 show fixed notices, and any
			// other failure goes to ProcessError.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
		}
		else if (request2.ReturnCode == 12)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
		}
		else if (request2.ReturnCode == 48)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(194));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request2);
			DBG.Log(request2.ReturnCode);
		}

		// The flag is cleared after every branch, which allows the next request.
		mb_SendAvatarReincarnation = false;

		yield break;
	}

	public void HeroStoryView(bool st)
	{
		// Toggles the story object on the current tab's HeroPlaceHeroInfo component.
		mg_RightMenu[(int)m_NowRightSubMenu].GetComponent<HeroPlaceHeroInfo>().mg_HeroStory.SetActive(st);
	}

	public void ClickHeroStoryInfo()
	{
		// Story view and ability view exclude each other: each hides the other and toggles the
		// equipment object.
		mg_HeroStoryInfo.SetActive(true);
		m_HeroPlaceHeroAbilityInfo.gameObject.SetActive(false);
		mg_HeroEquip.SetActive(false);
	}

	public void ClickHeroAbilityView()
	{
		mg_HeroStoryInfo.SetActive(false);
		m_HeroPlaceHeroAbilityInfo.gameObject.SetActive(true);
		m_HeroPlaceHeroAbilityInfo.SettingAbility(mlst_BaseObj[mi_SelectBaseObjIndex]);
		mg_HeroEquip.SetActive(true);
	}

	public BaseObj GetSelectBaseObj()
	{
		return mlst_BaseObj[mi_SelectBaseObjIndex];
	}

	public void ClickHeroGradeUp(bool UseSeed)
	{
		// UseSeed is stored for the coroutine, which reads it after the request returns. The gold
		// cost is the startGrade entry at grade 0 and the grade + 1 entry otherwise, e.g. grade 2
		// reads evoDic[3].Gold.
		mb_UseSeed = UseSeed;
		BaseObj SelectHero = mlst_BaseObj[mi_SelectBaseObjIndex];

		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[SelectHero.m_iVnum];
		IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);

		// A hero already at endGrade gets a notice and nothing is sent.
		if (SelectHero.m_iGrade >= he.endGrade)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(32));
			return;
		}

		int SoulStone = SelectHero.m_iSoulStone;
		int NeedSoulStone = 0;

		if (SelectHero.m_iGrade <= 0)
			NeedSoulStone = evoDic[he.startGrade].Seed;
		else
			NeedSoulStone = evoDic[SelectHero.m_iGrade + 1].Seed;

		int NeedGold = 0;

		if (SelectHero.m_iGrade == 0)
			NeedGold = evoDic[he.startGrade].Gold;
		else
			NeedGold = evoDic[SelectHero.m_iGrade + 1].Gold;

		if (EpicTales.s_Instance.m_iGold < NeedGold)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			return;
		}

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		if (mb_ClickGrade)
			return;
		mb_ClickGrade = true;

		StartCoroutine("coHeroGradeUp");
	}

	IEnumerator coHeroGradeUp()
	{
		// On success, Result1 is the new grade, Result2 the gold, Result3 soul stones or consumed
		// rank stones depending on mb_UseSeed, Result4 the upgrade and Result5 the level.
		int Vnum = mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum;

		var request2 = NetworkMgr.GameServer.SendOPREncrypted<byte, int, int, byte, short>(ProtoFunc.SendHeroGradeUp, Vnum, mb_UseSeed);
		yield return request2.WaitUntilDoneWithLoadingBar();
		if (request2.IsSucceeded)
		{
			CharacterGetType_E getType = CharacterGetType_E.WakeUp;

			// The grade is tested before Result1 overwrites it, so 0 here means this request woke
			// the hero and anything else means it evolved.
			if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade == 0)
			{
				getType = CharacterGetType_E.WakeUp;
				UIManager.s_Instance.ShowReincarnationEff(mlst_BaseObj[mi_SelectBaseObjIndex]);
			}
			else
			{
				EpicTales.s_Instance.SetTrackEvent(FirebaseTrackingKey.hero_evolution);
				getType = CharacterGetType_E.Evolution;
				UIManager.s_Instance.ShowEvolutionEff(mlst_BaseObj[mi_SelectBaseObjIndex], CharacterGetType_E.Evolution);
			}
			
			EpicTales.s_Instance.m_iGold = request2.Result2;
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade = request2.Result1;
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iUpgrade = request2.Result4;
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iHeroLevel = request2.Result5;
			
			if (mb_UseSeed)
			{
				mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone = request2.Result3;
			}
			else
			{
				int ItemVnum = EpicTales.s_Instance.getHaveRankStoneVnum(mlst_BaseObj[mi_SelectBaseObjIndex].m_eHeroRank);
				// Without seeds, the inventory item for this hero rank's stones is reduced by the
				// count the server returned.
				EpicTales.s_Instance.DelInvenItem(ItemVnum, request2.Result3);
			}

			mlst_BaseObj[mi_SelectBaseObjIndex].SetUpdateCharStat();

			if (getType == CharacterGetType_E.WakeUp)
			{
				UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Have);	// 각성 직후 버튼만 활성화, 이후에는 수집순으로.
			}
			// Re-sort and rebuild before searching, because waking moves the hero out of the
			// unwoken group and into the woken one, which changes which heroes are listed.
			EpicTales.s_Instance.SortNowSelectHero();
			SettingHaveHeroDic();

			int index = 0;
			for (int baseObj = 0; baseObj < mlst_BaseObj.Count; baseObj++)
			{
				if (mlst_BaseObj[baseObj].m_iVnum == Vnum)
				{
					mi_SelectBaseObjIndex = index;
					break;
				}
				index++;
			}

			GradeStarUpdate();

			ReSetting(mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);
			
			// The chat notice is sent only at grade 3 and above, labelled as wake-up or evolution
			// by getType.
			if(mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade >= 3)
			{
				if (getType == CharacterGetType_E.WakeUp)
				{
					EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.HeroWakeUp, eSummonType.Special, true, mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade, mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);
				}
				else
				{
					EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.HeroEvolution, eSummonType.Special, true, mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade, mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);
				}
			}

			if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(13) && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[13].iValue == mlst_BaseObj[mi_SelectBaseObjIndex].m_iGrade - 1)
			{
				EpicTales.s_Instance.AchievementUpdate(13, 1);
			}

			// Quest 18 is advanced by evolutions only while the quest step is below 18.
			if(getType == CharacterGetType_E.Evolution && EpicTales.s_Instance.m_iQuestStep < 18)
			{
				EpicTales.s_Instance.QuestUpdate(18, 1);
			}

			EpicTales.s_Instance.m_InfoNotifyData.setNotify(Vnum);
		}
		else if (request2.ReturnCode == 8)
		{
			// Return code 8 is handled as a gold shortfall. Codes 12, 115, 14 and 15 show fixed
			// notices, and 15 shows the same notice as reaching endGrade.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
		}
		else if (request2.ReturnCode == 12)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
		}
		else if (request2.ReturnCode == 115)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(555));
		}
		else if (request2.ReturnCode == 14)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(195));
		}
		else if (request2.ReturnCode == 15)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(32));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request2);
			DBG.Log(request2.ReturnCode);
		}

		mb_ClickGrade = false;

		yield break;
	}

	public void ShowHeroUpGradeAskPopup()
	{
		// The promotion cost is GoldList for the hero's rank at m_iUpgrade + 1, e.g. upgrade 2
		// reads GoldList[3]. Nothing opens at upgrade 6 or above.
		if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iUpgrade >= 6)
			return;

		int NeedGold = EpicTales.s_Instance.m_protoDataMgr.rankUpgradeGoldElementDic[(int)mlst_BaseObj[mi_SelectBaseObjIndex].heroElement.heroRank].GoldList[mlst_BaseObj[mi_SelectBaseObjIndex].m_iUpgrade + 1];
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroUpGradeAskPopup);
		UIManager.s_Instance.m_HeroUpGradeAskPopup.SettingPopup(mlst_BaseObj[mi_SelectBaseObjIndex], NeedGold);
	}

	/// <summary>
	/// The equipment requirement here is measured against equipReinforcementGoldElementDic for the
	/// slot's EquipGrade, not the EquipUpgradeInfoList that UpgradeBtnViewCheck uses, so button
	/// visibility and this check read different tables.
	/// </summary>
	public void ClickHeroUpGrade()
	{
		//	각성 단계 별 한계로 업그레이드 불가
		if (mlst_BaseObj[mi_SelectBaseObjIndex].m_iUpgrade >= 6)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(29));
			return;
		}

		//골드 부족
		if (EpicTales.s_Instance.m_iGold < EpicTales.s_Instance.m_protoDataMgr.rankUpgradeGoldElementDic[(int)mlst_BaseObj[mi_SelectBaseObjIndex].heroElement.heroRank].GoldList[mlst_BaseObj[mi_SelectBaseObjIndex].m_iUpgrade + 1])
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			return;
		}

		// 장비 강화가 되지 않았을 경우
		for (int EquipSlot = 0; EquipSlot < 3; EquipSlot++)
		{
			// upMaxVal is the number of reinforcement steps for this slot's equipment grade; e.g.
			// a list of 10 needs totalUpgrade 10.
			int upMaxVal = EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[mlst_BaseObj[mi_SelectBaseObjIndex].equipSlot[EquipSlot].equipElement.EquipGrade].reinforcementGold.Count;

			if (mlst_BaseObj[mi_SelectBaseObjIndex].equipSlot[EquipSlot].totalUpgrade < upMaxVal)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(28));
				return;
			}
		}

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		if (mb_HeroUpgradeState)
			return;

		mb_HeroUpgradeState = true;
		StartCoroutine("coHeroUpgrade");
	}

	IEnumerator coHeroUpgrade()
	{
		// Result1 is the new upgrade level and Result2 the gold total. bo is captured up front and
		// updated directly.
		int Vnum = mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum;
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];
		var request2 = NetworkMgr.GameServer.SendOPREncrypted<short, int>(ProtoFunc.sendHeroUpgrade, Vnum);
		yield return request2.WaitUntilDoneWithLoadingBar();
		if (request2.IsSucceeded)
		{
			EpicTales.s_Instance.SetTrackEvent(FirebaseTrackingKey.hero_promotion);
			if (EpicTales.IsTutorial(TutorialName_e.Right_3))
			{
				EpicTales.SetTutorial(TutorialName_e.Right_3);
			}
			EpicTales.s_Instance.m_iGold = request2.Result2;
			bo.m_iUpgrade = request2.Result1;
			bo.SetUpdateCharStat();

			// Promotion swaps each of the three equipped items for the element its EquipParentID
			// points to and resets its reinforcement to 0. Stats are recomputed again afterward
			// because the equipment changed.
			for (int ii = 0; ii < 3; ++ii)
			{
				EquipElement GradeUpEquip = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[bo.equipSlot[ii].equipElement.EquipParentID];
				bo.equipSlot[ii].totalUpgrade = 0;
				bo.equipSlot[ii].equipElement = GradeUpEquip;
				bo.equipSlot[ii].Vnum = GradeUpEquip.EquipId;
			}
			bo.SetUpdateCharStat();

			EpicTales.s_Instance.m_InfoNotifyData.setNotify(Vnum);
			GradeStarUpdate();
			EpicTales.s_Instance.SortNowSelectHero();
			SettingHaveHeroDic();

			// Locates the hero in the rebuilt list; this loop runs to the end and keeps the last
			// match.
			int index = 0;
			for (int baseObj = 0; baseObj < mlst_BaseObj.Count; baseObj++)
			{
				if (mlst_BaseObj[baseObj].m_iVnum == Vnum)
				{
					mi_SelectBaseObjIndex = index;
				}
				index++;
			}

			ReSetting(bo.heroElement.heroID);
			// The equipment menu is refreshed for the promoted hero and then hidden once the
			// promotion popup is shown.
			if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
				UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(bo);

			UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroUpgradePopup);
			UIManager.s_Instance.m_HeroUpgradePopup.SettingPopup(bo);

			if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
				UIManager.s_Instance.m_HeroEquipMenu.HideMenu();

			// The chat notice is sent from upgrade 5 up. Achievement 15 advances when its iValue
			// equals the upgrade minus 2, e.g. iValue 3 at upgrade 5.
			if (bo.m_iUpgrade >= 5)
			{
				EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.HeroPromotion, eSummonType.Special, true, bo.m_iUpgrade, bo.m_iVnum);
			}

			if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(15) && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[15].iValue == bo.m_iUpgrade - 2)
			{
				EpicTales.s_Instance.AchievementUpdate(15, 1);
			}

			if(EpicTales.s_Instance.m_iQuestStep < 11)
			{
				EpicTales.s_Instance.QuestUpdate(11, 1);											//영웅승급 퀘스트 업데이트
			}
		}
		else if (request2.ReturnCode == 8)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
		}
		else if (request2.ReturnCode == 28)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(196));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request2);
			DBG.Log(request2.ReturnCode);
		}

		mb_HeroUpgradeState = false;

		yield break;
	}

	public void RefreshHeroPlace()
	{
		// Full repaint that keeps the selected hero.
		SettingMenu(true, 0);
	}

	public void ClickHeroTrainning(int TrainingCount = 0, int Slot = -1)
	{
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];
		// TrainingCount and Slot are kept in fields because coHeroTraining reads them when it
		// builds the request.
		mi_TrainingCount = TrainingCount;
		mi_TrainingSlot = Slot;

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		if (mb_SendTraining)
			return;
		mb_SendTraining = true;

		StartCoroutine("coHeroTraining");
	}

	IEnumerator coHeroTraining()
	{
		// Result1 and Result2 become the hero's training and training points, and Result3 is
		// production training data used only when a slot was given. Achievements 23 and 58 grow by
		// the training count, and quest steps 2 and 19 advance quests 3 and 20 by it.
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];

		var request = NetworkMgr.GameServer.SendOPREncrypted<short, short, SvrProductionTraining>(ProtoFunc.SendHeroTraining, mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum, mi_TrainingCount, mi_TrainingSlot);
		yield return request.WaitUntilDoneWithLoadingBar();

		if (request.IsSucceeded)
		{
			bo.m_iTraining = request.Result1;
			bo.m_iTrainingPt = request.Result2;

			if (mi_TrainingSlot >= 0)
			{
				EpicTales.s_Instance.SetProductionTrainingInfo(request.Result3);
			}

			EpicTales.s_Instance.AchievementUpdate(23, mi_TrainingCount);
			EpicTales.s_Instance.AchievementUpdate(58, mi_TrainingCount);

			if (EpicTales.s_Instance.m_iQuestStep == 2)
			{
				EpicTales.s_Instance.QuestUpdate(3, mi_TrainingCount);
			}
			else if (EpicTales.s_Instance.m_iQuestStep == 19)
			{
				EpicTales.s_Instance.QuestUpdate(20, mi_TrainingCount);
			}

			// SettingMenu with refresh true keeps the current hero and repaints. After that come
			// the victory animation, a UI sound and the stat texts, started through UIManager's
			// reference to this menu.
			SettingMenu(true, 0);
			m_HeroPlaceSubMenuInfo.VictroyAni();

			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(1);

			UIManager.s_Instance.m_HeroPlaceMenu.TrainingEff();
		}
		else if (request.ReturnCode == 17)
		{
			// Codes 17 and 69 show fixed notices; other failures go to ProcessError.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(197));
		}
		else if (request.ReturnCode == 69)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(198));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request);
			DBG.Log(request.ReturnCode);
		}

		mb_SendTraining = false;
	}

	public void TrainingEff()
	{
		// Shows the gains of the hero's current training tier as floating texts and plays a heal
		// effect on the hero model.
		setAbilityTextEff(mlst_BaseObj[mi_SelectBaseObjIndex]);
		m_HeroPlaceSubMenuInfo.getNowHeroObj().CreateVFX("Skill/FX_Heal_01", 1.0f, true);
	}

	public void ClickHeroBoardPopup()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroBoardPopup);
		UIManager.s_Instance.m_HeroBoardPopup.SettingPopup(mi_SelectHeroVnum);
	}

	void setAbilityTextEff(BaseObj bo)
	{
		// GetAbility must fill m_TrainingAbilityDic before the coroutine copies it.
		if (mg_AbilityTextEffPrefab == null)
			mg_AbilityTextEffPrefab = BundleResources.Load<GameObject>("Prefabs/UI/UIEff/AbilityTextEff");

		GetAbility(bo);

		StartCoroutine("coAbilityTextEff");
	}

	void OnDisable()
	{
		// Disabling the menu hides the grade-up effect and removes stat texts, so none remain when
		// it reopens.
		if (mg_GradeUpEff != null)
		{
			mg_GradeUpEff.SetActive(false);
		}

		DestroyAbilityEff();
	}

	void DestroyAbilityEff()
	{
		// Stopping by name works because setAbilityTextEff also starts the coroutine by name.
		// Destroyed entries are skipped since Unity reports them as null.
		StopCoroutine("coAbilityTextEff");

		for (int i = 0; i < mlst_AbilityEffObj.Count; i++)
		{
			if (mlst_AbilityEffObj[i] == null) continue;

			Destroy(mlst_AbilityEffObj[i]);
		}

		mlst_AbilityEffObj.Clear();
	}

	IEnumerator coAbilityTextEff()
	{
		// Copies the gains so a later GetAbility cannot change them mid-run. It then draws random
		// anchor indexes, one draw per frame, until it holds one distinct index per stat; with 3
		// stats and 5 anchors it stops once 3 different indexes have come up. The texts then spawn
		// one by one, mf_AbilityEffDelayTime apart.
		List<int> mlst_Pos = new List<int>();
		Dictionary<eAbilityType, string> AbilityDic = new Dictionary<eAbilityType, string>(m_TrainingAbilityDic);

		if (AbilityDic.Count <= 0)
			yield break;

		bool PosVoidState = true;

		while (PosVoidState)
		{
			int randomIdx = UnityEngine.Random.Range(0, mt_AbilityTextEffGrid.Length);

			if (!mlst_Pos.Contains(randomIdx))
			{
				mlst_Pos.Add(randomIdx);
			}

			if (mlst_Pos.Count >= AbilityDic.Count)
			{
				PosVoidState = false;
			}

			yield return null;
		}

		List<eAbilityType> keys = new List<eAbilityType>(AbilityDic.Keys);

		for (int i = 0; i < keys.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity);
			obj.transform.SetParent(mt_AbilityTextEffGrid[mlst_Pos[i]]);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.zero;
			obj.GetComponent<AbilityTextEff>().StartEff(keys[i], AbilityDic[keys[i]]);
			mlst_AbilityEffObj.Add(obj);
			yield return new WaitForSeconds(mf_AbilityEffDelayTime);
		}

		yield return null;
	}

	void GetAbility(BaseObj bo)
	{
		// The gain for each stat is the hero's training stat times the Level of a training tier.
		// Only positive results are listed, formatted with at most one decimal, e.g. 12.34 becomes
		// "12.3".
		m_TrainingAbilityDic.Clear();

		BaseObj boObj = bo;
		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[boObj.m_iVnum];
		StatData sd = he.heroTrainingData;
		// The tier index is (m_iTraining - 1) / 5 with integer division: training 1 to 5 use entry
		// 0 and 6 to 10 entry 1. Training 0 also gives 0, because the division truncates toward
		// zero.
		float per = EpicTales.s_Instance.m_protoDataMgr.trainingList[(boObj.m_iTraining - 1) / 5].Level;
		string AbilityValue = string.Empty;
		float AbilityNumValue = 0;

		AbilityNumValue = sd.AttackDamage * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.AttackDamage, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.AbilityPower * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.AbilityPower, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.HitPoint * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.HitPoint, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.Armor * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.Armor, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.Resistance * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.Resistance, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.CriticalChance * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.CriticalChance, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.CriticalDamage * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.CriticalDamage, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.ArmorPenetration * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.ArmorPenetration, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.ResistReduction * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.ResistReduction, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.Dodge * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.Dodge, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.HPRecovery * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.HPRecovery, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.MPRecovery * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.MPRecovery, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.HPSteal * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.HPSteal, AbilityNumValue.ToString("0.#"));

		AbilityNumValue = sd.HPGrow * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.HPGrow, AbilityNumValue.ToString("0.#"));
		
		AbilityNumValue = sd.Hit * per;
		if (AbilityNumValue > 0) m_TrainingAbilityDic.Add(eAbilityType.Hit, AbilityNumValue.ToString("0.#"));
	}

	public void ClickSoulStoneAdd()
	{
		// Sends a soul stone request for the selected hero and, on success, stores the returned
		// count and repaints.
		StartCoroutine("coSendAllHeroSoulStoneAddTest");
	}

	IEnumerator coSendAllHeroSoulStoneAddTest()
	{
		var request = NetworkMgr.GameServer.SendOPREncrypted<int>(ProtoFunc.SendAllHeroSoulStoneAddTest, mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);
		yield return request.WaitUntilDoneWithLoadingBar();
		if (request.IsSucceeded)
		{
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone = request.Result;
			SettingMenu(true, mi_SelectBaseObjIndex);
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request);
			DBG.Log(request.ReturnCode);
		}
	}

	public void ClickHeroView()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroViewPopup);
		UIManager.s_Instance.m_HeroViewPopup.SettingPopup(mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum, ViewType_e.Hero);
	}
	
	public void EvolStoneExchange(int SeedCount)
	{
		// Refuses when the hero holds fewer soul stones than SeedCount or when offline, then sends
		// the exchange.
		BaseObj bo = mlst_BaseObj[mi_SelectBaseObjIndex];
		int SoulStone = bo.m_iSoulStone;

		if (SoulStone < SeedCount)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
			return;
		}

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		StartCoroutine(coSendEvolStoneExchange(SeedCount));
	}

	IEnumerator coSendEvolStoneExchange(int SeedCount)
	{
		// Result1 is a reward item added to the inventory and Result2 the hero's new soul stone
		// count. The list is re-sorted and rebuilt because that count decides whether an unwoken
		// hero is listed.
		int Vnum = mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum;

		var request = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, int>(ProtoFunc.SendEvolStoneExchange, Vnum, SeedCount);
		yield return request.WaitUntilDoneWithLoadingBar();
		if (request.IsSucceeded)
		{
			DBG.Log("Vnum : " + request.Result1.Vnum + " Count : " + request.Result1.Cnt);

			EpicTales.s_Instance.AddRewardItemToInven(request.Result1);
			mlst_BaseObj[mi_SelectBaseObjIndex].m_iSoulStone = request.Result2;
			mlst_BaseObj[mi_SelectBaseObjIndex].SetUpdateCharStat();
			EpicTales.s_Instance.m_InfoNotifyData.setNotify(Vnum);
			EpicTales.s_Instance.SortNowSelectHero();
			SettingHaveHeroDic();

			int index = 0;
			for (int baseObj = 0; baseObj < mlst_BaseObj.Count; baseObj++)
			{
				if (mlst_BaseObj[baseObj].m_iVnum == Vnum)
				{
					mi_SelectBaseObjIndex = index;
					break;
				}
				index++;
			}

			ReSetting(mlst_BaseObj[mi_SelectBaseObjIndex].m_iVnum);
		}
		else if (request.ReturnCode == 14)
		{
			// Codes 14 and 12 show fixed notices; any other failure goes to ProcessError.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(195));
		}
		else if (request.ReturnCode == 12)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(request);
			DBG.Log(request.ReturnCode);
		}

		yield break;
	}
}
