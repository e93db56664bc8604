using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero panel of the nine-unit board: the owned heroes that fit the selected slot (all usable
/// heroes when no slot is selected), strongest grade first. Picking one puts it into the selected
/// slot, or the first free slot that fits; the auto button fills the board by battle position.
/// Completing sends the party through the select popup.
/// </summary>
public class NineUnitHeroSelectPanel : MonoBehaviour
{
    public ReuseableScroller heroPanelScoller;
    public Text mt_HeroList;
    public GameObject mg_NoHero;

    /// <summary>
    /// Position of the picked hero in heroPanelScoller; -1 when none is picked.
    /// </summary>
    [HideInInspector]
    public int currentClickHeroIdx = -1;

    NineUnitSelectPopup Popup
    {
        get { return UIManager.s_Instance.m_NineUnitSelectPopup; }
    }

    public void SettingPanel()
    {
        currentClickHeroIdx = -1;
        heroPanelScoller.Clear();

        int slot = Popup.userTabManager.currentClickUserTabIdx;
        List<BaseObj> list = EpicTales.s_Instance.adventureBaseObjList;
        StringBuilder sb = new StringBuilder();
        // The hero already in the selected slot comes last, so the first cell changes the slot.
        int own = slot >= 0 && slot < EpicTales.s_Instance.m_heroVnum.Length ? EpicTales.s_Instance.m_heroVnum[slot] : 0;
        for (int pass = 0; pass < 2; pass++)
        for (int i = 0; i < list.Count; i++)
        {
            BaseObj bo = list[i];
            if (!NineUnitUserTabManager.CanUse(bo) || (own != 0 && bo.m_iVnum == own) != (pass == 1))
                continue;
            if (slot >= 0 && !NineUnitUserTabManager.FitsSlot(bo, slot))
                continue;

            NineUnitPanelCellInfo info = new NineUnitPanelCellInfo();
            info.idx = heroPanelScoller.Count;
            info.charVNum = bo.m_iVnum;
            heroPanelScoller.Add(info);

            sb.AppendFormat("{0}. {1} Lv.{2}{3}\n", info.idx + 1, Translation.GetStr(bo.heroElement.heroNameID), bo.m_iHeroLevel,
                NineUnitUserTabManager.IsInParty(bo.m_iVnum) ? " *" : string.Empty);
        }

        mt_HeroList.text = sb.ToString().TrimEnd('\n');
        mg_NoHero.SetActive(heroPanelScoller.Count == 0);
        if (heroPanelScoller.Count > 0)
            heroPanelScoller.FocusIndex(0);
    }

    /// <summary>
    /// Marks the hero at this position as picked.
    /// </summary>
    public void SetCurrentClickTabIdx(int idx)
    {
        currentClickHeroIdx = idx;
        heroPanelScoller.RefreshAll();
    }

    /// <summary>
    /// Places the hero at this position: into the selected slot if it fits, otherwise into the
    /// first free slot that fits. Taking an empty slot is refused once the board holds as many
    /// heroes as the stage allows.
    /// </summary>
    public void ClickHeroCell(int idx)
    {
        if (idx < 0 || idx >= heroPanelScoller.Count)
            return;

        NineUnitPanelCellInfo cell = (NineUnitPanelCellInfo)heroPanelScoller[idx];
        BaseObj bo = EpicTales.s_Instance.baseObjDic[cell.charVNum];
        NineUnitUserTabManager tabs = Popup.userTabManager;
        int[] party = EpicTales.s_Instance.m_heroVnum;

        int slot = tabs.currentClickUserTabIdx;
        if (slot < 0 || slot >= party.Length || !NineUnitUserTabManager.FitsSlot(bo, slot))
        {
            slot = -1;
            for (int i = 0; i < party.Length && slot < 0; i++)
            {
                if (party[i] == 0 && NineUnitUserTabManager.FitsSlot(bo, i))
                    slot = i;
            }
        }
        if (slot < 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
            return;
        }

        // A hero moving from another slot keeps the count; a new hero into an empty slot adds one.
        if (party[slot] == 0 && !NineUnitUserTabManager.IsInParty(cell.charVNum) && CountParty() >= Popup.settingCharNum)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
            return;
        }

        SetCurrentClickTabIdx(idx);
        tabs.currentClickUserTabIdx = slot;
        tabs.SettingSelectTab(cell);
        party[slot] = cell.charVNum;
        tabs.SwitchSelectFrame(true);
        tabs.SettingBattlePowerText();
        tabs.AllCheckCharAlarmImage();
        Popup.SetPartySkillBtn();
        heroPanelScoller.RefreshAll();
    }

    static int CountParty()
    {
        int count = 0;
        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] != 0)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Takes the hero out of the selected slot.
    /// </summary>
    public void ClickRemoveHero()
    {
        NineUnitUserTabManager tabs = Popup.userTabManager;
        int slot = tabs.currentClickUserTabIdx;
        int[] party = EpicTales.s_Instance.m_heroVnum;
        if (slot < 0 || slot >= party.Length || party[slot] == 0)
            return;

        party[slot] = 0;
        if (tabs.userTabs != null && slot < tabs.userTabs.Length)
            tabs.userTabs[slot].SettingUserEmptyImage();
        tabs.SettingBattlePowerText();
        tabs.AllCheckCharAlarmImage();
        Popup.SetPartySkillBtn();
        heroPanelScoller.RefreshAll();
    }

    /// <summary>
    /// Clears the board and fills it with the strongest usable heroes, each into the first free
    /// slot of its battle position (Free heroes last, into whatever is left), up to the number the
    /// stage allows.
    /// </summary>
    public void ClickAutoBatchPositionBtn()
    {
        int[] party = EpicTales.s_Instance.m_heroVnum;
        for (int i = 0; i < party.Length; i++)
            party[i] = 0;

        List<BaseObj> list = new List<BaseObj>();
        for (int i = 0; i < EpicTales.s_Instance.adventureBaseObjList.Count; i++)
        {
            if (NineUnitUserTabManager.CanUse(EpicTales.s_Instance.adventureBaseObjList[i]))
                list.Add(EpicTales.s_Instance.adventureBaseObjList[i]);
        }
        list.Sort((a, b) => b.GetBattlePower().CompareTo(a.GetBattlePower()));

        int max = Popup.settingCharNum;
        int placed = 0;
        for (int pass = 0; pass < 2 && placed < max; pass++)
        {
            for (int i = 0; i < list.Count && placed < max; i++)
            {
                BaseObj bo = list[i];
                bool bFree = bo.m_eBattlePosition == eBattlePosition.Free;
                if ((pass == 0) == bFree || NineUnitUserTabManager.IsInParty(bo.m_iVnum))
                    continue;

                for (int slot = 0; slot < party.Length; slot++)
                {
                    if (party[slot] == 0 && NineUnitUserTabManager.FitsSlot(bo, slot))
                    {
                        party[slot] = bo.m_iVnum;
                        placed++;
                        break;
                    }
                }
            }
        }

        Popup.userTabManager.SettingUserTabs();
        Popup.SetPartySkillBtn();
        SettingPanel();
    }

    /// <summary>
    /// Saves the party (sent only when it changed) and closes the panel.
    /// </summary>
    public void ClickComplete()
    {
        Popup.SetStageParty(true);
    }
}
