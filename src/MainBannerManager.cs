/*
 * Runs a sliding banner carousel on the main menu. SetBannerInfo builds two parallel lists,
 * sprites and kinds, from the server banner entries that are live now and whose image loads, shows
 * the current banner, and activates the object; with more than one banner and the main menu button
 * canvas active, it shows the arrows and starts the auto-roll loop. CoStartRollingSystem waits
 * rollingStartTime idle seconds and then starts CoStartRolling to the right. CoStartRolling moves
 * the grid by one cell over moveTime, then moves currentIdx with wrap-around and snaps the grid
 * back. bRolling blocks overlapping slides, arrow clicks and banner clicks, and ClickBanner opens
 * the screen tied to the current banner's kind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class MainBannerManager : MonoBehaviour
{
    public Image prevBanner;
    public Image currentBanner;
    public Image nextBanner;

    public GridLayoutGroup grid;

    public GameObject leftArrowBtn;
    public GameObject rightArrowBtn;

    /// <summary>
    /// Parallel to bannerKindList: index i of both lists describes the same banner, and both are
    /// rebuilt together by SetBannerInfo.
    /// </summary>
    public List<Sprite> bannerSpriteList = new List<Sprite>();
    public List<eRollingBannerType> bannerKindList = new List<eRollingBannerType>();

    public float moveTime = 3.0f;   // 배너가 넘어가는 시간
    public float currentTime;       // 현재 배너가 idle로 있는 시간
    public float rollingStartTime = 8.0f;   // 몇초후에 자동으로 넘길 것인지

    private float moveDist;        // 슬라이드 이동 할 길이
    private int currentIdx;         // 현재 set된 배너의 인덱스
    private int maxIdx;             // 전체 배너의 수

    private bool currentRight = true;   // 오른쪽에서 왼쪽으로 true, 왼쪽에서 오른쪽으로 false
    private bool bRolling;          // 슬라이드 중인지?
    /// <summary>
    /// Set by an arrow click; it makes the auto-roll loop skip both its wait and its own slide
    /// until the clicked slide finishes and clears it.
    /// </summary>
    private bool bClick;
    /// <summary>
    /// Stays true until SetBannerInfo runs once, so OnEnable does not build banners before
    /// SettingBanner has been called.
    /// </summary>
    private bool firstStart = true;
    private bool bSetting;          // true while SetBannerInfo activates the object

    private void Awake()
    {
        // Starts hidden; SetBannerInfo activates the object only when at least one banner is
        // available.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // bSetting skips the rebuild when SetBannerInfo itself activates the object, which would
        // otherwise build the lists a second time; any later re-enable rebuilds them, so the date
        // windows are checked again.
        if (firstStart || bSetting)
        {
            return;
        }

        SettingBanner();
    }

    private void OnDisable()
    {
        // Unity stops coroutines when the object is disabled, so a slide cut short never moves the
        // index itself; moving it here lands on the banner the slide was heading to.
        if (bRolling)
        {
            SetCurrentIdx();
        }
    }

    public void SettingBanner()
    {
        SetBannerInfo();
    }

    private void SetBannerInfo()
    {
        firstStart = false;
        bannerSpriteList.Clear();
        bannerKindList.Clear();

        // An entry is kept only if it is flagged used, the current local time lies inside its
        // start and end dates, and its sprite loads from Texture/RollingBanner/ plus imageName;
        // each kept entry adds one sprite and one kind at the same index.
        for (int i = 0; i < EpicTales.s_Instance.rollingBanner.Count; ++i)
        {
            SvrRollingBanner sRollingInfo = EpicTales.s_Instance.rollingBanner[i];
            if (sRollingInfo.used == false)
            {
                continue;
            }

            if (sRollingInfo.startDate > System.DateTime.Now || sRollingInfo.endDate < System.DateTime.Now)
            {
                continue;
            }

            Sprite sp = BundleResources.Load<Sprite>("Texture/RollingBanner/" + sRollingInfo.imageName);
            if (sp == null)
            {
                continue;
            }

            bannerSpriteList.Add(sp);
            bannerKindList.Add((eRollingBannerType)sRollingInfo.rollingType);
        }

        // With no banners the object is hidden, and currentIdx and maxIdx keep their earlier
        // values.
        if (bannerSpriteList.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // One slide step is a cell width plus the grid spacing; for example, cell 600 and spacing
        // 20 give 620 units.
        moveDist = grid.cellSize.x + grid.spacing.x;
        // currentIdx is kept unless the new list is shorter than it, in which case it restarts
        // at 0.
        maxIdx = bannerSpriteList.Count;
        if (currentIdx >= maxIdx)
        {
            currentIdx = 0;
        }

        // Resets the grid offset that slides add to, so the current sprite is shown in place
        // before any slide starts.
        SetCurrentBanner();
        grid.transform.localPosition = Vector3.zero;

        // Clears the slide and click state and the idle timer, because a rebuild can interrupt a
        // slide or follow one.
        bRolling = false;
        bClick = false;
        currentTime = 0;

        // The flag brackets SetActive so that the OnEnable it triggers returns early.
        bSetting = true;
        gameObject.SetActive(true);
        bSetting = false;

        // A single banner has nowhere to slide, so both arrows are hidden.
        if (maxIdx <= 1)
        {
            leftArrowBtn.SetActive(false);
            rightArrowBtn.SetActive(false);
        }

        // While the main menu button canvas is hidden, the arrows keep whatever state they already
        // had and no auto-rolling starts.
        if (UIManager.s_Instance.mg_MainMenuBtnCanvas.activeSelf == false)
        {
            return;
        }

        if (maxIdx > 1)
        {
            leftArrowBtn.SetActive(true);
            rightArrowBtn.SetActive(true);

            // The coroutine runs on this object, so it ends when the object is deactivated.
            StartCoroutine(CoStartRollingSystem());
        }
    }

    /// <summary>
    /// Loops while the object is active: it counts idle time frame by frame up to rollingStartTime
    /// (8 s by default), starts one rightward slide, and repeats.
    /// </summary>
    private IEnumerator CoStartRollingSystem()
    {
        while (gameObject.activeSelf)
        {
            if (gameObject.activeSelf == false)
            {
                break;
            }

            // During a slide, or after a click, the wait is skipped; each such frame sets
            // currentTime back to 0, so the idle count starts only after the slide ends.
            if (bRolling == false && bClick == false)
            {
                while (currentTime < rollingStartTime)
                {
                    if (gameObject.activeSelf == false)
                    {
                        yield break;
                    }

                    // A click ends the wait early, so the clicked slide runs instead of an
                    // automatic one.
                    if (bClick)
                    {
                        break;
                    }

                    currentTime += Time.deltaTime;

                    yield return null;
                }
            }

            currentTime = 0;

            if (bRolling == false && bClick == false)
            {
                // Automatic rolling always moves toward the next banner.
                currentRight = true;
                StartCoroutine(CoStartRolling());
            }

            yield return null;
        }
    }

    /// <summary>
    /// Moves the grid one moveDist over about moveTime seconds, then commits the index change and
    /// snaps the grid back to zero with the new current sprite.
    /// </summary>
    private IEnumerator CoStartRolling()
    {
        bRolling = true;
        grid.transform.localPosition = Vector3.zero;

        // Loads the current sprite and the neighbour on the side that is about to be revealed
        // before any movement.
        currentBanner.sprite = bannerSpriteList[currentIdx];
        SetNextBanner();

        float time = 0;

        // The loop stops before a step that would pass moveTime; the final snap to zero covers any
        // remaining distance.
        while (time + Time.smoothDeltaTime < moveTime)
        {
            if (gameObject.activeSelf == false)
            {
                yield break;
            }

            // The per-frame shift is moveDist / (moveTime * timeScale) * smoothDeltaTime; for
            // example, 620 / (3 * 1) = 206.7 units per second, times 0.0167 s, is about 3.4 units
            // a frame at 60 fps.
            float fps = 1 / Time.smoothDeltaTime;
            float distPerSecond = moveDist / (moveTime * Time.timeScale);

            float result = distPerSecond / fps;

            // When currentRight is true the grid moves toward negative x and reveals nextBanner;
            // otherwise it moves toward positive x and reveals prevBanner.
            if (currentRight)
            {
                result *= -1;
            }

            grid.transform.localPosition = new Vector3(grid.transform.localPosition.x + result, grid.transform.localPosition.y, grid.transform.localPosition.z);

            time += Time.smoothDeltaTime;
            yield return null;
        }

        // Commits the step: the index wraps, and the revealed sprite becomes the current one, so
        // snapping the position back shows the same image without a visible jump.
        SetCurrentIdx();

        SetCurrentBanner();
        SetNextBanner();
        grid.transform.localPosition = Vector3.zero;

        // Clearing both flags lets the auto-roll loop start its idle count again.
        bRolling = bClick = false;
        yield break;
    }

    /// <summary>
    /// Moves currentIdx one step with wrap-around; with maxIdx 3, moving right from 2 gives 0, and
    /// moving left from 0 gives 2.
    /// </summary>
    private void SetCurrentIdx()
    {
        if (currentRight)
        {
            currentIdx = currentIdx + 1 >= maxIdx ? 0 : currentIdx + 1;
        }
        else
        {
            currentIdx = currentIdx - 1 < 0 ? maxIdx - 1 : currentIdx - 1;
        }
    }

    private void SetCurrentBanner()
    {
        currentBanner.sprite = bannerSpriteList[currentIdx];
    }

    /// <summary>
    /// Fills only the slot on the side the slide will reveal, using the same wrap rule as
    /// SetCurrentIdx.
    /// </summary>
    private void SetNextBanner()
    {
        if (currentRight)
        {
            nextBanner.sprite = bannerSpriteList[currentIdx + 1 >= maxIdx ? 0 : currentIdx + 1];
        }
        else
        {
            prevBanner.sprite = bannerSpriteList[currentIdx - 1 < 0 ? maxIdx - 1 : currentIdx - 1];
        }
    }

    /// <summary>
    /// Ignored while a slide runs; otherwise it marks a click, so the auto-roll loop gives way, and
    /// slides in the requested direction (true moves to the next banner).
    /// </summary>
    public void ClickArrowBtn(bool bRight)
    {
        if (bRolling)
        {
            return;
        }

        bClick = true;

        currentRight = bRight;

        StartCoroutine(CoStartRolling());
    }

    /// <summary>
    /// Opens the screen for the current banner's kind; clicks during a slide are ignored, because
    /// currentIdx does not yet match the image on screen.
    /// </summary>
    public void ClickBanner()
    {
        if (bRolling)
        {
            return;
        }

        // Most kinds open AdmissionAdventureMenu first and then the target menu on top of it; the
        // gated kinds show a NoticePopup and return when their adventure-clear or event check
        // fails, and a kind with no case does nothing.
        switch (bannerKindList[currentIdx])
        {
            case eRollingBannerType.Abyss:
                {
                    if (EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 3, 12));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
                    UIManager.s_Instance.m_AbyssMenu.SettingMenu();
                }
                break;
            case eRollingBannerType.Arena:
                {
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
                    UIManager.s_Instance.m_ChallengeMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.ArenaMenu);
                }
                break;
            case eRollingBannerType.Adventure:
                {
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    // The stored ActLevel picks the tab: 0 gives normal, 15 gives elite, and 30 or
                    // more gives hero; any other value leaves currentKind as it was before
                    // SettingMenu.
                    int actLevel = PlayerPrefsMgr.LoadValueInt("ActLevel", 0);

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);

                    if (actLevel == 0)
                    {
                        UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureNormal;
                    }
                    else if (actLevel == 15)
                    {
                        UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureElite;
                    }
                    else if (actLevel >= 30)
                    {
                        UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureHero;
                    }

                    UIManager.s_Instance.m_AdventureMenu.SettingMenu();
                }
                break;
            case eRollingBannerType.Dungeon:
                {
                    if (EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 2, 1));

                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
                    UIManager.s_Instance.m_DungeonMenu.SettingMenu(DungeonType.None);
                }
                break;
            case eRollingBannerType.HeroStory:
                {
                    if (EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 5, 12));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
                    UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
                }
                break;
            // Both shop kinds open ShopMenu and differ only in shopType, which is set before
            // SettingMenu runs.
            case eRollingBannerType.ShopEvent:
                {
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
                    UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Event;
                    UIManager.s_Instance.m_ShopMenu.SettingMenu();
                }
                break;
            case eRollingBannerType.ShopPackage:
                {
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
                    UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Package;
                    UIManager.s_Instance.m_ShopMenu.SettingMenu();
                }
                break;
            case eRollingBannerType.VolcanoIsland:
                {
                    // Event-gated kinds check IsEventPlaying with an id specific to each kind and
                    // show the same notice text when the event is not running.
                    if (EpicTales.s_Instance.IsEventPlaying(1) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.VolcanoIslandMenu);
                    UIManager.s_Instance.m_VolcanoIslandMenu.SettingMenu();
                }
                break;
            case eRollingBannerType.TreasureHunting:
                {
                    if (EpicTales.s_Instance.IsEventPlaying(4) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.TreasureEventMenu);
                    // TreasureEventMenu serves both TreasureHunting and PointExchange; the stage
                    // type passed in selects which one is shown.
                    UIManager.s_Instance.m_TreasureEventMenu.SettingMenu(eStageType.TreasureHunting);
                }
                break;
            case eRollingBannerType.PointExchange:
                {
                    if (EpicTales.s_Instance.IsEventPlaying(5) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.TreasureEventMenu);
                    UIManager.s_Instance.m_TreasureEventMenu.SettingMenu(eStageType.PointExchange);
                }
                break;
            case eRollingBannerType.RaidBossIndividual:
                {
                    if (EpicTales.s_Instance.IsEventPlaying(2) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    // Both raid boss kinds open EventBossMenu with no further setup.
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossMenu);
                }
                break;
            case eRollingBannerType.RaidBossRanking:
                {
                    if (EpicTales.s_Instance.IsEventPlaying(3) == false)
                    {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
                        return;
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                    UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossMenu);
                }
                break;
            case eRollingBannerType.Notice:
                {
                    // Notice opens the web popup instead of a menu.
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.WebPopup, false);
                    UIManager.s_Instance.m_WebPopup.SettingPopup(true);
                }
                break;
        }
    }
}
