using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Golden island part of the pre-battle panel: this week's solo race, the player's scores and
/// challenges left, and the supporter slots (EpicTales.m_mercernaryHeroVnum). A supporter slot
/// shows an alarm while it is empty and an unused hero could fill it; tapping a slot opens the
/// supporter selection for it.
/// </summary>
public class NineUnitGoldIslandInfo : MonoBehaviour
{
    public NineUnitUserTab[] supporterList;
    public Image mi_RaceIcon;
    public Text mt_TodayPoint;
    public Text mt_TotalPoint;
    public Text mt_ChallengeCount;

    /// <summary>
    /// Supporter slot the selection popup fills.
    /// </summary>
    [HideInInspector]
    public int selectSupporterIdx = 0;

    public void SettingInfo()
    {
        EpicTales tales = EpicTales.s_Instance;
        mi_RaceIcon.sprite = tales.getHeroFrameRaceIcon(tales.m_goldenIslandSoloRaceType);
        mt_TodayPoint.text = tales.m_goldenIslandTodayPoint.ToString("n0");
        mt_TotalPoint.text = tales.m_goldenIslandTotalPoint.ToString("n0");
        mt_ChallengeCount.text = string.Format("{0}/{1}", tales.m_GoldenIslandChallengeCount, 3);

        SettingSuppoterTabs();
    }

    public void SettingSuppoterTabs()
    {
        if (supporterList == null)
            return;

        int[] mercenary = EpicTales.s_Instance.m_mercernaryHeroVnum;
        bool bFreeHero = HasFreeHero();

        for (int i = 0; i < supporterList.Length; i++)
        {
            NineUnitUserTab tab = supporterList[i];
            tab.panelIdx = i;
            tab.supporterOwner = this;

            int vnum = i < mercenary.Length ? mercenary[i] : 0;
            if (vnum != 0 && EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(vnum))
            {
                NineUnitPanelCellInfo info = new NineUnitPanelCellInfo();
                info.idx = i;
                info.charVNum = vnum;
                tab.SettingTabImage(info);
                tab.SetAlarm(false);
            }
            else
            {
                tab.SettingUserEmptyImage();
                tab.SetAlarm(bFreeHero);
            }
        }
    }

    /// <summary>
    /// True when an owned hero is neither in the party nor already a supporter.
    /// </summary>
    public static bool HasFreeHero()
    {
        foreach (BaseObj bo in EpicTales.s_Instance.adventureBaseObjList)
        {
            if (bo.m_iGrade > 0 && IsFree(bo.m_iVnum))
                return true;
        }
        return false;
    }

    public static bool IsFree(int vnum)
    {
        if (NineUnitUserTabManager.IsInParty(vnum))
            return false;
        int[] mercenary = EpicTales.s_Instance.m_mercernaryHeroVnum;
        for (int i = 0; i < mercenary.Length; i++)
        {
            if (mercenary[i] == vnum)
                return false;
        }
        return true;
    }

    public void ClickSupporterTab(int idx)
    {
        selectSupporterIdx = idx;
        UIManager.s_Instance.m_NineUnitSelectPopup.ShowSupporterSelectPopup();
    }
}
