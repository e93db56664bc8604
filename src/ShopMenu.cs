/*
 * Runs the shop screen. It switches between tab panels, checks prices and limits against cached
 * balances before each purchase, and then sends the purchase to the game server or store in a
 * coroutine. Each coroutine writes the reply into EpicTales.s_Instance and shows a result popup or
 * summon effect. Tab panels are built from bundled prefabs under parentObj the first time
 * ChangeShop selects them, and after that they are only shown or hidden. BuyShop is the single
 * purchase entry: each failed check shows a popup and returns, otherwise it starts at most one
 * purchase coroutine. The reward coroutines share rewardList; each clears it first and fills it
 * with one ShopReward per returned item before the effect display gets it.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UIMenu that UIManager opens and hides under MENUNAME_E.ShopMenu. Balances, timers and counters
/// are not kept here but on EpicTales.s_Instance, so this component mostly reads that state and
/// writes server replies back into it.
/// </summary>
public class ShopMenu : UIMenu
{
    /// <summary>
    /// Current tab. ChangeShop overwrites it, and SettingMenu reopens whatever it holds, so the
    /// inspector value is the tab shown the first time. ChangeShop stores Shoes as Gold, so Shoes
    /// is never kept here after a switch.
    /// </summary>
    public ShopType shopType = ShopType.Summon;

	/// <summary>
	/// Tab panels. Each may be assigned in the inspector or left null. When null, ChangeShop
	/// instantiates the prefab on first selection and keeps the instance here, so later switches
	/// reuse it.
	/// </summary>
	public GameObject goldMenu;
	public GameObject shoesMenu;
	public GameObject gemMenu;
	public GameObject trophyMenu;
	/// <summary>
	/// Shown only while at least one event gacha is inside its buy period, as decided by
	/// IsEventShop(false) in OnEnable.
	/// </summary>
	public GameObject eventBtn;

	/// <summary>
	/// One highlight object per tab, indexed by the integer value of ShopType. ChangeShop turns on
	/// only the entry whose index equals the current type and turns every other one off.
	/// </summary>
	public GameObject[] shopSelectImg;

	/// <summary>
	/// Filled from the gem prefab's child hierarchy when ChangeShop creates the gem panel. Hiding
	/// getBagObj also lowers this grid's constraintCount by one.
	/// </summary>
	public GridLayoutGroup gemLayout;
	/// <summary>
	/// The gem bag cell inside the gem grid. The gem tab hides it depending on content-open and
	/// review flags.
	/// </summary>
	public GameObject getBagObj;
	/// <summary>
	/// Shared horizontal scrollbar. The gem and trophy prefabs get it wired into their ScrollRect
	/// when they are created, and ChangeShop hides it only on the Gold tab.
	/// </summary>
	public GameObject scrollBar;
	/// <summary>
	/// Turned on once the timed summon cooldown in m_fSummonBuyTime5 has run out, and off while it
	/// is still running.
	/// </summary>
	public GameObject mg_SummonNotifyIcon;
	/// <summary>
	/// On while SeedPackDay is positive and fewer than 3 seed packs have been bought; 3 is the same
	/// cap BuyShop enforces for package box 2.
	/// </summary>
	public GameObject mg_PackageNotifyIcon;

    /// <summary>
    /// Parent transform for every tab prefab that ChangeShop instantiates.
    /// </summary>
    public GameObject parentObj;

    /// <summary>
    /// Kept as the PackageMenu component, so showing or hiding goes through its gameObject;
    /// RefreshAllCell is called each time the tab opens and after purchases.
    /// </summary>
    public PackageMenu packageMenu;

    /// <summary>
    /// Kept as the EventMenu component; RefreshAllCell runs when the tab opens and after each event
    /// pull.
    /// </summary>
    public EventMenu eventMenu;

    /// <summary>
    /// Kept as the SummonMenu component; RefreshCell runs every time the summon tab is shown, and
    /// the tutorial code scrolls its first grandchild directly.
    /// </summary>
    public SummonMenu summonMenu;

    /// <summary>
    /// Trophy coin display. It is visible only while the trophy panel is active, and its text shows
    /// coinExchangeDic[1].ExchangeCoin.
    /// </summary>
    public GameObject trophyObj;
    public Text trophyText;

    /// <summary>
    /// Lock overlays that Start hides without any condition.
    /// </summary>
    public GameObject mg_PackageLock;
    public GameObject mg_TrophyLock;
    public GameObject mg_GemLock;

    /// <summary>
    /// Hidden by OnEnable during tutorial 9. In that case the UI sound that OnEnable plays
    /// otherwise is skipped as well.
    /// </summary>
    public GameObject shopNPC;

    /// <summary>
    /// Reward list shared by BuyTutoShop and the reward coroutines. Each clears it at its start and
    /// then adds one entry per returned item, in reply order.
    /// </summary>
    public List<ShopReward> rewardList = new List<ShopReward>();

    /// <summary>
    /// Runs each time the shop is shown. It refreshes the header state and starts the shop music;
    /// OnDisable restores the music.
    /// </summary>
    private void OnEnable()
    {
		// Runs before any tab is switched, so it reflects whichever panel was left active the last
		// time.
		RefreshTrophyText();
        // Passes false so tutorial 9 does not hide the event button here. ChangeShop's default
        // call still sends an event tab request back to Summon during that tutorial.
        eventBtn.SetActive(IsEventShop(false));

		// Background track 12 plays while the shop is open; OnDisable switches back to track 1.
		EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(12, true);

        // During tutorial 9 the NPC is hidden and no NPC sound is started; otherwise UI sound 36
        // plays once.
        if (EpicTales.IsTutorial(9))
        {
            shopNPC.SetActive(false);
        }
        else
        {
            EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(36, -1, false);
        }
	}

    /// <summary>
    /// Does nothing when EpicTales.s_Instance is null, since both audio calls go through it.
    /// </summary>
    public void OnDisable()
    {
        if (EpicTales.s_Instance == null)
            return;

        // Restores background track 1 and stops the UI sound that OnEnable may have started.
        EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(1, true);
        EpicTales.s_Instance.m_audioBoxMgr.StopUI2Sound();
    }

    /// <summary>
    /// Clears the three lock overlays once, before the first frame.
    /// </summary>
    private void Start()
    {
        mg_PackageLock.SetActive(false);
        mg_TrophyLock.SetActive(false);
        mg_GemLock.SetActive(false);
    }


    /// <summary>
    /// Polls the notify icons every frame. It never buys anything or refreshes panels, and it stops
    /// early when EpicTales.s_Instance is missing.
    /// </summary>
    private void Update()
    {
        if (EpicTales.s_Instance == null) 
			return;

        if (mg_SummonNotifyIcon != null)
		{
			// m_fSummonBuyTime5 is an absolute time on the TimeManager.realtimeSinceStartup clock;
			// CoSummon sets it to server seconds plus the current time. Example: a reply of 600
			// received at time 100 stores 700. At 650 the difference is 50 and the icon stays off;
			// at 700 it reaches 0 and the icon turns on.
			float fBuyTime5 = EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup;
			if (fBuyTime5 <= 0f)
			{
				// Calls SetActive only when the state actually changes, so the per-frame poll does
				// not touch an icon that is already right.
				if (mg_SummonNotifyIcon.activeSelf == false)
                {
                    mg_SummonNotifyIcon.SetActive(true);
				}
			}
			else
			{
				if (mg_SummonNotifyIcon.activeSelf == true)
				{
                    mg_SummonNotifyIcon.SetActive(false);
				}
			}
		}

        if (mg_PackageNotifyIcon != null)
        {
            // Uses the same limit of 3 that BuyShop checks for the seed pack. Unlike the summon
            // icon, it calls SetActive every frame without comparing the current state.
            if (EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0 && EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount < 3) {
				mg_PackageNotifyIcon.SetActive(true);
            }
            else
            {
				mg_PackageNotifyIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes the shop through UIManager rather than disabling the object directly, so UIManager's
    /// menu bookkeeping stays consistent.
    /// </summary>
    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.ShopMenu);
    }

    /// <summary>
    /// Reopens the stored tab. It then sets the summon icon with the same rule as Update, so the
    /// icon is right before the first frame; the two copies of that rule have to stay in sync.
    /// </summary>
    public void SettingMenu()
    {        
        ChangeShop((int)shopType);

		// Same cooldown test as Update: a difference of zero or less turns the icon on.
		if (mg_SummonNotifyIcon != null)
		{
			float fBuyTime5 = EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup;
			if (fBuyTime5 <= 0f)
			{
				if (mg_SummonNotifyIcon.activeSelf == false)
                {
                    mg_SummonNotifyIcon.SetActive(true);
				}
			}
			else
			{
				if (mg_SummonNotifyIcon.activeSelf == true)
				{
                    mg_SummonNotifyIcon.SetActive(false);
				}
			}
		}

        // Tutorial 0 follows two paths, depending on whether reset marathon mode is on.
        if (EpicTales.IsTutorial(0))
        {
            if (EpicTales.s_Instance.isResetMarathon == false)
            {
                // Without reset marathon, tutorial dialogue 12 starts.
                EpicTales.s_Instance.TutoDialogue(12);
            }
            else
            {
                // With reset marathon, the summon list content is moved to x = -1159.
                // CoResetMarathon applies the same offset after its pull. This depends on the
                // SummonMenu prefab keeping the scrolled content as its first grandchild.
                if(EpicTales.s_Instance.isResetMarathon == true && summonMenu != null)
                {
                    summonMenu.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-1159f, 0f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Reads the trophy panel's active state, so it only gives the right answer after ChangeShop
    /// has toggled the panels; that is why ChangeShop calls it last.
    /// </summary>
    void RefreshTrophyText()
    {
        if (trophyMenu != null && trophyMenu.activeSelf)
        {
            trophyObj.SetActive(true);
            // coinExchangeDic must contain key 1, or the lookup throws. The "n0" format adds group
            // separators and no decimals, so 12345 shows as 12,345 under an English culture.
            trophyText.text = EpicTales.s_Instance.coinExchangeDic[1].ExchangeCoin.ToString("n0");
        }
        else
        {
            trophyObj.SetActive(false);
        }
    }

    /// <summary>
    /// Every branch follows one pattern. On first use it instantiates the prefab under parentObj,
    /// resetting scale and local position because SetParent keeps world-space values by default;
    /// otherwise it reactivates the kept panel. It then hides every other panel that exists, and
    /// the null checks leave never-created panels alone. The scrollbar, highlight and trophy header
    /// are updated at the end.
    /// </summary>
    public void ChangeShop(int iShopType)
    {
        // A request for the event tab with no gacha in its buy period, or made during tutorial 9,
        // falls back to the summon tab.
        if (iShopType == (int)ShopType.Event && IsEventShop() == false)
            iShopType = (int)ShopType.Summon;

        shopType = (ShopType)iShopType;

        if (shopType == ShopType.Summon)
        {
            if (summonMenu == null)
            {
                // Summon, package and event panels are kept as their component, so the new
                // GameObject's component is fetched and stored instead of the GameObject itself.
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/SummonMenu") as GameObject;
                GameObject go = Instantiate(prefab);
                go.transform.SetParent(parentObj.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                summonMenu = go.GetComponent<SummonMenu>();
            }
            else
            {
                summonMenu.gameObject.SetActive(true);
            }

            // Refreshes the cells on every visit, whether the panel was just built or reused.
            summonMenu.RefreshCell();

            if (goldMenu)
                goldMenu.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Gold || shopType == ShopType.Shoes)
        {
            // Shoes requests also land here and are stored as Gold, so the gold panel serves both.
            // The scrollbar and highlight logic below then see Gold.
            shopType = ShopType.Gold;

            if (goldMenu == null)
            {
                // Gold, shoes, gem and trophy panels are kept as plain GameObjects, so they are
                // toggled directly without .gameObject.
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/GoldMenu") as GameObject;
                goldMenu = Instantiate(prefab);
                goldMenu.transform.SetParent(parentObj.transform);
                goldMenu.transform.localScale = Vector3.one;
                goldMenu.transform.localPosition = Vector3.zero;
            }
            else
            {
                goldMenu.gameObject.SetActive(true);
            }

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Shoes)
        {
            if (shoesMenu == null)
            {
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/ShoesMenu") as GameObject;
                shoesMenu = Instantiate(prefab);
                shoesMenu.transform.SetParent(parentObj.transform);
                shoesMenu.transform.localScale = Vector3.one;
                shoesMenu.transform.localPosition = Vector3.zero;
            }
            else
            {
                shoesMenu.gameObject.SetActive(true);
            }

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (goldMenu)
                goldMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Gem)
        {
            if (gemMenu == null)
            {
                // The gem prefab is loaded by its bundle path and parented like the others, then
                // gets the extra wiring below.
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/GemMenu") as GameObject;
                gemMenu = Instantiate(prefab);
                gemMenu.transform.SetParent(parentObj.transform);
                gemMenu.transform.localScale = Vector3.one;
                gemMenu.transform.localPosition = Vector3.zero;
                // Hooks the shared scrollBar into the ScrollRect on child 0, and caches the grid
                // at child 0/0 and its first child as the bag cell. These lookups only happen when
                // the panel is created here, so an inspector-assigned gemMenu keeps whatever
                // getBagObj and gemLayout were set there.
                gemMenu.transform.GetChild(0).GetComponent<ScrollRect>().horizontalScrollbar = scrollBar.GetComponent<Scrollbar>();
                getBagObj = gemMenu.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
                gemLayout = gemMenu.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>();
            }
            else
            {
                gemMenu.gameObject.SetActive(true);
            }

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (goldMenu)
                goldMenu.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Package)
        {
            if (packageMenu == null)
            {
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/PackageMenu") as GameObject;
                GameObject go = Instantiate(prefab);
                go.transform.SetParent(parentObj.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                packageMenu = go.GetComponent<PackageMenu>();
            }
            else
            {
                packageMenu.gameObject.SetActive(true);
            }

            // Package cells are refreshed on every visit, just like summon and event.
            packageMenu.RefreshAllCell();

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (goldMenu)
                goldMenu.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Trophy)
        {
            if (trophyMenu == null)
            {
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/TrophyMenu") as GameObject;
                trophyMenu = Instantiate(prefab);
                trophyMenu.transform.SetParent(parentObj.transform);
                trophyMenu.transform.localScale = Vector3.one;
                trophyMenu.transform.localPosition = Vector3.zero;
                // Like the gem panel, the trophy panel's ScrollRect on child 0 gets the shared
                // scrollbar, but only when it is created here.
                trophyMenu.transform.GetChild(0).GetComponent<ScrollRect>().horizontalScrollbar = scrollBar.GetComponent<Scrollbar>();
            }
            else
            {
                trophyMenu.gameObject.SetActive(true);
            }

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (goldMenu)
                goldMenu.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (eventMenu)
                eventMenu.gameObject.SetActive(false);
        }
        else if (shopType == ShopType.Event)
        {
            if (eventMenu == null)
            {
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/EventMenu") as GameObject;
                GameObject go = Instantiate(prefab);
                go.transform.SetParent(parentObj.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                eventMenu = go.GetComponent<EventMenu>();
            }
            else
            {
                eventMenu.gameObject.SetActive(true);
            }

            // Event cells are refreshed on every visit, after the panel is active.
            eventMenu.RefreshAllCell();

            if (summonMenu)
                summonMenu.gameObject.SetActive(false);
            if (goldMenu)
                goldMenu.SetActive(false);
            if (shoesMenu)
                shoesMenu.SetActive(false);
            if (gemMenu)
                gemMenu.SetActive(false);
            if (packageMenu)
                packageMenu.gameObject.SetActive(false);
            if (trophyMenu)
                trophyMenu.SetActive(false);
        }

        // On the gem tab the bag cell is hidden when gem bag content is closed, or when it is open
        // and NetworkMgr.isReviewVer is set. The activeSelf guard means the count drops only once
        // per hide. Example: a count of 5 becomes 4 on the first visit and stays 4 on later
        // visits, because the cell is already inactive.
        if (shopType == ShopType.Gem)
        {
			if (EpicTales.s_Instance.m_contentOpenMgr.isGemBag == true)
			{
				if (NetworkMgr.isReviewVer && getBagObj.activeSelf == true)
				{
					getBagObj.SetActive(false);
					gemLayout.constraintCount -= 1;
				}
			}
			else
			{
				if (getBagObj.activeSelf == true)
				{
					getBagObj.SetActive(false);
					gemLayout.constraintCount -= 1;
				}
			}
            scrollBar.SetActive(true);
        }
        else if (shopType == ShopType.Summon  || shopType == ShopType.Package || shopType == ShopType.Trophy || shopType == ShopType.Event)
        {
            scrollBar.SetActive(true);
        }
        else
        {
            scrollBar.SetActive(false);
        }

        // Example: if the current type's integer value is 2, only shopSelectImg[2] is turned on
        // and every other entry is turned off. Indices past the array length simply get no
        // highlight.
        for (int i = 0; i < shopSelectImg.Length; ++i)
        {
            if (i == (int)shopType)
                shopSelectImg[i].SetActive(true);
            else
                shopSelectImg[i].SetActive(false);
        }

        // Runs after the panels are toggled, so the trophy header follows the newly active panel.
        RefreshTrophyText();
    }

    /// <summary>
    /// Step before a purchase. Trophy item 4 opens the hero selection popup without hiding other
    /// popups. Every other item opens ShopBuyResultPopup in confirm mode with the same type, box
    /// and index.
    /// </summary>
    public void BuyConfirm(ShopType sType, int iBoxId, byte idx)
    {
        if(sType == ShopType.Trophy && idx == 4)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.SelectHeroSummonPopup, false);
            UIManager.s_Instance.m_SelectHeroSummonPopup.SettingPopup();
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.ShopBuyResultPopup);
            UIManager.s_Instance.m_ShopBuyResultPopup.ConfirmPopup(sType, iBoxId, idx);
        }
    }

    /// <summary>
    /// Tutorial purchase. Only step 2 without reset marathon calls the server, through
    /// CoResetMarathon; the other steps build one reward on the client and play its effect. Steps
    /// are offset by one between the two modes: without reset marathon, steps 3 and 4 give the hero
    /// and the item; with it, steps 2 and 3 do.
    /// </summary>
    public void BuyTutoShop()
    {
        rewardList.Clear();
        int iVnum = 0;
        int iCount = 0;

        if(EpicTales.s_Instance.isResetMarathon == false)
        {
            if(EpicTales.m_tutoStep == 2)
            {
                // Returns right away, because CoResetMarathon handles rewards, effects and sound
                // itself. This path runs even outside tutorial 0.
                StartCoroutine(CoResetMarathon());
                return;
            }
            else if(EpicTales.m_tutoStep == 3)
            {
                iVnum = 11001;       // 샤른 S
                // For heroes, Cnt carries the grade, as in the coroutines below, so the hero is
                // granted at its start grade. heroElementDic must contain this vnum.
                iCount = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[iVnum].startGrade;
            }
            else if(EpicTales.m_tutoStep == 4)
            {
                iVnum = -10004;             // 영웅 목걸이
                // A negative vnum takes the item effect path in the sign test below; the count is
                // 20.
                iCount = 20;
            }
        }
        else
        {
            if (EpicTales.m_tutoStep == 2)
            {
                iVnum = 11001;       // 샤른 S
                iCount = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[iVnum].startGrade;
            }
            else if (EpicTales.m_tutoStep == 3)
            {
                iVnum = -10004;             // 영웅 목걸이
                iCount = 20;
            }
        }
        
        // The reward is built and shown only inside tutorial 0; outside it, only the server path
        // for step 2 above can have run.
        if(EpicTales.IsTutorial(0))
        {
            // Builds both a hero-style ShopReward and a server-style SvrRewardItem for the same
            // vnum and count, so whichever effect is chosen gets the list type it takes.
            ShopReward reward = new ShopReward();
            reward.Vnum = iVnum;
            reward.Cnt = iCount;
            reward.bHaveHero = false;
            reward.getType = CharSummonType_E.FirstGet;
            reward.HeroPiece = 0;
            rewardList.Add(reward);

            List<SvrRewardItem> receiveList = new List<SvrRewardItem>();
			SvrRewardItem receiveData = new SvrRewardItem();
			receiveData.Vnum = iVnum;
			receiveData.Cnt = iCount;
			receiveList.Add(receiveData);

            // Refreshes notify data and hides open popups before the effect appears.
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            UIManager.s_Instance.IsShowPopupHide();


            // Positive vnums are treated as heroes and shown with rewardList; any other vnum is
            // shown through the item effect with receiveList.
            if (iVnum > 0)
            {
                UIManager.s_Instance.ShowShopHeroSummonEff01(this.rewardList);
            }
            else
            {
                UIManager.s_Instance.ShowShopItemSummonEff01(receiveList);
            }

            // bgm off
            EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute = true;
            // 효과음 on
            EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE012, -1, false);
        }
    }

    /// <summary>
    /// Checks a purchase against locally cached balances before contacting the server. When
    /// NetworkMgr.IsConnected() is false nothing happens at all, not even a popup. Each failed
    /// check shows TermsNotSatisfyPopup or NoticePopup and returns. The coroutines also map server
    /// error codes to the same popups, so the reply covers what these checks do not.
    /// </summary>
    public void BuyShop(ShopType sType, int iBoxId, byte idx)
    {
        if (true == NetworkMgr.IsConnected())
        {
            // Summon prices by idx: 0 costs 150 gems, 1 costs 1500, 2 costs 75, 3 costs 750 and 6
            // costs 1000; 4 and 5 are paid in gold. Indices 2 to 5 also need room in
            // soulStoneInven.
            if (sType == ShopType.Summon)
            {
                if (idx == 0)
                {
                    if (EpicTales.s_Instance.m_iGem < 150)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 1)
                {
                    if (EpicTales.s_Instance.m_iGem < 1500)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 2)
                {
                    if (EpicTales.s_Instance.m_iGem < 75)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                    // Indices 2 and 4 need fewer than 200 soul stones, while 3 and 5 need fewer
                    // than 190. Example: with 195 stones, idx 2 passes and idx 3 shows the
                    // inventory popup.
                    if (EpicTales.s_Instance.soulStoneInven.Count >= 200)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
                        return;
                    }
                }
                else if (idx == 3)
                {
                    if (EpicTales.s_Instance.m_iGem < 750)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                    if (EpicTales.s_Instance.soulStoneInven.Count >= 190)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
                        return;
                    }
                }
                else if (idx == 4)
                {
                    // Gold is checked only while the timed cooldown is still running; once
                    // m_fSummonBuyTime5 has passed, idx 4 skips the gold check. Example: with 30
                    // seconds left and 1500 gold it is refused; with no time left, the gold
                    // balance is not checked.
                    if (EpicTales.s_Instance.m_fSummonBuyTime5 - TimeManager.realtimeSinceStartup > 0f
                        && EpicTales.s_Instance.m_iGold < 2000)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
                        return;
                    }
                    if (EpicTales.s_Instance.soulStoneInven.Count >= 200)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
                        return;
                    }
                }
                else if (idx == 5)
                {
                    // idx 5 needs 20000 gold at any time, unlike idx 4, whose gold check depends
                    // on the cooldown.
                    if (EpicTales.s_Instance.m_iGold < 20000)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
                        return;
                    }
                    if (EpicTales.s_Instance.soulStoneInven.Count >= 190)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
                        return;
                    }
                }
                else if (idx == 6)
                {
                    if (EpicTales.s_Instance.m_iGem < 1000)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }

                // Reached only when every check for the given idx passed; an idx outside 0 to 6
                // has no checks here and is sent as is.
                StartCoroutine(CoSummon(iBoxId, idx));
            }
            else if (sType == ShopType.Gold)
            {
                if (idx == 0)
                {
                    // The price of gold pack 0 comes from goldShopLimit, indexed by how many have
                    // already been bought. Example: with 3 entries and m_iGoldBuyCount5 = 1, the
                    // price is goldShopLimit[1].count gems. At 3 the count check stops it first,
                    // before the index would run past the list.
                    if(EpicTales.s_Instance.m_iGoldBuyCount5 >= EpicTales.s_Instance.m_protoDataMgr.goldShopLimit.Count)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
                        return;
                    }
                    if (EpicTales.s_Instance.m_iGem < EpicTales.s_Instance.m_protoDataMgr.goldShopLimit[EpicTales.s_Instance.m_iGoldBuyCount5].count)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 1)
                {
                    // Gold packs 1 to 5 have fixed gem prices: 88, 300, 500, 1760 and 3520.
                    if (EpicTales.s_Instance.m_iGem < 88)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 2)
                {
                    if (EpicTales.s_Instance.m_iGem < 300)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 3)
                {
                    if (EpicTales.s_Instance.m_iGem < 500)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 4)
                {
                    if (EpicTales.s_Instance.m_iGem < 1760)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 5)
                {
                    if (EpicTales.s_Instance.m_iGem < 3520)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }

                // CoGold gets only the idx; the box id is not sent for gold.
                StartCoroutine(CoGold(idx));
            }
            else if (sType == ShopType.Shoes)
            {
                if (idx == 0)
                {
                    // Same scheme as gold pack 0, but using shoesShopLimit and m_iShoesBuyCount5;
                    // the count check has to stay ahead of the indexed price lookup.
                    if (EpicTales.s_Instance.m_iShoesBuyCount5 >= EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit.Count)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
                        return;
                    }
                    if (EpicTales.s_Instance.m_iGem < EpicTales.s_Instance.m_protoDataMgr.shoesShopLimit[EpicTales.s_Instance.m_iShoesBuyCount5].count)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 1)
                {
                    // Shoes packs 1 to 4 have fixed gem prices: 135, 180, 225 and 270.
                    if (EpicTales.s_Instance.m_iGem < 135)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 2)
                {
                    if (EpicTales.s_Instance.m_iGem < 180)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 3)
                {
                    if (EpicTales.s_Instance.m_iGem < 225)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }
                else if (idx == 4)
                {
                    if (EpicTales.s_Instance.m_iGem < 270)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                        UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                        return;
                    }
                }

                StartCoroutine(CoShoes(idx));
            }
            else if (sType == ShopType.Gem)
            {
                // Gem packs are store purchases, so no gem balance is checked here. iPrice only
                // feeds the age-based spending cap, and it must match the table in CoGem, which
                // adds the same amounts to m_iTotalPurchase after a success. An idx outside 0 to 7
                // keeps a price of 0.
                int iPrice = 0;
                if (idx == 0)
                {
                    iPrice = 840;
                }
                else if (idx == 1)
                {
                    iPrice = 120;
                }
                else if (idx == 2)
                {
                    iPrice = 480;
                }
                else if (idx == 3)
                {
                    iPrice = 840;
                }
                else if (idx == 4)
                {
                    iPrice = 1800;
                }
                else if (idx == 5)
                {
                    iPrice = 3600;
                }
                else if (idx == 6)
                {
                    iPrice = 4800;
                }
                else if (idx == 7)
                {
                    iPrice = 9800;
                }

                // Age type 1 caps m_iTotalPurchase plus the new price at 5000, and type 2 caps it
                // at 20000; other types have no cap here. Example: a type 1 player with 4500 spent
                // may buy idx 1 (total 4620) or idx 2 (4980), but not idx 3 (5340).
                if (EpicTales.s_Instance.m_iAgeType == 1)
                {
                    if (EpicTales.s_Instance.m_iTotalPurchase +iPrice > 5000)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4460));
                        return;
                    }
                }
                else if (EpicTales.s_Instance.m_iAgeType == 2)
                {
                    if (EpicTales.s_Instance.m_iTotalPurchase + iPrice > 20000)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4460));
                        return;
                    }
                }

                StartCoroutine(CoGem(idx));
            }
            else if (sType == ShopType.Package)
            {
                // Box 2 is the seed pack. Only the 3-purchase cap is checked, and the purchase
                // goes through CoSummon instead of CoPackage. CoSummon raises SeedPackBuyCount
                // itself when idx is 99.
                if (iBoxId == 2)
                {
                    if (EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount >= 3)
                    {
						UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
						UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(480));        // 구매 횟수 초과
						return;
                    }

                    StartCoroutine(CoSummon(iBoxId, idx));
                    return;
                }
                else
                {
                    // Box 0 items have their own gem prices; idx 0 is additionally limited by
                    // StartPackRemainTime.
                    if (iBoxId == 0)
                    {
                        if (idx == 0)
                        {
                            if (EpicTales.s_Instance.m_iGem < 100)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);                      
                                return;
                            }
                            // StartPackRemainTime is compared with the realtimeSinceStartup clock,
                            // like the other stored end times; at or past it, the deal is refused
                            // with the period notice.
                            if (EpicTales.s_Instance.m_PackageShop.StartPackRemainTime - TimeManager.realtimeSinceStartup <= 0f)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));        // 기간 초과
                                return;
                            }
                        }
                        else if (idx == 1)
                        {
                            if (EpicTales.s_Instance.m_iGem < 1800)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if (idx == 2)
                        {
                            if (EpicTales.s_Instance.m_iGem < 200)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if (idx == 3)
                        {
                            if (EpicTales.s_Instance.m_iGem < 350)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if (idx == 4)
                        {
                            if (EpicTales.s_Instance.m_iGem < 1800)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if (idx == 5)
                        {
                            if (EpicTales.s_Instance.m_iGem < 2500)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Other boxes look up the package whose No minus 1 equals idx, so No
                        // counts from 1. If no entry matches, fPackagePeriod stays 0 and the
                        // period check below refuses the purchase.
                        float fPackagePeriod = 0f;
                        for (int i = 0; i < RootSingleTone.s_Instance.packageList.Count; ++i)
                        {
                            if (RootSingleTone.s_Instance.packageList[i].No - 1 == idx)
                            {
                                fPackagePeriod = UIManager.s_Instance.IsPackageBuyPeriod(RootSingleTone.s_Instance.packageList[i]);
                                break;
                            }
                        }

                        // Prices repeat every five indices: 0 and 5 cost 50 gems, 1 and 6 cost
                        // 150, 2 and 7 cost 300, 3 and 8 cost 500, and 4 and 9 cost 1000. The gem
                        // check runs before the period check, so a player short of gems sees the
                        // gem popup even for an expired package.
                        if(idx == 0 || idx == 5)
                        {
                            if (EpicTales.s_Instance.m_iGem < 50)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if(idx == 1 || idx == 6)
                        {
                            if (EpicTales.s_Instance.m_iGem < 150)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if(idx == 2 || idx == 7)
                        {
                            if (EpicTales.s_Instance.m_iGem < 300)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if(idx == 3 || idx == 8)
                        {
                            if (EpicTales.s_Instance.m_iGem < 500)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }
                        else if(idx == 4 || idx == 9)
                        {
                            if (EpicTales.s_Instance.m_iGem < 1000)
                            {
                                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                                return;
                            }
                        }

                        if (fPackagePeriod <= 0f)
                        {
                            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));        // 기간 초과
                            return;
                        }
                    }

                    // Both non-seed package branches end here, after their checks passed.
                    StartCoroutine(CoPackage(iBoxId, idx));
                    return;
                }
            }
            else if (sType == ShopType.Trophy)
            {
                // Trophy items are paid in the coin stored at coinExchangeDic[1], the same value
                // RefreshTrophyText shows. Costs: idx 0 is 5 on the first buy and 0 after; idx 1
                // is always 10; idx 2 and 3 are 100 first, then 20; idx 4 is 500 first, then 100.
                // Any higher idx keeps a cost of 0.
                int iConstCost = 0;
                if (idx == 0)
                {
                    // Item 0 is blocked once m_iTrophyShopItem1Count is positive; CoTrophy sets
                    // that count from the reply.
                    if (EpicTales.s_Instance.m_iTrophyShopItem1Count > 0)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));        // 구매 횟수 초과
                        return;
                    }
					iConstCost = EpicTales.s_Instance.IsTrophyShopFirstBuy(idx) == true ? 5 : 0;
                }
                else if (idx == 1)
                {
					iConstCost = 10;
                }
                else if (idx == 2)
                {
					iConstCost = EpicTales.s_Instance.IsTrophyShopFirstBuy(idx) == true ? 100 : 20;
                }
                else if (idx == 3)
                {
					iConstCost = EpicTales.s_Instance.IsTrophyShopFirstBuy(idx) == true ? 100 : 20;
                }
                else if (idx == 4)
                {
					iConstCost = EpicTales.s_Instance.IsTrophyShopFirstBuy(idx) == true ? 500 : 100;
                }
				// Example: idx 4 bought before costs 100, so a balance of 80 shows the coin notice
				// and nothing is sent.
				if (EpicTales.s_Instance.coinExchangeDic[1].ExchangeCoin < iConstCost)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4282));        // 코인 부족
                    return;
                }

                StartCoroutine(CoTrophy(iBoxId, idx));
            }
            else if (sType == ShopType.Event)
            {
                // eventGachaDic is indexed by idx directly, so the key must exist or the lookup
                // throws.
                SvrEventGacha svrEventGacha = EpicTales.s_Instance.eventGachaDic[idx];

                // The period is checked before the gem price, so an expired gacha shows the period
                // notice even when gems are short.
                float fEventPeriod = UIManager.s_Instance.IsEventBuyPeriod(svrEventGacha);
                if (fEventPeriod <= 0f)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));        // 기간 초과
                    return;
                }
                if (EpicTales.s_Instance.m_iGem < svrEventGacha.gem)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                    UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                    return;
                }

                // Event item 4 is a box gacha that is checked against the box table before
                // anything is bought.
                if(idx == 4)
                {
                    // check
                    int iBoxItemCount = 0;
                    // Counts the entries whose BoxItemCountList value equals the table's ItemCnt.
                    // BoxItemCountList must be at least as long as boxGachaDataList.
                    for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.boxGachaDataList.Count; ++i)
                    {
                        if (EpicTales.s_Instance.m_EventShop.BoxItemCountList[i] == EpicTales.s_Instance.m_protoDataMgr.boxGachaDataList[i].ItemCnt)
                        {
                            ++iBoxItemCount;
                        }
                    }

                    // When every entry matches, no purchase is sent. The result popup's choose
                    // dialog is shown instead, and on OK the box list reset coroutine from that
                    // popup runs on this component.
                    if (iBoxItemCount == EpicTales.s_Instance.m_protoDataMgr.boxGachaDataList.Count)
                    {
                        UIManager.s_Instance.m_ShopBuyResultPopup.ShowChoosePopup();
                        UIManager.s_Instance.m_ShopBuyResultPopup.choosePopup.SettingPopup(true
                            , Translation.GetStr(4441)
                            , Translation.GetStr(4443)
                            , Translation.GetStr(10096)
                            , (bool bOk) =>
                            {
                                if (bOk)
                                {
                                    StartCoroutine(UIManager.s_Instance.m_ShopBuyResultPopup.confirmMgr.boxGachaObj.CoResetBoxList());
                                }
                            });
                        return;
                    }
                }

                // Reached when the period and gem checks passed and, for item 4, not every box
                // entry matched.
                StartCoroutine(CoEventSummon(idx));
            }
        }
    }

    /// <summary>
    /// Package purchase. The product id comes from the special list for box 0 and from the package
    /// list for other boxes. After a success, gem, gold, package state, the m_ShopMainHero list and
    /// coin are all applied before the package cells refresh, so the cells read the new state.
    /// </summary>
    public IEnumerator CoPackage(int boxId, byte idx)
    {
        string SKU = string.Empty;
        if (boxId == 0)
        {
            SKU = NetworkMgr.Instance.ConvertIdxToSpecialProductId(idx);
        }
        else
        {
            SKU = NetworkMgr.Instance.ConvertIdxToPackageProductId(idx);
        }
        // Reply order: gem total, gold total, package shop state, m_ShopMainHero list, and the
        // amount of coin 1 to add.
        Response<int, int, SvrPackageShop, List<int>, int> sr = NetworkMgr.GameServer.SendOPREncrypted<int, int, SvrPackageShop, List<int>, int>("sendShopBuyPackage", new object[] { SKU, boxId, idx });
        // Yields until the reply arrives, with the loading bar shown; every state change below
        // happens only after that.
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("Gem : " + sr.Result1);
            DBG.Log("Gold : " + sr.Result2);

            // Sends a tracking key for three specific packages; other packages send none.
            if (boxId == 0 && idx == 0)
            {
				EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_HOT_DEAL");
			}
            else if (boxId == 1 && (idx == 3 || idx == 8))
            {
				EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_PACKAGE_STORY3");
			}
            else if (boxId == 1 && (idx == 4 || idx == 9))
            {
				EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_PACKAGE_STORY5");
			}

			// Gem and gold are set to the server totals, while coin 1 is added through AddCoin.
			EpicTales.s_Instance.m_iGem = sr.Result1;
            EpicTales.s_Instance.m_iGold = sr.Result2;
            EpicTales.s_Instance.SetPackageShop(sr.Result3);
            EpicTales.s_Instance.m_ShopMainHero = sr.Result4;
			EpicTales.s_Instance.AddCoin(eItemKind.Coin1, sr.Result5);
            // Refreshes through UIManager's shop menu reference rather than this instance's field,
            // so that reference's packageMenu must exist.
            UIManager.s_Instance.m_ShopMenu.packageMenu.RefreshAllCell();

            // Box 0 idx 3 sets up the seed machine and raises no mail flag. idx 4 raises it only
            // for lord levels 10 to 50, and idx 5 only for 51 to 80; every other package always
            // raises it. Example: at lord level 60, idx 4 gives no mail icon, while idx 5 does.
            if (boxId == 0 && idx == 3)
            {
                MainUserInfo.sInstance.SetSeedMachine();
            }
            else if (boxId == 0 && idx == 4)
            {
                if (EpicTales.s_Instance.m_iLordLevel >= 10 && EpicTales.s_Instance.m_iLordLevel <= 50)
                {
					EpicTales.s_Instance.bPost = true;
					// The mail flag is set even when GoodsCanvas is absent; only the icon update
					// is skipped.
					if (GoodsCanvas.s_Instance != null)
					{
						GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
					}
				}
            }
            else if (boxId == 0 && idx == 5)
            {
                if (EpicTales.s_Instance.m_iLordLevel >= 51 && EpicTales.s_Instance.m_iLordLevel <= 80)
				{
					EpicTales.s_Instance.bPost = true;
					if (GoodsCanvas.s_Instance != null)
					{
						GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
					}
				}
			}
            else
            {
				EpicTales.s_Instance.bPost = true;
				if (GoodsCanvas.s_Instance != null)
				{
					GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
				}
			}

            // The result popup gets only idx, not the box id.
            UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
        }
        else
        {
            // Known codes get their own popup: 9 is the gem shortage, 51 and 17 use different
            // count notices, 18 is the period notice, 66 uses string 407 and 101 uses string 314.
            if (sr.ReturnCode == 9)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (sr.ReturnCode == 51)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(409));        // 일일 구매 횟수 초과
            }
            else if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 18)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));        // 기간 초과
            }
            else if (sr.ReturnCode == 66)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
            }
            else if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else
            {
                // Codes not listed go to the shared error handler, and the raw code is logged
                // afterwards.
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Server summon for the summon tab and the seed pack. Each returned item becomes a ShopReward;
    /// hero entries are classified against the hero's current grade, and each item is added to the
    /// inventory right after its entry is built. Totals, cooldown and event shop state are then
    /// applied, and the effect and sound are chosen from idx and the reward count.
    /// </summary>
    public IEnumerator CoSummon(int boxId, byte idx)
    {
        rewardList.Clear();

        // Reply: reward items, the m_ShopMainHero list, [gem, gold], seconds until the timed
        // summon is free again, and event shop state.
        Response<List<SvrRewardItem>, List<int>, List<int>, float, SvrEventShop> sr
            = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, List<int>, List<int>, float, SvrEventShop>("sendShopBuySummon", new object[] { boxId, idx });
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("sendShopBuySummon Count : " + sr.Result1.Count);

            // Sends a tracking key for idx 0 to 5; idx 6 and 99 send none.
            if (idx == 0)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_NORMAL_1");
            }
            else if (idx == 1)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_NORMAL_10");
            }
            else if (idx == 2)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_PREMIUM_1");
            }
            else if (idx == 3)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_PREMIUM_10");
            }
            else if (idx == 4)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_SPECIAL_1");
            }
            else if (idx == 5)
            {
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_SUMMON_SPECIAL_10");
            }

            for (int i = 0; i < sr.Result1.Count; ++i)
            {
                ShopReward reward = new ShopReward();
                reward.Vnum = sr.Result1[i].Vnum;
                reward.Cnt = sr.Result1[i].Cnt;

                // FindType decides from the vnum alone whether the item is a hero, a soul stone or
                // something else; only the first two get extra handling.
                eItemKind vnumType = TYPE_COMMON.FindType(reward.Vnum);

                if (vnumType == eItemKind.Hero)
                {
                    HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];
                    int iStartGrade = he.startGrade;
                    int iEndGrade = he.endGrade;
                    // For heroes, Cnt is the grade, clamped into the hero's startGrade to endGrade
                    // range. Example: with a range of 3 to 5, Cnt 7 gives 5 and Cnt 1 gives 3.
                    int iGrade = reward.Cnt;

                    if (iGrade < iStartGrade)
                    {
                        iGrade = iStartGrade;
                    }
                    else if (iGrade > iEndGrade)
                    {
                        iGrade = iEndGrade;
                    }

                    // An owned grade of zero or less means the hero is new, so it is marked
                    // FirstGet with no piece count.
                    if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade <= 0)
                    {
                        // first get
                        reward.bHaveHero = false;
                        reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                        reward.getType = CharSummonType_E.FirstGet;
                    }
                    else
                    {
                        IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
                        // add soulstone
                        // already have - soulstone
                        // evolution
                        reward.bHaveHero = true;
                        // If the owned grade is at or above the pulled grade, the reward is
                        // HaveGet with pieces looked up by the pulled grade; otherwise it is
                        // Evolution with pieces looked up by the owned grade. Example: owned 4,
                        // pulled 3 gives dic[3].Seed; owned 2, pulled 4 gives dic[2].Seed.
                        // baseObjDic is read before this item's AddRewardItemToInven call.
                        if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade >= iGrade)
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.HaveGet;
                            reward.HeroPiece = dic[iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                        else
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.Evolution;
                            reward.HeroPiece = dic[EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                    }

                    // Heroes of clamped grade 2 or higher are announced in chat. The summon type
                    // sent is Special for idx 0 and 1, High for 2 and 3 and Normal for 4 and 5;
                    // idx 6 and 99 announce nothing.
                    if(iGrade >= 2)
                    {
                        if (idx == 0 || idx == 1)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.Special, true, iGrade, reward.Vnum);
                        }
                        else if(idx == 2 || idx == 3)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.High, true, iGrade, reward.Vnum);
                        }
                        else if(idx == 4 || idx == 5)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.Normal, true, iGrade, reward.Vnum);
                        }
                    }
                }
                else if (vnumType == eItemKind.SoulStone)
                {
                    // Soul stones are announced when their table Quality is 5 or more, with the
                    // same idx mapping and the hero flag false.
                    int iGrade = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[reward.Vnum].Quality;

                    if(iGrade >= 5)
                    {
                        if (idx == 0 || idx == 1)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.Special, false, iGrade, reward.Vnum);
                        }
                        else if (idx == 2 || idx == 3)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.High, false, iGrade, reward.Vnum);
                        }
                        else if (idx == 4 || idx == 5)
                        {
                            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.Summon, eSummonType.Normal, false, iGrade, reward.Vnum);
                        }
                    }
                }

                // The entry is added before the inventory update, so rewardList keeps reply order.
                rewardList.Add(reward);

                EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);
                DBG.Log("sendShopBuySummon Vnum : " + sr.Result1[i].Vnum + " Cnt : " + sr.Result1[i].Cnt);
            }

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            EpicTales.s_Instance.m_ShopMainHero = sr.Result2;

            // Result3 must hold at least two entries: index 0 is gem and index 1 is gold.
            DBG.Log("Gem : " + sr.Result3[0]);
            DBG.Log("Gold : " + sr.Result3[1]);

            EpicTales.s_Instance.m_iGem = sr.Result3[0];
            EpicTales.s_Instance.m_iGold = sr.Result3[1];
            // Turns the relative seconds into an absolute time on the clock that Update and
            // BuyShop read.
            EpicTales.s_Instance.m_fSummonBuyTime5 = sr.Result4 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.SetEventShop(sr.Result5);

            // idx 99 counts as a seed pack purchase. The local count is raised by one so the
            // package icon and cells update without another server call.
            if (idx == 99)
            {
                EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount++;
                if (packageMenu != null)
                {
                    packageMenu.RefreshAllCell();
                }
            }

            // Hides open popups before any effect is shown.
            UIManager.s_Instance.IsShowPopupHide();

            // Effect choice: idx 2, 4 and 99 use the single item effect with the raw reply; 3 and
            // 5 use the multi item effect; idx 0 uses the single hero effect; any other idx uses
            // the multi hero effect with rewardList.
            if (idx == 2 || idx == 4 || idx == 99)
            {
                UIManager.s_Instance.ShowShopItemSummonEff01(sr.Result1);
            }
            else if (idx == 3 || idx == 5)
            {
                UIManager.s_Instance.ShowShopItemSummonEff11(sr.Result1);
            }
            else if (idx == 0)
            {
                // bGold selects the special variant of the single hero effect. It is always chosen
                // for Rank_SS, for Rank_S when Random.Range(0, 100) is at most 60 (about a 60
                // percent chance), and never for other ranks. The first reward must be a hero,
                // because heroElementDic is indexed by its vnum.
                bool bGold = false;
                if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_SS)
                {
                    bGold = true;
                }
                else if(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_S)
                {
                    float rnd = UnityEngine.Random.Range(0f, 100f);
                    if(rnd <= 60f)
                    {
                        bGold = true;
                    }
                }

                if (bGold)
                {
                    UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList, true);
                }
                else
                {
                    UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList);
                }
            }
            else
            {
                UIManager.s_Instance.ShowShopHeroSummonEff11(rewardList);
            }

            // The achievement counts every returned item, but only for idx 0 to 5; idx 6 and 99
            // add nothing.
            if(idx < 6)
            {
				EpicTales.s_Instance.AchievementUpdate(QuestGuildType_E.SummonCnt, sr.Result1.Count);
			}

            // Quest progress counts only while m_iQuestStep is 1, and it adds the number of
            // returned items.
            if(EpicTales.s_Instance.m_iQuestStep == 1)
            {
                EpicTales.s_Instance.QuestUpdate(eMissionType.Summon, sr.Result1.Count);
            }

            // bgm off
            EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute = true;

            // The sound depends on the reward count: one item plays the single-pull sound,
            // anything else plays the multi-pull sound.
            if (sr.Result1.Count == 1)
            {
                // 효과음 on
                EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE012, -1, false);
            }
            else
            {
                // 효과음 on
                EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE010, -1, false);
            }
        }
        else
        {
            // Besides the codes CoPackage also handles, 8 maps to the gold shortage, 54 to the
            // soul stone inventory, and 69 to string 480, the same notice BuyShop uses for the
            // seed pack cap.
            if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else if (sr.ReturnCode == 9)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (sr.ReturnCode == 8)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else if (sr.ReturnCode == 54)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
            }
            else if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 69)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(480));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 66)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
            }
            else
            {
                // Codes not listed go to the shared handler.
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Gold purchase. Reply: gem, gold, updated repeat-buy count and the m_ShopMainHero list. The
    /// count is written to m_iGoldBuyCount5, which BuyShop uses to index goldShopLimit for the next
    /// price.
    /// </summary>
    public IEnumerator CoGold(byte idx)
    {
        Response<int, int, byte, List<int>> sr = NetworkMgr.GameServer.SendOPREncrypted<int, int, byte, List<int>>("sendShopBuyGold", new object[] { idx });
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("Gem : " + sr.Result1);
            DBG.Log("Gold : " + sr.Result2);

			// The same tracking key is sent for every gold pack, whatever the idx.
			EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_BUY_GOLD_1");

			EpicTales.s_Instance.m_iGem = sr.Result1;
            EpicTales.s_Instance.m_iGold = sr.Result2;
            EpicTales.s_Instance.m_iGoldBuyCount5 = sr.Result3;
            EpicTales.s_Instance.m_ShopMainHero = sr.Result4;
            // The resource achievement rises by one per purchase, whatever the pack size.
            EpicTales.s_Instance.AchievementUpdate(QuestGuildType_E.ResourceCnt, 1);

            // Result popup for the same idx, shown after all state is stored.
            UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
        }
        else
        {
            // Code 51 uses string 409 here, 17 uses 205 and 101 uses 314.
            if (sr.ReturnCode == 9)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (sr.ReturnCode == 51)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(409));        // 일일 구매 횟수 초과
            }
            else if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else
            {
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Same layout as CoGold, except that Result2 goes to m_iBlackStone, the count goes to
    /// m_iShoesBuyCount5, and the shoes achievement rises by one.
    /// </summary>
    public IEnumerator CoShoes(byte idx)
    {
        Response<int, int, byte, List<int>> sr = NetworkMgr.GameServer.SendOPREncrypted<int, int, byte, List<int>>("sendShopBuyShoes", new object[] { idx });
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("Gem : " + sr.Result1);
            DBG.Log("Gold : " + sr.Result2);

			// A single tracking key is used for every shoes pack.
			EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_BUY_STONE_1");

			EpicTales.s_Instance.m_iGem = sr.Result1;
            EpicTales.s_Instance.m_iBlackStone = sr.Result2;
            EpicTales.s_Instance.m_iShoesBuyCount5 = sr.Result3;
            EpicTales.s_Instance.m_ShopMainHero = sr.Result4;
            EpicTales.s_Instance.AchievementUpdate(QuestGuildType_E.ShoesCnt, 1);

            UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
        }
        else
        {
            // Code 52 uses string 410, unlike the 51 and 409 pair in CoGold.
            if (sr.ReturnCode == 9)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (sr.ReturnCode == 52)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(410));        // 일일 구매 횟수 초과
            }
            else if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else
            {
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Store purchase instead of a game server call. It turns on the network loading circle, waits
    /// for the store refresh, then waits for CoIAPPurchaseIdx; that call's callback turns the
    /// circle off and applies the result. The circle is turned off only inside that callback.
    /// </summary>
    public IEnumerator CoGem(byte idx)
    {
        if(EpicTales.s_Instance != null)
        {
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
        }

        // Runs the refresh on NetworkMgr's own coroutine host, and this coroutine waits for it to
        // finish before the purchase starts.
        yield return NetworkMgr.Instance.StartCoroutine(NetworkMgr.Instance.CoIAPRefresh(true));

        yield return StartCoroutine(NetworkMgr.Instance.CoIAPPurchaseIdx(idx, (sbyte returnCode, object retObj, object retGemBagObj, object TrophyObj) =>
        {
            if (EpicTales.s_Instance != null)
            {
                EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
            }

            // On returnCode 0, each returned object is applied only when it is not null, and is
            // unboxed as an int.
            if (returnCode == 0)
            {
                DBG.Log("Gem : " + retObj);

                if (retObj != null)
                {
                    int iGem = (int)retObj;
                    EpicTales.s_Instance.m_iGem = iGem;
                }

                if (retGemBagObj != null)
                {
                    int iGemBagCount = (int)retGemBagObj;
                    EpicTales.s_Instance.m_iGemBagCount = iGemBagCount;
                }

                if (TrophyObj != null)
                {
                    int iTrophyCount = (int)TrophyObj;
                    // Trophy coins from a store purchase are added to the current balance, not
                    // set.
                    EpicTales.s_Instance.AddCoin(eItemKind.Coin1, iTrophyCount);
                }

                // The result popup appears before the gem bag and first-buy bookkeeping below.
                UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);

				// Gem pack 0 is the gem bag: it sets up the bag display and raises the mail flag.
				// Every other pack records its first-buy state instead.
				if (idx == 0)
                {
					MainUserInfo.sInstance.SetGemBag();

					EpicTales.s_Instance.bPost = true;
					if (GoodsCanvas.s_Instance != null)
					{
						GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
					}
				}
				else
				{
					EpicTales.s_Instance.SetGemFirstBuy(idx);
				}

                // 18세 이용자 패키지 적용
				if (EpicTales.s_Instance.m_iAgeType < 3)
                {
                    // Age types below 3 add to their total spending using the same price table
                    // that BuyShop checks against; a change to one table has to be made in the
                    // other too.
                    int iPurchase = 0;
					if (idx == 0)
					{
						iPurchase = 840;
					}
					else if (idx == 1)
					{
						iPurchase = 120;
					}
					else if (idx == 2)
					{
						iPurchase = 480;
					}
					else if (idx == 3)
					{
						iPurchase = 840;
					}
					else if (idx == 4)
					{
						iPurchase = 1800;
					}
					else if (idx == 5)
					{
						iPurchase = 3600;
					}
					else if (idx == 6)
					{
						iPurchase = 4800;
					}
					else if (idx == 7)
					{
						iPurchase = 9800;
					}

                    EpicTales.s_Instance.m_iTotalPurchase += iPurchase;
				}
			}
			else if (returnCode == 99)
            {
                // Codes 99 and 98 are only logged, with no popup.
                DBG.Log(((ErrorCode)returnCode).ToString());
            }
            else if (returnCode == 98)
            {
                DBG.Log(((ErrorCode)returnCode).ToString());
            }
            else if (returnCode == 95)
            {
                // Code 95 reuses retObj as an area code string and looks up the server's name. The
                // loop does not stop at a match, so with duplicate area codes the last one wins.
                string areaCode = (string)retObj;
                string serverName = string.Empty;
                for (int i = 0; i < RootSingleTone.s_Instance.ServerList.Count; ++i)
                {
                    if (areaCode == RootSingleTone.s_Instance.ServerList[i].AreaCode)
                    {
                        serverName = RootSingleTone.s_Instance.ServerList[i].ServerName;
                    }
                }
                DBG.Log("The Product " + NetworkMgr.Instance.ConvertIdxToProductId(idx) + " is already purchased from other server. serverName : " + serverName + " (" + areaCode + ")");
            }
            else
            {
                // Any other code is logged by its IAPErrorCode name.
                DBG.Log(((IAPErrorCode)returnCode).ToString());
            }
        }));
    }

    /// <summary>
    /// Trophy coin purchase. Reply: reward items, the new coin balance, cooldown seconds, the shoes
    /// bag count and a value specific to each item. Each idx handles the reply its own way; shared
    /// steps then record the first buy, quest progress, the new coin balance and the trophy header.
    /// </summary>
    public IEnumerator CoTrophy(int boxId, byte idx)
    {
        rewardList.Clear();

        Response<List<SvrRewardItem>, int, float, int, int> sr = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, int, float, int, int>("sendShopBuyTrophy", new object[] { boxId, idx });
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            switch (idx)
            {
                // Item 0 stores the buy count from Result5, adds the items to the inventory and
                // shows the result popup.
                case 0:
                    {
                        // BuyCount5
                        EpicTales.s_Instance.m_iTrophyShopItem1Count = sr.Result5;

                        for (int i = 0; i < sr.Result1.Count; ++i)
                        {
                            EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);

                            DBG.Log("sendShopBuySummon Vnum : " + sr.Result1[i].Vnum);
                        }

                        UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
                    }
                    break;
                // Item 1 grants no inventory items. Result5 is the black stone total and Result4
                // the shoes bag count; the mail flag is raised and the main screen refreshed when
                // GoodsCanvas exists.
                case 1:
                    {
                        EpicTales.s_Instance.m_iBlackStone = sr.Result5;
                        EpicTales.s_Instance.m_iTrophyShoesBagCount = sr.Result4;
						EpicTales.s_Instance.bPost = true;
						if (GoodsCanvas.s_Instance != null)
						{
							GoodsCanvas.s_Instance.RefreshMain();
							GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
						}
						MainUserInfo.sInstance.SetShoesBag();

						UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
                    }
                    break;
                // Classifies heroes like CoSummon, but with no FindType check, so every returned
                // item must be a hero present in heroElementDic and baseObjDic.
                case 2:
                    {
                        for (int i = 0; i < sr.Result1.Count; ++i)
                        {
                            ShopReward reward = new ShopReward();
                            reward.Vnum = sr.Result1[i].Vnum;
                            reward.Cnt = sr.Result1[i].Cnt;

                            HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];
                            int iStartGrade = he.startGrade;
                            int iEndGrade = he.endGrade;
                            int iGrade = reward.Cnt;

                            if (iGrade < iStartGrade)
                            {
                                iGrade = iStartGrade;
                            }
                            else if (iGrade > iEndGrade)
                            {
                                iGrade = iEndGrade;
                            }

                            if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade <= 0)
                            {
                                // first get
                                reward.bHaveHero = false;
                                reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                reward.getType = CharSummonType_E.FirstGet;
                            }
                            else
                            {
                                IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
                                // add soulstone
                                // already have - soulstone
                                // evolution
                                reward.bHaveHero = true;
                                if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade >= iGrade)
                                {
                                    reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                    reward.getType = CharSummonType_E.HaveGet;
                                    reward.HeroPiece = dic[iGrade].Seed;
                                    reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                                }
                                else
                                {
                                    reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                    reward.getType = CharSummonType_E.Evolution;
                                    reward.HeroPiece = dic[EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade].Seed;
                                    reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                                }
                            }

                            rewardList.Add(reward);

                            EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);

                            DBG.Log("sendShopBuySummon Vnum : " + sr.Result1[i].Vnum);
                        }

                        // Stores the item 2 cooldown as an absolute time on the
                        // realtimeSinceStartup clock.
                        EpicTales.s_Instance.m_fTrophyBuyTime3 = sr.Result3 + TimeManager.realtimeSinceStartup;

                        UIManager.s_Instance.IsShowPopupHide();

                        // Same special-effect rule as CoSummon: always for Rank_SS, about 60
                        // percent for Rank_S, and it needs at least one returned hero.
                        bool bGold = false;
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_SS)
                        {
                            bGold = true;
                        }
                        else if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_S)
                        {
                            float rnd = UnityEngine.Random.Range(0f, 100f);
                            if (rnd <= 60f)
                            {
                                bGold = true;
                            }
                        }

                        if (bGold)
                        {
                            UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList, true);
                        }
                        else
                        {
                            UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList);
                        }
                    }
                    break;
                // Item 3 rewards are listed and added without hero classification, and shown with
                // the single item effect using the raw reply.
                case 3:
                    {
                        for (int i = 0; i < sr.Result1.Count; ++i)
                        {
                            ShopReward reward = new ShopReward();
                            reward.Vnum = sr.Result1[i].Vnum;
                            reward.Cnt = sr.Result1[i].Cnt;

                            eItemKind vnumType = TYPE_COMMON.FindType(reward.Vnum);

                            rewardList.Add(reward);

                            EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);

                            DBG.Log("sendShopBuySummon Vnum : " + sr.Result1[i].Vnum);
                        }

                        // Item 3 has its own cooldown, stored as an absolute time.
                        EpicTales.s_Instance.m_fTrophyBuyTime4 = sr.Result3 + TimeManager.realtimeSinceStartup;

                        UIManager.s_Instance.IsShowPopupHide();
                        UIManager.s_Instance.ShowShopItemSummonEff01(sr.Result1);
                    }
                    break;
                // Item 4 treats every reward as a hero, just like item 2.
                case 4:
                    {
                        for (int i = 0; i < sr.Result1.Count; ++i)
                        {
                            ShopReward reward = new ShopReward();
                            reward.Vnum = sr.Result1[i].Vnum;
                            reward.Cnt = sr.Result1[i].Cnt;

                            HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];
                            int iStartGrade = he.startGrade;
                            int iEndGrade = he.endGrade;
                            int iGrade = reward.Cnt;

                            if (iGrade < iStartGrade)
                            {
                                iGrade = iStartGrade;
                            }
                            else if (iGrade > iEndGrade)
                            {
                                iGrade = iEndGrade;
                            }

                            if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade <= 0)
                            {
                                // first get
                                reward.bHaveHero = false;
                                reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                reward.getType = CharSummonType_E.FirstGet;
                            }
                            else
                            {
                                IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
                                // add soulstone
                                // already have - soulstone
                                // evolution
                                reward.bHaveHero = true;
                                if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade >= iGrade)
                                {
                                    reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                    reward.getType = CharSummonType_E.HaveGet;
                                    reward.HeroPiece = dic[iGrade].Seed;
                                    reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                                }
                                else
                                {
                                    reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                                    reward.getType = CharSummonType_E.Evolution;
                                    reward.HeroPiece = dic[EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade].Seed;
                                    reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                                }
                            }

                            rewardList.Add(reward);

                            EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);

                            DBG.Log("sendShopBuySummon Vnum : " + sr.Result1[i].Vnum);
                        }

                        // Item 4 has its own cooldown, stored as an absolute time.
                        EpicTales.s_Instance.m_fTrophyBuyTime5 = sr.Result3 + TimeManager.realtimeSinceStartup;

                        UIManager.s_Instance.IsShowPopupHide();
                        UIManager.s_Instance.IsShowPopupHide();

                        // Same special-effect rule for the first hero of item 4.
                        bool bGold = false;
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_SS)
                        {
                            bGold = true;
                        }
                        else if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_S)
                        {
                            float rnd = UnityEngine.Random.Range(0f, 100f);
                            if (rnd <= 60f)
                            {
                                bGold = true;
                            }
                        }

                        if (bGold)
                        {
                            UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList, true);
                        }
                        else
                        {
                            UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList);
                        }
                    }
                    break;
            }

            // First-buy state is recorded for every item except 1, whose price does not depend on
            // it. Because the flag is read first, this runs only on the first successful buy.
            if (idx != 1 && EpicTales.s_Instance.IsTrophyShopFirstBuy(idx))
            {
                EpicTales.s_Instance.SetTrophyShopFirstBuy(idx);
            }

            // Items above 1 count toward the summon quest, but only while m_iQuestStep is 1.
            if(idx > 1 && EpicTales.s_Instance.m_iQuestStep == 1)
            {
                EpicTales.s_Instance.QuestUpdate(eMissionType.Summon, 1);
            }

            // The coin balance is set from the reply rather than reduced locally, and the header
            // is refreshed right after.
            EpicTales.s_Instance.coinExchangeDic[1].ExchangeCoin = sr.Result2;

            DBG.Log("TrophyNum : " + sr.Result2);
            RefreshTrophyText();

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
        }
        else
        {
            // Code 17 maps to the coin notice, 59 and 18 both to string 407, and 54 to the soul
            // stone inventory popup.
            if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4282));        // 코인 부족
            }
            else if (sr.ReturnCode == 59)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));
            }
            else if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else if (sr.ReturnCode == 54)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
            }
            else if (sr.ReturnCode == 18)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(407));        // 구매 횟수 초과
            }
            else
            {
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Tutorial pull with no arguments. Rewards are built like CoSummon, but without chat or
    /// achievement updates. It always shows the single hero effect for the first reward, then
    /// scrolls the summon list to x = -1159, the offset SettingMenu also applies in reset marathon
    /// mode.
    /// </summary>
    public IEnumerator CoResetMarathon()
    {
        rewardList.Clear();

        // The reply is a single list, read through sr.Result.
        Response<List<SvrRewardItem>> sr
            = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>>("sendShopBuyResetMarathon", new object[0]);
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("sendShopBuyResetMarathon Count : " + sr.Result.Count);

            for (int i = 0; i < sr.Result.Count; ++i)
            {
                ShopReward reward = new ShopReward();
                reward.Vnum = sr.Result[i].Vnum;
                reward.Cnt = sr.Result[i].Cnt;

                eItemKind vnumType = TYPE_COMMON.FindType(reward.Vnum);

                if (vnumType == eItemKind.Hero)
                {
                    HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];
                    int iStartGrade = he.startGrade;
                    int iEndGrade = he.endGrade;
                    int iGrade = reward.Cnt;

                    if (iGrade < iStartGrade)
                    {
                        iGrade = iStartGrade;
                    }
                    else if (iGrade > iEndGrade)
                    {
                        iGrade = iEndGrade;
                    }

                    if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade <= 0)
                    {
                        // first get
                        reward.bHaveHero = false;
                        reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                        reward.getType = CharSummonType_E.FirstGet;
                    }
                    else
                    {
                        IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
                        // add soulstone
                        // already have - soulstone
                        // evolution
                        reward.bHaveHero = true;
                        if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade >= iGrade)
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.HaveGet;
                            reward.HeroPiece = dic[iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                        else
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.Evolution;
                            reward.HeroPiece = dic[EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                    }              
                }

                rewardList.Add(reward);

                EpicTales.s_Instance.AddRewardItemToInven(sr.Result[i]);
                DBG.Log("sendShopBuyResetMarathon Vnum : " + sr.Result[i].Vnum + " Cnt : " + sr.Result[i].Cnt);
            }

            // Notify data is refreshed after every item has been added to the inventory.
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            UIManager.s_Instance.IsShowPopupHide();
            bool bGold = false;
            // The first reward must be a hero, because its vnum indexes heroElementDic.
            if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result[0].Vnum].heroRank == eRankType.Rank_SS)
            {
                bGold = true;
            }
            else if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result[0].Vnum].heroRank == eRankType.Rank_S)
            {
                float rnd = UnityEngine.Random.Range(0f, 100f);
                if (rnd <= 60f)
                {
                    bGold = true;
                }
            }

            if (bGold)
            {
                UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList, true);
            }
            else
            {
                UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList);
            }

            // Skipped when the summon panel was never created.
            if (summonMenu != null)
            {
                summonMenu.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-1159f, 0f, 0f);
            }

            // bgm off
            EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute = true;
            // 효과음 on
            EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE012, -1, false);
        }
        else
        {
            // Every failure goes to the shared handler; there are no special popups here.
            NetworkMgr.Instance.ProcessError(sr);
            DBG.Log(sr.ReturnCode);
        }
    }

    /// <summary>
    /// Event gacha pull. Reply: reward items, the m_ShopMainHero list, [gem, gold] and event shop
    /// state. Rewards are built as in CoSummon; totals and event state are applied and the event
    /// cells refreshed before popups and effects appear.
    /// </summary>
    public IEnumerator CoEventSummon(byte idx)
    {
        rewardList.Clear();

        Response<List<SvrRewardItem>, List<int>, List<int>, SvrEventShop> sr
            = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, List<int>, List<int>, SvrEventShop>("sendShopBuyEventSummon", new object[] { idx });
        yield return sr.WaitUntilDoneWithLoadingBar();

        if (sr.IsSucceeded)
        {
            DBG.Log("sendShopBuyEventSummon Count : " + sr.Result1.Count);

            for (int i = 0; i < sr.Result1.Count; ++i)
            {
                ShopReward reward = new ShopReward();
                reward.Vnum = sr.Result1[i].Vnum;
                reward.Cnt = sr.Result1[i].Cnt;

                eItemKind vnumType = TYPE_COMMON.FindType(reward.Vnum);

                if (vnumType == eItemKind.Hero)
                {
                    HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];
                    int iStartGrade = he.startGrade;
                    int iEndGrade = he.endGrade;
                    int iGrade = reward.Cnt;

                    if (iGrade < iStartGrade)
                    {
                        iGrade = iStartGrade;
                    }
                    else if (iGrade > iEndGrade)
                    {
                        iGrade = iEndGrade;
                    }

                    if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade <= 0)
                    {
                        // first get
                        reward.bHaveHero = false;
                        reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                        reward.getType = CharSummonType_E.FirstGet;
                    }
                    else
                    {
                        IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
                        // add soulstone
                        // already have - soulstone
                        // evolution
                        reward.bHaveHero = true;
                        if (EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade >= iGrade)
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.HaveGet;
                            reward.HeroPiece = dic[iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                        else
                        {
                            reward.oldGrade = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade;
                            reward.getType = CharSummonType_E.Evolution;
                            reward.HeroPiece = dic[EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iGrade].Seed;
                            reward.TotalHeroPiece = EpicTales.s_Instance.baseObjDic[reward.Vnum].m_iSoulStone + reward.HeroPiece;
                        }
                    }
                }

                rewardList.Add(reward);

                EpicTales.s_Instance.AddRewardItemToInven(sr.Result1[i]);
                DBG.Log("sendShopBuyEventSummon Vnum : " + sr.Result1[i].Vnum + " Cnt : " + sr.Result1[i].Cnt);
            }

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            EpicTales.s_Instance.m_ShopMainHero = sr.Result2;

            DBG.Log("Gem : " + sr.Result3[0]);
            DBG.Log("Gold : " + sr.Result3[1]);

            // Result3 must hold gem at index 0 and gold at index 1.
            EpicTales.s_Instance.m_iGem = sr.Result3[0];
            EpicTales.s_Instance.m_iGold = sr.Result3[1];
            // Event state is applied before the bonus check below, which reads
            // m_EventShop.BonusBuyCount.
            EpicTales.s_Instance.SetEventShop(sr.Result4);

            if (eventMenu != null)
            {
                eventMenu.RefreshAllCell();
            }
            // Hides open popups before the bonus notice and the effect.
            UIManager.s_Instance.IsShowPopupHide();

            // 보상 우편
            if (idx == 5 && EpicTales.s_Instance.m_protoDataMgr.bonusGachaElementDic.ContainsKey(EpicTales.s_Instance.m_EventShop.BonusBuyCount))
            {
				// For idx 5, when BonusBuyCount is a key in bonusGachaElementDic, the mail flag is
				// raised and a notice is shown without hiding other popups. OK only hides it.
				EpicTales.s_Instance.bPost = true;
				if (GoodsCanvas.s_Instance != null)
                {
					GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
				}
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
				UIManager.s_Instance.m_ChoosePopup.SettingPopup(false
					, Translation.GetStr(4445)
					, Translation.GetStr(4446)
                    , Translation.GetStr(10125)
					, (bool bOk) =>
					{
						if (bOk)
						{
							UIManager.s_Instance.HidePopup(POPUPNAME_E.ChoosePopup);
						}
					});
			}

            // bgm off
            EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute = true;

            // With a single reward it uses the hero effect with the bGold rule, the single-pull
            // sound and its tracking key, and sr.Result1[0] must be a hero. Otherwise it uses the
            // multi hero effect, sound and key.
            if (rewardList.Count == 1)
            {
                bool bGold = false;
                if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_SS)
                {
                    bGold = true;
                }
                else if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[sr.Result1[0].Vnum].heroRank == eRankType.Rank_S)
                {
                    float rnd = UnityEngine.Random.Range(0f, 100f);
                    if (rnd <= 60f)
                    {
                        bGold = true;
                    }
                }

                if (bGold)
                {
                    UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList, true);
                }
                else
                {
                    UIManager.s_Instance.ShowShopHeroSummonEff01(rewardList);
                }
                // 효과음 on
                EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE012, -1, false);
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_EVENT_SUMMON_1");
            }
            else
            {
                UIManager.s_Instance.ShowShopHeroSummonEff11(rewardList);
                // 효과음 on
                EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(eRpgSoundKind_UI2.nmAE010, -1, false);
                EpicTales.s_Instance.SetTrackEvent("ADJUST_TOKEN_EVENT_SUMMON_10");
            }
        }
        else
        {
            // Same code mapping as CoSummon, with 18 added for the period notice.
            if (sr.ReturnCode == 101)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));        // 네트워크 에러
            }
            else if (sr.ReturnCode == 9)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (sr.ReturnCode == 8)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else if (sr.ReturnCode == 54)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
            }
            else if (sr.ReturnCode == 17)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));        // 구매 횟수 초과
            }
            else if (sr.ReturnCode == 18)
            {
                DBG.Log(((ErrorCode)sr.ReturnCode).ToString());
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10278));        // 기간 초과
            }
            else
            {
                NetworkMgr.Instance.ProcessError(sr);
                DBG.Log(sr.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any event gacha has a positive buy period from
    /// UIManager.IsEventBuyPeriod. It returns false when the dictionary is empty, or during
    /// tutorial 9 unless bTuto is false.
    /// </summary>
    bool IsEventShop(bool bTuto = true)
    {
        if (EpicTales.s_Instance.eventGachaDic.Count == 0 || (EpicTales.IsTutorial(9) && bTuto))
        {
            return false;
        }
        else
        {
			// The keys are copied into a list so they can be read by index while the dictionary is
			// looked up in the loop.
			List<int> keys = new List<int>(EpicTales.s_Instance.eventGachaDic.Keys);
            for (int i = 0; i < keys.Count; ++i)
            {
                SvrEventGacha svrEventGacha = EpicTales.s_Instance.eventGachaDic[keys[i]];
                float fEventPeriod = UIManager.s_Instance.IsEventBuyPeriod(svrEventGacha);
                if (fEventPeriod > 0f)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
