/*
 * Shows the current and base tries of the gold, giant and weekly dungeons. The labels refresh on
 * Show and every frame while the game singleton exists. Each click opens the dungeon menu set to
 * that kind.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dungeon lobby: the three dungeon kinds with the tries left of each. Picking one opens the
/// dungeon menu on that kind.
/// </summary>
public class DungeonLobbyMenu : UIMenu
{
    public Text mt_GoldCount;
    public Text mt_GiantCount;
    public Text mt_WeekCount;

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    void Update()
    {
        // Refresh reads the singleton without a null check, so Update skips frames where it is not
        // set yet.
        if (EpicTales.s_Instance != null)
            Refresh();
    }

    void Refresh()
    {
        EpicTales tales = EpicTales.s_Instance;
        // Each label reads current/base, e.g. "2/3" when two of three tries remain.
        mt_GoldCount.text = string.Format("{0}/{1}", tales.m_iDungeonGold, tales.m_iBasicDungeonGold);
        mt_GiantCount.text = string.Format("{0}/{1}", tales.m_iDungeonGiant, tales.m_iBasicDungeonGiant);
        mt_WeekCount.text = string.Format("{0}/{1}", tales.m_iDungeonWeek, tales.m_iBasicDungeonWeek);
    }

    public void ClickGold()
    {
        OpenDungeon(DungeonType.Gold);
    }

    public void ClickGiant()
    {
        OpenDungeon(DungeonType.Giant);
    }

    public void ClickWeek()
    {
        OpenDungeon(DungeonType.Week);
    }

    void OpenDungeon(DungeonType type)
    {
        // The menu is shown first, then SettingMenu picks the dungeon of the requested kind.
        UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
        UIManager.s_Instance.m_DungeonMenu.SettingMenu(type);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.DungeonLobbyMenu);
    }
}
