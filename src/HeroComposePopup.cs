using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// The soul tower's hero compose: two held heroes of one rank are given up for one new hero,
/// drawn by the server. The list holds the lord's heroes (only those of the first pick's rank once
/// one is picked); HeroComposeCell checks each pick (lord icon, production, training, a stage
/// party through choosePopup) before it lands in a slot. The price is the rank's gold and
/// evolution stones (rankComposeSuccessElementDic); the result shows on the card compose effect,
/// a big success in its own banner.
/// </summary>
public class HeroComposePopup : UIPopup
{
    public ReuseableScroller m_ReuseableScroller;
    public HeroSlotInfo leftHeroSlot;
    public HeroSlotInfo rightHeroSlot;
    public GameObject mg_LeftEmpty;
    public GameObject mg_RightEmpty;
    public Text mt_LeftName;
    public Text mt_RightName;
    public Text mt_Gold;
    public Text mt_EvolStone;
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
    bool mb_Send = false;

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

        BaseObj first = m_LeftHero != null ? m_LeftHero : m_RightHero;
        m_ReuseableScroller.Clear();
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        int index = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_iGrade <= 0 || list[i].heroElement == null)
                continue;
            if (first != null && list[i].heroElement.heroRank != first.heroElement.heroRank)
                continue;
            HeroComposeCellInfo info = new HeroComposeCellInfo();
            info.mi_Index = index++;
            info.m_BaseObj = list[i];
            info.mb_Select = list[i] == m_LeftHero || list[i] == m_RightHero;
            m_ReuseableScroller.Add(info);
        }
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);

        RefreshSelect();
    }

    /// <summary>
    /// The price row of the picked heroes' rank; null when none is picked or the rank has none.
    /// </summary>
    RankComposeSuccessElement ComposeCost()
    {
        BaseObj first = m_LeftHero != null ? m_LeftHero : m_RightHero;
        if (first == null)
            return null;
        IntRankComposeSuccessElementDic dic = EpicTales.s_Instance.m_protoDataMgr.rankComposeSuccessElementDic;
        int rank = (int)first.heroElement.heroRank;
        return dic.ContainsKey(rank) ? dic[rank] : null;
    }

    /// <summary>
    /// A pick fills the empty slot (the left one first); with both filled it takes the right one.
    /// </summary>
    public void SelectHero(BaseObj bo)
    {
        if (m_LeftHero == null)
            m_LeftHero = bo;
        else
            m_RightHero = bo;
        ClickSort(m_SortKind);
    }

    /// <summary>
    /// A tap on a filled slot puts its hero back.
    /// </summary>
    public void ClickLeftSlot()
    {
        m_LeftHero = null;
        ClickSort(m_SortKind);
    }

    public void ClickRightSlot()
    {
        m_RightHero = null;
        ClickSort(m_SortKind);
    }

    void RefreshSelect()
    {
        SetSlot(leftHeroSlot, mg_LeftEmpty, mt_LeftName, m_LeftHero);
        SetSlot(rightHeroSlot, mg_RightEmpty, mt_RightName, m_RightHero);

        RankComposeSuccessElement cost = ComposeCost();
        mt_Gold.text = (cost != null ? cost.Gold : 0).ToString("n0");
        mt_EvolStone.text = cost != null ? string.Format("{0}/{1}", EpicTales.s_Instance.getHaveRankStoneCount((m_LeftHero != null ? m_LeftHero : m_RightHero).heroElement.heroRank), cost.EvolStone) : string.Empty;

        composeBtn.interactable = cost != null && m_LeftHero != null && m_RightHero != null;
    }

    static void SetSlot(HeroSlotInfo slot, GameObject empty, Text name, BaseObj bo)
    {
        slot.gameObject.SetActive(bo != null);
        empty.SetActive(bo == null);
        if (bo != null)
            slot.SettingHero(bo);
        name.text = bo != null ? Translation.GetStr(bo.heroElement.heroNameID) : string.Empty;
    }

    /// <summary>
    /// Checks the two picks and the price, then sends the compose.
    /// </summary>
    public void ClickCompose()
    {
        RankComposeSuccessElement cost = ComposeCost();
        if (m_LeftHero == null || m_RightHero == null || cost == null || mb_Send)
            return;

        if (EpicTales.s_Instance.getHaveRankStoneCount(m_LeftHero.heroElement.heroRank) < cost.EvolStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
            return;
        }
        if (EpicTales.s_Instance.m_iGold < cost.Gold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        mb_Send = true;
        StartCoroutine(CoCompose(m_LeftHero, m_RightHero));
    }

    /// <summary>
    /// The answer: the hero made (Cnt its grade, given as a hero reward: a card, a higher grade or
    /// seeds), big success, gold left and the evolution stones spent.
    /// </summary>
    IEnumerator CoCompose(BaseObj left, BaseObj right)
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, bool, int, int>("SendHeroCompose", left.m_iVnum, right.m_iVnum);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            EpicTales.s_Instance.m_iGold = request.Result3;
            if (request.Result4 > 0)
                EpicTales.s_Instance.DelInvenItem(EpicTales.s_Instance.getHaveRankStoneVnum(left.m_eHeroRank), request.Result4);

            // The effect shows the two heroes as they were given, then the account takes the compose.
            List<int> idList = new List<int>();
            idList.Add(request.Result1.Vnum);
            idList.Add(left.m_iVnum);
            idList.Add(right.m_iVnum);
            UIManager.s_Instance.ShowCardComposeSuccessEff(idList, request.Result1.Cnt, request.Result2);

            GiveUp(left);
            GiveUp(right);
            EpicTales.s_Instance.AddRewardItemToInven(request.Result1);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            m_LeftHero = null;
            m_RightHero = null;
            ClickSort(m_SortKind);
            EpicTales.s_Instance.SortNowSelectHero();
            if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf)
                UIManager.s_Instance.m_HeroSelectCanvas.Refresh();
        }
        else if (request.ReturnCode == 8)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(request);
        }
        mb_Send = false;
    }

    /// <summary>
    /// A hero given up goes back to seeds only (grade, level and upgrade 0) and leaves every party.
    /// </summary>
    static void GiveUp(BaseObj bo)
    {
        bo.m_iGrade = 0;
        bo.m_iHeroLevel = 0;
        bo.m_iUpgrade = 0;
        bo.SetUpdateCharStat();
        foreach (DicParty partyInfo in EpicTales.s_Instance.partyDic.Values)
        {
            foreach (SvrParty party in partyInfo.partyInfo.Values)
            {
                for (int i = 0; i < party.HeroId.Count; i++)
                {
                    if (party.HeroId[i] == bo.m_iVnum)
                        party.HeroId[i] = 0;
                }
            }
        }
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
