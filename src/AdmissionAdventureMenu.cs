/*
 * Fills the adventure hub's counters, lock marks and event banners, and sends each button to its
 * menu. SettingMenu decides what looks locked or hidden, and each click handler checks the same
 * condition again before opening, so a press follows the current state even if the marks are
 * older. The clear checks and event numbers in SettingMenu and in the handlers have to be changed
 * together. Each open calls ShowMenu first, then the target's setup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The adventure hub: the adventure chains, the dungeons, the abyss, the hero story and the
/// running events, with the stamina and entry tickets each one uses. Every button checks the
/// stage that unlocks its content (or whether its event runs) before opening it, the same way
/// the main banners do.
/// </summary>
public class AdmissionAdventureMenu : UIMenu
{
    public Text mt_Stamina;
    public Text mt_AbyssTicket;
    public Text mt_DungeonCount;
    public Text mt_HeroStoryTicket;

    public GameObject mg_DungeonLock;
    public GameObject mg_AbyssLock;
    public GameObject mg_HeroStoryLock;
    public GameObject mg_VolcanoIsland;
    public GameObject mg_TreasureEvent;
    public GameObject mg_PointEvent;
    public GameObject mg_EventBoss;

    public void SettingMenu()
    {
        EpicTales tales = EpicTales.s_Instance;

        mt_Stamina.text = string.Format("{0}/{1}", tales.m_iBlackStone, tales.m_iBasicBlackStone);
        mt_AbyssTicket.text = string.Format("{0}/{1}", tales.m_iAbyssTicket, tales.m_iBasicAbyss);
        // One figure for all dungeons: the gold, giant and weekly counts added together.
        mt_DungeonCount.text = (tales.m_iDungeonGold + tales.m_iDungeonGiant + tales.m_iDungeonWeek).ToString();
        mt_HeroStoryTicket.text = tales.m_iHeroStoryTicket.ToString();

        // A lock mark shows while its unlocking stage is not cleared. The same map and stage pairs
        // are checked again in ClickDungeon, ClickAbyss and ClickHeroStory.
        mg_DungeonLock.SetActive(!tales.GetNormalAdventureClear(1002, 100201));
        mg_AbyssLock.SetActive(!tales.GetNormalAdventureClear(1003, 100312));
        mg_HeroStoryLock.SetActive(!tales.GetNormalAdventureClear(1005, 100512));

        mg_VolcanoIsland.SetActive(tales.IsEventPlaying(1));
        // The event boss banner shows when either event 2 or event 3 runs. ClickEventBoss refuses
        // only when neither runs.
        mg_EventBoss.SetActive(tales.IsEventPlaying(2) || tales.IsEventPlaying(3));
        mg_TreasureEvent.SetActive(tales.IsEventPlaying(4));
        mg_PointEvent.SetActive(tales.IsEventPlaying(5));
    }

    /// <summary>
    /// Shared refusal notice. Each caller passes the act and stage numbers that are put into the
    /// translated text, matching the stage it checked.
    /// </summary>
    void ShowLockNotice(int act, int stage)
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), act, stage));
    }

    void ShowEventNotice()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
    }

    /// <summary>
    /// The kind is set before SettingMenu, so the adventure menu draws the chosen chain.
    /// </summary>
    void OpenAdventure(AdventureShowKind_E kind)
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
        UIManager.s_Instance.m_AdventureMenu.currentKind = kind;
        UIManager.s_Instance.m_AdventureMenu.SettingMenu();
    }

    /// <summary>
    /// The normal, elite and hero buttons differ only in the kind they pass, and none of them
    /// checks a lock.
    /// </summary>
    public void ClickAdventure()
    {
        OpenAdventure(AdventureShowKind_E.CurrentAdventureNormal);
    }

    public void ClickEliteAdventure()
    {
        OpenAdventure(AdventureShowKind_E.CurrentAdventureElite);
    }

    public void ClickHeroAdventure()
    {
        OpenAdventure(AdventureShowKind_E.CurrentAdventureHero);
    }

    public void ClickWorldMap()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.WorldMapMenu);
        UIManager.s_Instance.m_WorldMapMenu.SettingMenu(false);
    }

    public void ClickDungeon()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
        {
            ShowLockNotice(2, 1);
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
        UIManager.s_Instance.m_DungeonMenu.SettingMenu(DungeonType.None);
    }

    public void ClickAbyss()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
        {
            ShowLockNotice(3, 12);
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
        UIManager.s_Instance.m_AbyssMenu.SettingMenu();
    }

    public void ClickHeroStory()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512))
        {
            ShowLockNotice(5, 12);
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
        UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
    }

    public void ClickVolcanoIsland()
    {
        if (!EpicTales.s_Instance.IsEventPlaying(1))
        {
            ShowEventNotice();
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.VolcanoIslandMenu);
        UIManager.s_Instance.m_VolcanoIslandMenu.SettingMenu();
    }

    /// <summary>
    /// The treasure and point events share TreasureEventMenu. Only the stage type given to
    /// SettingMenu tells them apart, and each button checks its own event number, 4 or 5.
    /// </summary>
    public void ClickTreasureEvent()
    {
        if (!EpicTales.s_Instance.IsEventPlaying(4))
        {
            ShowEventNotice();
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.TreasureEventMenu);
        UIManager.s_Instance.m_TreasureEventMenu.SettingMenu(eStageType.TreasureHunting);
    }

    public void ClickPointEvent()
    {
        if (!EpicTales.s_Instance.IsEventPlaying(5))
        {
            ShowEventNotice();
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.TreasureEventMenu);
        UIManager.s_Instance.m_TreasureEventMenu.SettingMenu(eStageType.PointExchange);
    }

    public void ClickEventBoss()
    {
        if (!EpicTales.s_Instance.IsEventPlaying(2) && !EpicTales.s_Instance.IsEventPlaying(3))
        {
            ShowEventNotice();
            return;
        }
        UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossMenu);
        UIManager.s_Instance.m_EventBossMenu.SettingMenu();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.AdmissionAdventureMenu);
    }
}
