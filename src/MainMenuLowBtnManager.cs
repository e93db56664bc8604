/*
 * Drives the main menu's lower button bar. Awake rescales the shop effect's position and hides the
 * event bubbles. Start shows lock overlays for features whose adventure stage is not cleared, and
 * Update polls shared game and UI state each frame to toggle notification badges. Public methods
 * let other code redraw the event bubbles, boost icons and hero-place badge on demand. The Click
 * handlers open menus through UIManager, and several first check
 * EpicTales.GetNormalAdventureClear, showing a NoticePopup and returning early while the stage is
 * uncleared.
 */
using UnityEngine;

public class MainMenuLowBtnManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so with several instances the last one to wake is the one kept.
    /// </summary>
    public static MainMenuLowBtnManager sInstance;

    public GameObject mg_ForgeBtn;
    public GameObject mg_UneForgeActLock;
    public GameObject mg_CoinExchangeActLock;
    public GameObject mg_AllianceActLock;
    public GameObject mg_CooperativeActLock;
    public GameObject mg_ChallengeActLock;

    public GameObject mg_ShopNotifyIcon;
    public GameObject mg_AdventureNotifyIcon;
    public GameObject mg_ChallengeNotifyIcon;
    public GameObject mg_ProductionNotifyIcon;
    public GameObject mg_CooperativeNotifyIcon;

    public GameObject mg_HeroPlaceNoti;
    public GameObject mg_GuildNotifyIcon;

    public GameObject adventureEventBubbleObj;
    public UnityEngine.UI.Text adventureEventBubbleText;
    public GameObject adventureBoostIcon;

    public GameObject eventBossRaidObj;

    public GameObject challengeEventBubbleObj;
    public UnityEngine.UI.Text challengeEventBubbleText;
    public GameObject challengeBoostIcon;

    public GameObject menuShopEff; // 쇼핑메뉴 이펙트 위치 잡기 용..

    private void Awake()
    {
        sInstance = this;

		//16.04.21...애니메이션을 월드3d 배경 으로 바꾸면서 해상도가 달라짐에 따른 위치잡기 작업.
		float fScalAmount = UIManager.s_Instance.m_UIMemuEff.GetComponent<OrthoRatioScaler>().originalSize;
		
		//참고로 orthographicSize는 카메라에서 넓이의 "반을 뜻하는 값".. 
		float fRatio = UIManager.s_Instance.m_UIMemuEff.orthographicSize / fScalAmount;
		// The position is multiplied as a whole vector, so it scales about the world origin: with
		// originalSize 5 and orthographicSize 6 the ratio is 1.2, and (2, 1, 0) becomes (2.4, 1.2,
		// 0); Awake runs once per component, so the scaling is applied only once.
		Vector3 v3tmp = menuShopEff.transform.position;
		v3tmp *= fRatio;
		menuShopEff.transform.position = v3tmp;


        // Bubbles start hidden; Start later calls SetEventBubble to show any that apply.
        adventureEventBubbleObj.SetActive(false);
        challengeEventBubbleObj.SetActive(false);
        eventBossRaidObj.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        // The forge button and the coin exchange, challenge and cooperative locks are hidden
        // unconditionally; only the two locks below depend on progress.
        mg_ForgeBtn.SetActive(false);
        // Shown while this stage is uncleared; ClickProduction tests the same pair, so the lock
        // and the click gate must change together.
        mg_UneForgeActLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103));
        mg_CoinExchangeActLock.SetActive(false);
        mg_ChallengeActLock.SetActive(false);
        // Same stage pair as the gate in ClickAllianceMenu.
        mg_AllianceActLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111));
        mg_CooperativeActLock.SetActive(false);
        SetEventBubble();

    }
    void Update()
    {
        if (mg_ShopNotifyIcon != null && EpicTales.s_Instance != null)
        {
            // Seconds left until m_fSummonBuyTime5; zero or less means the time has passed and the
            // badge shows, e.g. 120 at time 100 leaves 20, so the badge stays hidden.
            float time = EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup;
            if (time <= 0f)
            {
                // Comparing activeSelf first skips redundant SetActive calls on frames where
                // nothing changed.
                if (!mg_ShopNotifyIcon.activeSelf)
                {
                    mg_ShopNotifyIcon.SetActive(true);
                }
            }
            else
            {
                if (mg_ShopNotifyIcon.activeSelf)
                {
                    mg_ShopNotifyIcon.SetActive(false);
                }
            }
        }

        if (mg_AdventureNotifyIcon != null)
        {
            // Either a dungeon or an abyss notification is enough to show the badge.
            if (UIManager.s_Instance.getDungeonNotify() || UIManager.s_Instance.getAbyssNotify())
            {
                if (!mg_AdventureNotifyIcon.activeSelf)
                {
                    mg_AdventureNotifyIcon.SetActive(true);
                }
            }
            else
            {
                if (mg_AdventureNotifyIcon.activeSelf)
                {
                    mg_AdventureNotifyIcon.SetActive(false);
                }
            }
        }
        if (mg_ChallengeNotifyIcon != null)
        {
            // Unlike the other badges, this one calls SetActive every frame without comparing
            // activeSelf first.
            if (UIManager.s_Instance.getAreanNotify() || UIManager.s_Instance.getGoldenIslandsNotify())
            {
                mg_ChallengeNotifyIcon.SetActive(true);
            }
            else
            {
                mg_ChallengeNotifyIcon.SetActive(false);
            }
        }

        if (mg_ProductionNotifyIcon != null)
        {
            // Any one of the four flags is enough to show the badge.
            if (UIManager.s_Instance.getTownNotify() || UIManager.s_Instance.getMineNotify() || UIManager.s_Instance.getMagicSocietyNotify() || UIManager.s_Instance.getTrainingNotify())
            {
                if (!mg_ProductionNotifyIcon.activeSelf)
                {
                    mg_ProductionNotifyIcon.SetActive(true);
                }
            }
            else
            {
                if (mg_ProductionNotifyIcon.activeSelf)
                {
                    mg_ProductionNotifyIcon.SetActive(false);
                }
            }
        }
    }

    public void SetEventBossRaidObj(bool flag)
    {
        eventBossRaidObj.SetActive(flag);
    }

    /// <summary>
    /// Safe to call again when event state changes: each bubble is hidden first, so an event that
    /// has ended clears its bubble.
    /// </summary>
    public void SetEventBubble()
    {
        adventureEventBubbleObj.SetActive(false);
        // Checked in the order 1, 4, 5, and only the first one playing fills the text, so if
        // several run at once the earlier check wins; every variant puts string 4432 on a second
        // line.
        if (EpicTales.s_Instance.IsEventPlaying(1))
        {
            adventureEventBubbleObj.SetActive(true);
            adventureEventBubbleText.text = string.Format("{0}\n{1}", Translation.GetStr(4386), Translation.GetStr(4432));
        }
        else if (EpicTales.s_Instance.IsEventPlaying(4))
        {
            adventureEventBubbleObj.SetActive(true);
            adventureEventBubbleText.text = string.Format("{0}\n{1}", Translation.GetStr(4425), Translation.GetStr(4432));
        }
        else if (EpicTales.s_Instance.IsEventPlaying(5))
        {
            adventureEventBubbleObj.SetActive(true);
            adventureEventBubbleText.text = string.Format("{0}\n{1}", Translation.GetStr(4427), Translation.GetStr(4432));
        }


        challengeEventBubbleObj.SetActive(false);
        // The challenge bubble is independent of the adventure bubble and depends on event 0
        // alone.
        if (EpicTales.s_Instance.IsEventPlaying(0))
        {
            challengeEventBubbleObj.SetActive(true);
            challengeEventBubbleText.text = string.Format("{0}\n{1}", Translation.GetStr(9), Translation.GetStr(4432));
        }



    }

    public void RefreshBoostIcon()
    {
        // Both icons are reset, then each boostEvent entry above 1f turns one on; the loop never
        // turns an icon off, so a single qualifying entry suffices, e.g. {ArenaAddCoin: 1.5,
        // another: 1.0} lights only the challenge icon.
        adventureBoostIcon.SetActive(false);
        challengeBoostIcon.SetActive(false);

        // Keys are copied into a list, which the loop then walks by index.
        System.Collections.Generic.List<eServerEventType> keys = new System.Collections.Generic.List<eServerEventType>(EpicTales.s_Instance.boostEvent.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (EpicTales.s_Instance.boostEvent[keys[i]] > 1f)
            {
                // ArenaAddCoin is the only key routed to the challenge icon; every other boosted
                // key lights the adventure icon.
                if (keys[i] == eServerEventType.ArenaAddCoin)
                {
                    challengeBoostIcon.SetActive(true);
                }
                else
                {
                    adventureBoostIcon.SetActive(true);
                }
            }
        }
    }

    public void CheckHeroPlaceNoti()
    {
        // Not polled in Update, so this badge changes only when this method is called.
        mg_HeroPlaceNoti.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroPartyNotify());
    }

    public void ClickHeroStory()
    {
        // Gate: until this stage is cleared, a NoticePopup with string 6082 formatted with two
        // numbers is shown instead of the menu.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 5, 12));

            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
        UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
    }

    public void ClickHeroMatch()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ArenaMenu);
    }

    public void ClickHeroHolyPlace()
    {
        // If the hero select canvas is already open, only GoodsCanvas's right menu is switched off
        // and no menu is shown.
        if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true)
        {
            GoodsCanvas.s_Instance.SetRightMenu(false);
            return;
        }

        // Cleared to 0 before ShowMenu, so the canvas opens with this value zeroed.
        UIManager.s_Instance.mi_SelectHeroCanvasVnum = 0;
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
    }

    public void ClickMissionPopup()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.AchievementMenu);
        UIManager.s_Instance.m_AchievementMenu.SettingMenu();
    }

    public void ClickDungeon()
    {
        // Same gate pattern as ClickHeroStory, using this stage pair and its own format numbers.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 2, 1));

            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
        UIManager.s_Instance.m_DungeonMenu.SettingMenu(DungeonType.None);
    }

    public void ClickAllianceMenu()
    {
        // Must match the pair used for mg_AllianceActLock in Start.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 11));

            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.AllianceMenu);
        UIManager.s_Instance.m_AllianceMenu.SettingMenu();
    }

    public void ClickCooperativeMenu()
    {
 		// Opens without any progress check; the cooperative lock is hidden unconditionally in
 		// Start.
 		UIManager.s_Instance.ShowMenu(MENUNAME_E.CooperativeMenu);
		UIManager.s_Instance.m_CooperativeMenu.SettingMenu(); 
    }

    public void ClickAdventureMenu()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.WorldMapMenu);
        UIManager.s_Instance.m_WorldMapMenu.SettingMenu(false);
    }

    public void ClickChallengeMenu()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
        UIManager.s_Instance.m_ChallengeMenu.SettingMenu();
    }

    public void ClickAdmissionMenu()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
        UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
    }

    public void ClickShopMenu()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }

    public void ClickCoinExchangeMenu()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.CoinExchangeMenu);
        UIManager.s_Instance.m_CoinExchangeMenu.SettingMenu();
    }

    public void ClickAbyssMenu()
    {
        // Same gate pattern as ClickHeroStory, with this method's stage pair.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 3, 12));

            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
        UIManager.s_Instance.m_AbyssMenu.SettingMenu();
    }

    public void ClickProduction()
    {
        // Must match the pair used for mg_UneForgeActLock in Start.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 3));

            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
        UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
    }

    public void ClickForge()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ForgeMenu);
        UIManager.s_Instance.m_ForgeMenu.SettingMenu();
    }
}
