using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Combines two owned heroes of the same rank. The list shows the owned heroes in the chosen
/// sort order; the first pick fills the left slot and the second the right slot, which must
/// match the first one's rank. Picking a hero that sits in a stage party is confirmed through
/// choosePopup (HeroComposeCell asks).
/// </summary>
public class HeroComposePopup : UIPopup
{
    public ReuseableScroller m_ReuseableScroller;
    public HeroSlotInfo leftHeroSlot;
    public HeroSlotInfo rightHeroSlot;
    public GameObject mg_LeftEmpty;
    public GameObject mg_RightEmpty;
    public Text mt_Gold;
    public ButtonSound composeBtn;

    /// <summary>
    /// The shared confirm popup, opened over this one by ShowChoosePopup.
    /// </summary>
    public ChoosePopup choosePopup
    {
        get { return UIManager.s_Instance.m_ChoosePopup; }
    }

    HeroSelectSort_E m_SortKind;
    BaseObj m_LeftHero;
    BaseObj m_RightHero;
    int mi_NeedGold;

    public void SettingPopup(HeroSelectSort_E sortKind)
    {
        m_LeftHero = null;
        m_RightHero = null;

        ClickSort(sortKind);
    }

    /// <summary>
    /// Rebuilds the list in the given order; the picked heroes stay marked.
    /// </summary>
    public void ClickSort(HeroSelectSort_E sortKind)
    {
        m_SortKind = sortKind;
        EpicTales.s_Instance.SortSelectHeroBaseObjList(sortKind);

        m_ReuseableScroller.Clear();
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        int index = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_iGrade <= 0)
                continue;
            HeroComposeCellInfo info = new HeroComposeCellInfo();
            info.mi_Index = index++;
            info.m_BaseObj = list[i];
            info.mb_Select = list[i] == m_LeftHero || list[i] == m_RightHero;
            m_ReuseableScroller.Add(info);
        }
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);

        RefreshSlots();
    }

    /// <summary>
    /// Fills the first free slot. The second hero must share the first one's rank.
    /// </summary>
    public void SelectHero(BaseObj bo)
    {
        if (m_LeftHero == null)
        {
            m_LeftHero = bo;
        }
        else if (m_RightHero == null)
        {
            if (bo.m_eHeroRank != m_LeftHero.m_eHeroRank)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
                return;
            }
            m_RightHero = bo;
        }
        else
        {
            return;
        }

        MarkSelected();
        RefreshSlots();
    }

    public void ClickLeftSlot()
    {
        m_LeftHero = m_RightHero;
        m_RightHero = null;
        MarkSelected();
        RefreshSlots();
    }

    public void ClickRightSlot()
    {
        m_RightHero = null;
        MarkSelected();
        RefreshSlots();
    }

    void MarkSelected()
    {
        for (int i = 0; i < m_ReuseableScroller.Count; i++)
        {
            HeroComposeCellInfo info = (HeroComposeCellInfo)m_ReuseableScroller[i];
            info.mb_Select = info.m_BaseObj == m_LeftHero || info.m_BaseObj == m_RightHero;
        }
        m_ReuseableScroller.RefreshAll();
    }

    void RefreshSlots()
    {
        leftHeroSlot.gameObject.SetActive(m_LeftHero != null);
        mg_LeftEmpty.SetActive(m_LeftHero == null);
        if (m_LeftHero != null)
            leftHeroSlot.SettingHero(m_LeftHero);

        rightHeroSlot.gameObject.SetActive(m_RightHero != null);
        mg_RightEmpty.SetActive(m_RightHero == null);
        if (m_RightHero != null)
            rightHeroSlot.SettingHero(m_RightHero);

        int gold = 0;
        if (m_LeftHero != null)
        {
            IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(m_LeftHero.heroElement.heroRank);
            if (evoDic.ContainsKey(m_LeftHero.m_iGrade))
                gold = evoDic[m_LeftHero.m_iGrade].Gold;
        }
        mi_NeedGold = gold;
        mt_Gold.text = gold.ToString("n0");

        composeBtn.interactable = m_LeftHero != null && m_RightHero != null;
    }

    /// <summary>
    /// Checks the gold; the client has no compose operation, so a complete pair is answered with
    /// the not-available notice.
    /// </summary>
    public void ClickCompose()
    {
        if (m_LeftHero == null || m_RightHero == null)
            return;

        if (EpicTales.s_Instance.m_iGold < mi_NeedGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(20004));
    }

    public void ShowChoosePopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroComposePopup);
    }
}
