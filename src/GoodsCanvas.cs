/*
 * Drives the main screen's always-visible overlay: currency labels, refill countdowns for black
 * stones and abyss tickets, notification badges, the collapsible right-side menu and the Escape
 * key. It reads game state from EpicTales.s_Instance and opens or hides menus and popups through
 * UIManager.s_Instance, so both must exist when Start and Update run. Update polls every frame for
 * the two countdowns, the notification button and Escape handling, while the currency labels
 * change only when RefreshMain is called. The right menu's open state lives in bRightBtnFlag;
 * ClickRightMenuBtn and SetRightMenu change it and then call RefreshRightMenu, which also decides
 * which side buttons and badges show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GoodsCanvas : MonoBehaviour {
	/// <summary>
	/// True means the right menu is expanded; it is hidden in the Inspector because Start sets it
	/// through SetRightMenu(true).
	/// </summary>
	[HideInInspector]
	public bool bRightBtnFlag = true;

	public Text ml_Gold;

	public Text ml_Gem;

	public Text ml_Work;

	public Text ml_BlackStone;

	public Text ml_Abyss;

	public Text ml_BlackStoneTime;

	public Text ml_AbyssTime;

	public GameObject mg_InvenActLock;

	public GameObject m_BlackStoneBtn;

	/// <summary>
	/// ChangeGoods indexes this array as slot 0 BlackStone, slot 1 FriendShip and slot 2 Abyss, so
	/// it needs at least three entries.
	/// </summary>
	public GameObject[] mg_MainSceneKindGoods;

	public GameObject mg_HeroNotifyIcon;

	public GameObject mg_InvenNotifyIcon;

	public GameObject mg_AchievementNotifyIcon;

	public GameObject mg_MailNotifyIcon;

	public GameObject mg_DayRewardNotiObj;

	public GameObject mg_EventNotiObj;

	/// <summary>
	/// RefreshRightMenu sets the bottom offset (offsetMin.y) to 115 or 230 so the background fits
	/// the buttons left visible.
	/// </summary>
	public RectTransform rightMenuBG;
	public Image rightBtnImage;
	public GameObject rightBtnMenu;
	public GameObject rightBtnNoti;
	public Sprite rightBtnOpenSprite;
	public Sprite rightBtnCloseSprite;
	public GameObject homeBtn;
	public GameObject heroBtn;
	public GameObject sideMailBtn;
	public GameObject optionBtn;
	public GameObject notiBtnObj;
	public GameObject eventBtn;
	public GameObject dayRewardBtn;
	public GameObject mailBtn;

	public GameObject chatCntObj;
	public Text chatCntText;

	/// <summary>
	/// Static access point used by other classes; Awake sets it, OnDestroy clears it and Update
	/// restores it if it was cleared.
	/// </summary>
	public static GoodsCanvas s_Instance = null;

	/// <summary>
	/// When true, UpdateInputKey ignores Escape completely.
	/// </summary>
	public bool bNotClickEscape = false;

	void Awake ()
	{
		s_Instance = this;
		// The event badge is switched off here at startup.
		mg_EventNotiObj.SetActive(false);
	}

	void OnDestroy ()
	{
		s_Instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		// BlackStone is the goods panel shown by default, and the right menu starts expanded.
		ChangeGoods (GoodsKind_E.BlackStone);

		SetRightMenu(true);

		RefreshDayRewardNoti();

		// The inventory lock overlay stays on until this adventure stage is cleared;
		// CheckInvenNotify and ClickInventoryMenu use the same check.
		mg_InvenActLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100104));
	}

	// Update is called once per frame
	void Update ()
	{
		// Puts this component back as the singleton if another instance's OnDestroy cleared it
		// while this one is still alive.
		if(s_Instance == null) {s_Instance = this;}

		UpdateInputKey ();

		RefreshBlackStone ();
		RefreshAbyss ();

		SetNotiBtn();
	}

	/// <summary>
	/// Runs every frame, so it calls SetActive only when the button's state actually has to change.
	/// </summary>
	public void SetNotiBtn()
	{
		if(EpicTales.s_Instance != null) {
			if(EpicTales.s_Instance.notificationList.Count > 0) {
				if(notiBtnObj.activeSelf == false) {
					notiBtnObj.gameObject.SetActive(true);
				}
			} else {
				if(notiBtnObj.activeSelf == true) {
					notiBtnObj.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The badge shows only while the attendance count is under 28 and today's reward is unclaimed;
	/// for example, count 10 with m_AttendReward false shows it, while count 28 hides it whatever
	/// the reward flag says.
	/// </summary>
	public void RefreshDayRewardNoti()
	{
		if(EpicTales.s_Instance.m_AttendCount >= 28) {
			mg_DayRewardNotiObj.SetActive(false);
		} else {
			if(EpicTales.s_Instance.m_AttendReward == false) {
				mg_DayRewardNotiObj.SetActive(true);
			} else {
				mg_DayRewardNotiObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Builds a grade 4 object for the fixed hero id 12019 and plays the reincarnation effect on
	/// it.
	/// </summary>
	public void ReincarnationTest()
	{
		BaseObj baseObj = new BaseObj (12019);
		baseObj.m_iGrade = 4;
		baseObj.heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic [12019];
		UIManager.s_Instance.ShowReincarnationEff (baseObj);
	}

	/// <summary>
	/// Plays the card compose success effect with a fixed list of three ids.
	/// </summary>
	public void CardComposeTest()
	{
		List<int> idList = new List<int>();
		idList.Add(12019);
		idList.Add(11001);
		idList.Add(11017);

		UIManager.s_Instance.ShowCardComposeSuccessEff(idList, 1, true);
	}

	/// <summary>
	/// Turns eleven fixed reward ids into the ShopReward list the summon effect takes, filling hero
	/// entries from the player's current hero data, then plays the eleven-reward summon effect.
	/// </summary>
	public void ShopSummonTest()
	{
		List<SvrRewardItem> testList = new List<SvrRewardItem> ();
		SvrRewardItem item11 = new SvrRewardItem ();
		item11.Vnum = 11001;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11002;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11003;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11004;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11005;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11006;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11007;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11008;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11009;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11010;
		testList.Add (item11);
		item11 = new SvrRewardItem ();
		item11.Vnum = 11011;
		testList.Add (item11);

		List<ShopReward> shopRewardReq = new List<ShopReward>();

		for(int i = 0; i < testList.Count; i++) {
			ShopReward sr = new ShopReward();
			sr.Vnum = testList[i].Vnum;
			sr.Cnt = testList[i].Cnt;

			// Entries that are not heroes keep only their Vnum and Cnt.
			if (TYPE_COMMON.FindType(sr.Vnum) == eItemKind.Hero) {
				HeroElement heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Vnum];

				int startGrade = heroElement.startGrade;
				int endGrade = heroElement.endGrade;
				// Cnt is used as the pulled grade and clamped into the hero's grade range; for
				// example, with startGrade 3 and endGrade 5, a Cnt of 0 becomes 3 and a Cnt of 7
				// becomes 5.
				int tempGrade = sr.Cnt;
				if(tempGrade < startGrade) {
					tempGrade = startGrade;
				} else if(tempGrade > endGrade) {
					tempGrade = endGrade;
				}
				sr.Cnt = tempGrade;

				// An owned grade of 0 or below counts as not owned yet, so the entry is a first
				// get with no pieces set.
				if (EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade <= 0) {
					sr.bHaveHero = false;
					sr.oldGrade = EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade;
					sr.getType = CharSummonType_E.FirstGet;
				} else {
					IntRankEvolutionElementDic rankEvolDic = EpicTales.s_Instance.GetRankEvolutionDic(heroElement.heroRank);
					sr.bHaveHero = true;
					// Already at or above the pulled grade: the duplicate becomes pieces worth the
					// seed for the pulled grade, added to current soul stones; for example, owned
					// grade 5, pulled grade 4, 10 stones and a seed of 6 give a total of 16.
					if (EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade >= tempGrade) {
						sr.oldGrade = EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade;
						sr.getType = CharSummonType_E.HaveGet;
						sr.HeroPiece = rankEvolDic [tempGrade].Seed;
						sr.TotalHeroPiece = EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iSoulStone + sr.HeroPiece;
					} else {
						sr.oldGrade = EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade;
						sr.getType = CharSummonType_E.Evolution;
						sr.HeroPiece = rankEvolDic [EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iGrade].Seed;
						sr.TotalHeroPiece = EpicTales.s_Instance.baseObjDic [sr.Vnum].m_iSoulStone + sr.HeroPiece;
					}
				}
			}


			shopRewardReq.Add(sr);
		}

		UIManager.s_Instance.ShowShopHeroSummonEff11(shopRewardReq);
	}

	public void RefreshBlackStone()
	{
		// The countdown shows only while the count is below its cap; at the cap, or when EpicTales
		// is missing, the label reads MAX.
		if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.m_iBasicBlackStone) {
			// Adding 1 to the truncated seconds rounds the display up; for example, 59.4 becomes
			// 60 and shows "1:00", and 125.7 becomes 126 and shows "2:06".
			int bsTime = (int)EpicTales.s_Instance.m_fBlackStoneTime + 1;

			int bsMinute = bsTime / 60;
			int bsSecond = bsTime % 60;

			ml_BlackStoneTime.text = string.Format("{0:0}:{1:00}", bsMinute, bsSecond);
		}
		else {
			ml_BlackStoneTime.text = "MAX";
		}
	}

	/// <summary>
	/// Same countdown as RefreshBlackStone, applied to abyss tickets against m_iBasicAbyss.
	/// </summary>
	public void RefreshAbyss()
	{
		if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_iAbyssTicket < EpicTales.s_Instance.m_iBasicAbyss) {
			int abysTime = (int)EpicTales.s_Instance.m_fAbyssTime + 1;

			int abysMinute = abysTime / 60;
			int abysSecond = abysTime % 60;

			ml_AbyssTime.text = string.Format("{0:0}:{1:00}", abysMinute, abysSecond);
		}
		else {
			ml_AbyssTime.text = "MAX";
		}
	}

	/// <summary>
	/// While the menu is collapsed, the toggle button shows a badge if a hidden entry has one: the
	/// hero and mail icons count only when their buttons are shown, while the inventory and
	/// achievement icons count either way.
	/// </summary>
	void SetRightMenuBtnNoti()
	{
		if(rightBtnMenu.activeSelf) {
			rightBtnNoti.SetActive(false);
		} else {
			bool state = false;
			if((heroBtn.activeSelf && mg_HeroNotifyIcon.activeSelf) ||
				mg_InvenNotifyIcon.activeSelf ||
				mg_AchievementNotifyIcon.activeSelf ||
				(sideMailBtn.activeSelf && mg_MailNotifyIcon.activeSelf))
			{
				state = true;
			}
			rightBtnNoti.SetActive(state);
		}
	}

	/// <summary>
	/// Each Escape press closes one layer, checked in priority order: warning popup, banner, a
	/// fixed set of popups, then UIManager's menu and popup stack. With nothing open, it toggles
	/// the quit popup, and each handled case returns so later layers stay untouched.
	/// </summary>
	void UpdateInputKey ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(bNotClickEscape) { return; }
			if(EpicTales.s_Instance.m_contentOpen) { return; }

			if(EpicTales.s_Instance.warningPopup.gameObject.activeSelf) {
				EpicTales.s_Instance.warningPopup.InputEscape();
				return;
			}

			if(EpicTales.s_Instance != null) {
				// Escape does nothing while the loading spinner, the tutorial or the splash screen
				// is up.
				if(EpicTales.s_Instance.mg_NetWorkCircleLoading.activeSelf ||
					EpicTales.s_Instance.isTutorial ||
					EpicTales.s_Instance.splashScreen.gameObject.activeSelf) {
					return;
				}
			}

			if(EpicTales.s_Instance != null) {
				if(EpicTales.s_Instance.isBannerOpen) {
					EpicTales.s_Instance.m_BannerPopupMgr.OnHide();
					return;
				}
			}

			// These specific popups are checked before the generic stack, so they close first even
			// when a menu is also open.
			if(UIManager.s_Instance.m_HeroViewPopup != null) {
				if(UIManager.s_Instance.m_HeroViewPopup.gameObject.activeSelf) {
					UIManager.s_Instance.m_HeroViewPopup.HidePopup();
					return;
				}
			}

			if(UIManager.s_Instance.m_TermsNotSatisfyPopup != null) {
				if(UIManager.s_Instance.m_TermsNotSatisfyPopup.gameObject.activeSelf) {
					UIManager.s_Instance.m_TermsNotSatisfyPopup.HidePopup();
					return;
				}
			}

			if(UIManager.s_Instance.m_LordLevelUpPopup != null) {
				if(UIManager.s_Instance.m_LordLevelUpPopup.gameObject.activeSelf) {
					UIManager.s_Instance.m_LordLevelUpPopup.EscapeHidePopup();
					return;
				}
			}

			if(UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup != null) {
				if(UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.gameObject.activeSelf) {
					UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.HidePopup();
					return;
				}
			}

			if(UIManager.s_Instance.m_HeroUpgradePopup != null) {
				if(UIManager.s_Instance.m_HeroUpgradePopup.gameObject.activeSelf) {
					UIManager.s_Instance.m_HeroUpgradePopup.HidePopup();
					return;
				}
			}

			// When getPopupState returns 0, the current menu is hidden directly; otherwise an
			// active popup closes first, and the menu is hidden only when no popup is active.
			if (UIManager.s_Instance.GetIsShowMenuORPopup()) {
				if (UIManager.s_Instance.getPopupState() == 0) {
					UIManager.s_Instance.NowMenuHide ();
				} else {
					if (UIManager.s_Instance.GetActivePopup ()) {
						UIManager.s_Instance.IsShowPopupHideForEscape ();
					} else {
						UIManager.s_Instance.NowMenuHide ();
					}
				}
			} else {
				// With no menu or popup open, Escape toggles the quit confirmation.
				if (EpicTales.s_Instance.gameQuitPopup != null) {
					if (EpicTales.s_Instance.gameQuitPopup.activeSelf) {
						EpicTales.s_Instance.gameQuitPopup.SetActive (false);
					} else {
						EpicTales.s_Instance.gameQuitPopup.SetActive (true);
					}
				}
			}
		}
	}

	public void RefreshMain(bool bRefresh = false)
	{
		// "n0" adds group separators and no decimals, so 1234567 shows as 1,234,567 under an en-US
		// style culture.
		s_Instance.ml_Gold.text = EpicTales.s_Instance.m_iGold.ToString("n0");
		s_Instance.ml_Gem.text = EpicTales.s_Instance.m_iGem.ToString("n0");
		s_Instance.ml_Work.text = EpicTales.s_Instance.m_iFriendShip.ToString("n0");
		
		// Tickets display as current/cap, for example "3/5".
		s_Instance.ml_BlackStone.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_iBlackStone.ToString("n0"), EpicTales.s_Instance.m_iBasicBlackStone);
		s_Instance.ml_Abyss.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_iAbyssTicket.ToString("n0"), EpicTales.s_Instance.m_iBasicAbyss);
	
		// The label refresh is deferred one frame through the coroutine.
		StartCoroutine(CoRefreshMain());
	}
	

	/// <summary>
	/// After one frame, it switches each label's enabled flag off and on, putting the Text through
	/// its disable and enable handling so Unity UI rebuilds it with the new text.
	/// </summary>
	private IEnumerator CoRefreshMain ()
	{
		yield return null;
		
		s_Instance.ml_Gold.enabled = false;
		s_Instance.ml_Gold.enabled = true;
		
		s_Instance.ml_Gem.enabled = false;
		s_Instance.ml_Gem.enabled = true;
		
		s_Instance.ml_Work.enabled = false;
		s_Instance.ml_Work.enabled = true;
		
		s_Instance.ml_BlackStone.enabled = false;
		s_Instance.ml_BlackStone.enabled = true;
		
		s_Instance.ml_BlackStoneTime.enabled = false;
		s_Instance.ml_BlackStoneTime.enabled = true;
		
		s_Instance.ml_Abyss.enabled = false;
		s_Instance.ml_Abyss.enabled = true;
	}

	/// <summary>
	/// Shows exactly one of the three goods panels; a kind outside these cases leaves the panels as
	/// they were.
	/// </summary>
	public void ChangeGoods(GoodsKind_E kind)
	{
		switch(kind) {
			case GoodsKind_E.BlackStone:{
				mg_MainSceneKindGoods[0].SetActive(true);
				mg_MainSceneKindGoods[1].SetActive(false);
				mg_MainSceneKindGoods[2].SetActive(false);
				break;
			}
			case GoodsKind_E.FriendShip:{
				mg_MainSceneKindGoods[0].SetActive(false);
				mg_MainSceneKindGoods[1].SetActive(true);
				mg_MainSceneKindGoods[2].SetActive(false);
				break;
			}
			case GoodsKind_E.Abyss:{
				mg_MainSceneKindGoods[0].SetActive(false);
				mg_MainSceneKindGoods[1].SetActive(false);
				mg_MainSceneKindGoods[2].SetActive(true);
				break;
			}
		}
	}

	public void CheckHeroNotify()
	{
		mg_HeroNotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroPartyNotify());
	}

	public void CheckInvenNotify()
	{
		// The inventory badge is forced off until the stage check used in Start passes.
		if(!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100104)) {
			mg_InvenNotifyIcon.SetActive(false);
		} else {
			mg_InvenNotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHaveBuyItem());
		}
	}

	public void CheckAchievementNotify()
	{
		mg_AchievementNotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getAchievementNotifyCheck());
	}

	/// <summary>
	/// Ignored while content is opening; otherwise it flips between expanded and collapsed.
	/// </summary>
	public void ClickRightMenuBtn()
	{
		if(EpicTales.s_Instance.m_contentOpen) { return; }

		bRightBtnFlag = !bRightBtnFlag;
		RefreshRightMenu();
	}

	public void SetRightMenu(bool bFlag)
	{
		bRightBtnFlag = bFlag;
		RefreshRightMenu();
	}

	/// <summary>
	/// Sets the toggle sprite and menu visibility from bRightBtnFlag, then picks the side buttons
	/// and background height from UIManager's menu history.
	/// </summary>
	void RefreshRightMenu()
	{
		if(bRightBtnFlag) {
			rightBtnImage.sprite = rightBtnCloseSprite;
			rightBtnMenu.SetActive(true);
			rightBtnNoti.SetActive(false);
		} else {
			rightBtnImage.sprite = rightBtnOpenSprite;
			rightBtnMenu.SetActive(false);
			rightBtnNoti.SetActive(true);
		}

		// All three buttons are shown again first, so the checks below only ever hide.
		homeBtn.SetActive(true);
		heroBtn.SetActive(true);
		sideMailBtn.SetActive(true);

		rightMenuBG.offsetMin = new Vector2(rightMenuBG.offsetMin.x, 0f);
		
		// Empty history means the main screen, so the home and hero buttons hide and the bottom
		// offset is 230. Inside a menu, mail hides with an offset of 115, or 230 when the top menu
		// is HeroSelectCanvas or HeroPlaceMenu, since the hero button hides too.
		if(UIManager.s_Instance.mlst_BeforeMenu.Count == 0) {
			homeBtn.SetActive(false);
			heroBtn.SetActive(false);
			rightMenuBG.offsetMin = new Vector2(rightMenuBG.offsetMin.x, 230f);
		} else {
			sideMailBtn.SetActive(false);
			rightMenuBG.offsetMin = new Vector2(rightMenuBG.offsetMin.x, 115f);

			if(UIManager.s_Instance.mlst_BeforeMenu[UIManager.s_Instance.mlst_BeforeMenu.Count - 1] ==
				MENUNAME_E.HeroSelectCanvas ||
				UIManager.s_Instance.mlst_BeforeMenu[UIManager.s_Instance.mlst_BeforeMenu.Count - 1] ==
				MENUNAME_E.HeroPlaceMenu)
			{
				heroBtn.SetActive(false);
				rightMenuBG.offsetMin = new Vector2(rightMenuBG.offsetMin.x, 230f);
			}
		}

		// The badge state set above is recomputed here, so the final badge depends on the hidden
		// buttons' notify icons.
		SetRightMenuBtnNoti();
	}

	/// <summary>
	/// Tapping again while hero select is already open collapses the right menu instead of
	/// reopening it; otherwise the selected vnum is reset to 0 before the menu opens.
	/// </summary>
	public void ClickHeroHolyPlace()
	{
		if(UIManager.s_Instance.m_HeroSelectCanvas != null) {
			if(UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf) {
				SetRightMenu(false);
				return;
			}
		}

		UIManager.s_Instance.mi_SelectHeroCanvasVnum = 0;
		UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
	}

	/// <summary>
	/// Same open-or-collapse pattern as ClickHeroHolyPlace, with SettingMenu called after ShowMenu.
	/// </summary>
	public void ClickMissionPopup()
	{
		if(UIManager.s_Instance.m_AchievementMenu != null) {
			if(UIManager.s_Instance.m_AchievementMenu.gameObject.activeSelf) {
				SetRightMenu(false);
				return;
			}
		}

		UIManager.s_Instance.ShowMenu(MENUNAME_E.AchievementMenu);
		UIManager.s_Instance.m_AchievementMenu.SettingMenu();
	}

	public void ClickNotiBtn()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.NotificationPopup, false);
		UIManager.s_Instance.m_NotificationPopup.SettingPopup();;
	}

	public void ClickOptionPopup()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.OptionPopup, false);
		UIManager.s_Instance.m_OptionPopup.SettingPopup();
	}

	public void ClickDayRewardPopup()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.DayRewardPopup, false);
		UIManager.s_Instance.m_DayRewardPopup.SettingPopup(false);

	}

	public void ClickEventPopup()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.WebPopup, false);
		UIManager.s_Instance.m_WebPopup.SettingPopup(true);

	}

	/// <summary>
	/// Same open-or-collapse pattern for the mail menu.
	/// </summary>
	public void ClickMailPopup()
	{
		if(UIManager.s_Instance.m_MailMenu != null) {
			if(UIManager.s_Instance.m_MailMenu.gameObject.activeSelf) {
				SetRightMenu(false);
				return;
			}
		}

		UIManager.s_Instance.ShowMenu(MENUNAME_E.MailMenu);
		UIManager.s_Instance.m_MailMenu.SettingMenu();
	}

	/// <summary>
	/// Does nothing on the main screen, where the history is empty; otherwise it hides every open
	/// menu.
	/// </summary>
	public void ClickHomeBtn()
	{
		if(UIManager.s_Instance.mlst_BeforeMenu.Count <= 0) { return;}

		UIManager.s_Instance.AllMenuHide();
	}

	public void ClickInventoryMenu()
	{
		// Until the stage check passes, it shows a notice built from translation 6082 with the
		// values 1 and 4 instead of opening the inventory.
		if(!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100104)) {
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 4));
			return;
		}

		if(UIManager.s_Instance.m_InventoryMenu != null) {
			if(UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf) {
				SetRightMenu(false);
				return;
			}
		}

		UIManager.s_Instance.ShowMenu(MENUNAME_E.InventoryMenu);
		UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
	}

	public void ClickShowChatWindow()
	{
		// Chat is ignored while content is opening.
		if(EpicTales.s_Instance.m_contentOpen) { return; }

		EpicTales.s_Instance.chatCanvas.ShowChatWindow();
	}

	public void SwitchTopBtn (bool flag)
	{
		optionBtn.SetActive (flag);
		eventBtn.SetActive (flag);
		dayRewardBtn.SetActive (flag);
	}

	/// <summary>
	/// Shows the unread badge for chat: a non-positive guild id forces the count to 0, which hides
	/// the badge, and counts above 99 read "99+". For example, 42 shows "42" and 150 shows "99+".
	/// </summary>
	public void SettingChatCnt(int cnt)
	{
		if(EpicTales.s_Instance != null) {
			if(EpicTales.s_Instance.myGuildId <= 0) {
				cnt = 0;
			}
		}

		if(cnt > 0) {
			chatCntObj.SetActive(true);
			if(cnt > 99) {
				chatCntText.text = "99+";
			} else {
				chatCntText.text = cnt.ToString();
			}
		} else {
			chatCntObj.SetActive(false);
		}
	}

}
