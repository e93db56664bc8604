using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side of the nine-unit board: nine slots for EpicTales.m_heroVnum, laid out in
/// three columns (slot % 3: front, center, rear). A hero fits a slot whose column matches its
/// battle position, or any slot when its position is Free. The tapped slot receives the hero
/// picked in the hero panel; slots that could still take an unused hero show an alarm.
/// </summary>
public class NineUnitUserTabManager : MonoBehaviour
{
    public NineUnitUserTab[] userTabs;
    public LocalizedText battlePowerText;
    public Text heroCountText;

    /// <summary>
    /// Slot tapped last; -1 when none is selected.
    /// </summary>
    [HideInInspector]
    public int currentClickUserTabIdx = -1;

    NineUnitSelectPopup Popup
    {
        get { return UIManager.s_Instance.m_NineUnitSelectPopup; }
    }

    public void SettingUserTabs()
    {
        if (userTabs == null)
            return;

        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < userTabs.Length; i++)
        {
            userTabs[i].panelIdx = i;
            userTabs[i].owner = this;
            if (i < party.Length && party[i] != 0 && EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(party[i]))
            {
                NineUnitPanelCellInfo info = new NineUnitPanelCellInfo();
                info.idx = i;
                info.charVNum = party[i];
                userTabs[i].SettingTabImage(info);
            }
            else
            {
                userTabs[i].SettingUserEmptyImage();
            }
        }

        SwitchSelectFrame(currentClickUserTabIdx >= 0);
        SettingBattlePowerText();
        AllCheckCharAlarmImage();
    }

    /// <summary>
    /// Shows the panel's hero in the selected slot. The hero leaves any other slot it held, so a
    /// hero never stands twice on the board.
    /// </summary>
    public void SettingSelectTab(NineUnitPanelCellInfo cell)
    {
        if (userTabs == null || currentClickUserTabIdx < 0 || currentClickUserTabIdx >= userTabs.Length)
            return;

        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < party.Length && i < userTabs.Length; i++)
        {
            if (i != currentClickUserTabIdx && party[i] == cell.charVNum)
            {
                party[i] = 0;
                userTabs[i].SettingUserEmptyImage();
            }
        }

        NineUnitPanelCellInfo info = new NineUnitPanelCellInfo();
        info.idx = currentClickUserTabIdx;
        info.charVNum = cell.charVNum;
        userTabs[currentClickUserTabIdx].SettingTabImage(info);
    }

    /// <summary>
    /// Total battle power of the heroes on the board and how many stand there against the number
    /// the stage allows.
    /// </summary>
    public void SettingBattlePowerText()
    {
        int power = 0;
        int count = 0;
        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] == 0 || !EpicTales.s_Instance.baseObjDic.ContainsKey(party[i]))
                continue;
            power += EpicTales.s_Instance.baseObjDic[party[i]].GetBattlePower();
            count++;
        }

        battlePowerText.text = power.ToString("n0");
        heroCountText.text = string.Format("{0}/{1}", count, Popup != null ? Popup.settingCharNum : 6);
    }

    public void AllCheckCharAlarmImage()
    {
        int[] party = EpicTales.s_Instance.m_heroVnum;
        int count = 0;
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] != 0)
                count++;
        }

        bool bRoom = Popup == null || count < Popup.settingCharNum;
        if (userTabs == null)
            return;
        for (int i = 0; i < userTabs.Length; i++)
        {
            bool bEmpty = i >= party.Length || party[i] == 0;
            userTabs[i].SetAlarm(bRoom && bEmpty && HasHeroFor(i));
        }
    }

    /// <summary>
    /// True when an owned hero that is not on the board could stand in this slot.
    /// </summary>
    public static bool HasHeroFor(int slot)
    {
        List<BaseObj> list = EpicTales.s_Instance.adventureBaseObjList;
        for (int i = 0; i < list.Count; i++)
        {
            if (CanUse(list[i]) && !IsInParty(list[i].m_iVnum) && FitsSlot(list[i], slot))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Owned heroes only; in the hero story a hero also needs hit points left.
    /// </summary>
    public static bool CanUse(BaseObj bo)
    {
        if (bo.m_iGrade <= 0)
            return false;
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory && (bo.m_iHeroLevel < 1 || bo.m_HeroStoryHp <= 0))
            return false;
        return true;
    }

    public static bool FitsSlot(BaseObj bo, int slot)
    {
        return bo.m_eBattlePosition == eBattlePosition.Free || bo.m_eBattlePosition == (eBattlePosition)((slot % 3) + 1);
    }

    public static bool IsInParty(int vnum)
    {
        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] == vnum)
                return true;
        }
        return false;
    }

    public void SwitchSelectFrame(bool flag)
    {
        if (userTabs == null)
            return;
        for (int i = 0; i < userTabs.Length; i++)
            userTabs[i].SetSelect(flag && i == currentClickUserTabIdx);
    }

    /// <summary>
    /// Selects a slot and opens (or refreshes) the hero panel for it.
    /// </summary>
    public void ClickUserTab(int idx)
    {
        currentClickUserTabIdx = idx;
        SwitchSelectFrame(true);

        NineUnitSelectPopup popup = Popup;
        if (popup == null)
            return;
        if (popup.heroSelectPanel.gameObject.activeSelf)
            popup.heroSelectPanel.SettingPanel();
        else
            popup.ShowHeroSelectPanel();
    }
}
