using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// The soul tower's compose popup: the heroes whose pieces (soul stones) are enough for their next
/// grade. A hero without a card is summoned (woken up at its start grade), a held hero evolves one
/// grade. The pick goes through the same grade-up operation as the hero place menu, paid with
/// pieces and gold. Picking a hero that sits in a stage party is confirmed through choosePopup
/// (HeroComposeCell asks).
/// </summary>
public class HeroComposePopup : UIPopup
{
    public ReuseableScroller m_ReuseableScroller;
    public HeroSlotInfo selectHeroSlot;
    public GameObject mg_Empty;
    public Text mt_HeroName;
    public Text mt_Seed;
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
    BaseObj m_SelectHero;
    bool mb_Send = false;

    public void SettingPopup(HeroSelectSort_E sortKind)
    {
        m_SelectHero = null;
        ClickSort(sortKind);
    }

    /// <summary>
    /// Rebuilds the list in the given order; the picked hero stays marked.
    /// </summary>
    public void ClickSort(HeroSelectSort_E sortKind)
    {
        m_SortKind = sortKind;
        EpicTales.s_Instance.SortSelectHeroBaseObjList(sortKind);

        m_ReuseableScroller.Clear();
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        int index = 0;
        int seed, gold;
        for (int i = 0; i < list.Count; i++)
        {
            if (!NextGradeCost(list[i], out seed, out gold) || list[i].m_iSoulStone < seed)
                continue;
            HeroComposeCellInfo info = new HeroComposeCellInfo();
            info.mi_Index = index++;
            info.m_BaseObj = list[i];
            info.mb_Select = list[i] == m_SelectHero;
            m_ReuseableScroller.Add(info);
        }
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);

        RefreshSelect();
    }

    /// <summary>
    /// Pieces and gold of the hero's next grade: the start grade for a hero without a card,
    /// otherwise the grade above. False at the hero's end grade.
    /// </summary>
    static bool NextGradeCost(BaseObj bo, out int seed, out int gold)
    {
        seed = 0;
        gold = 0;
        HeroElement he = bo.heroElement;
        if (he == null || bo.m_iGrade >= he.endGrade)
            return false;
        IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
        int grade = bo.m_iGrade <= 0 ? he.startGrade : bo.m_iGrade + 1;
        if (!evoDic.ContainsKey(grade))
            return false;
        seed = evoDic[grade].Seed;
        gold = evoDic[grade].Gold;
        return true;
    }

    public void SelectHero(BaseObj bo)
    {
        m_SelectHero = bo;
        for (int i = 0; i < m_ReuseableScroller.Count; i++)
        {
            HeroComposeCellInfo info = (HeroComposeCellInfo)m_ReuseableScroller[i];
            info.mb_Select = info.m_BaseObj == m_SelectHero;
        }
        m_ReuseableScroller.RefreshAll();
        RefreshSelect();
    }

    /// <summary>
    /// A tap on the picked hero's slot puts it back.
    /// </summary>
    public void ClickSelectSlot()
    {
        SelectHero(null);
    }

    void RefreshSelect()
    {
        selectHeroSlot.gameObject.SetActive(m_SelectHero != null);
        mg_Empty.SetActive(m_SelectHero == null);

        int seed = 0, gold = 0;
        bool can = m_SelectHero != null && NextGradeCost(m_SelectHero, out seed, out gold);
        if (m_SelectHero != null)
        {
            selectHeroSlot.SettingHero(m_SelectHero);
            mt_HeroName.text = Translation.GetStr(m_SelectHero.heroElement.heroNameID);
            mt_Seed.text = can ? string.Format("{0}/{1}", m_SelectHero.m_iSoulStone, seed) : m_SelectHero.m_iSoulStone.ToString();
        }
        else
        {
            mt_HeroName.text = string.Empty;
            mt_Seed.text = string.Empty;
        }
        mt_Gold.text = gold.ToString("n0");

        composeBtn.interactable = can && m_SelectHero.m_iSoulStone >= seed;
    }

    /// <summary>
    /// Checks pieces and gold, then sends the grade-up paid with pieces.
    /// </summary>
    public void ClickCompose()
    {
        int seed, gold;
        if (m_SelectHero == null || mb_Send || !NextGradeCost(m_SelectHero, out seed, out gold))
            return;

        if (m_SelectHero.m_iSoulStone < seed)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
            return;
        }
        if (EpicTales.s_Instance.m_iGold < gold)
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
        StartCoroutine(CoCompose(m_SelectHero));
    }

    IEnumerator CoCompose(BaseObj bo)
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<byte, int, int, byte, short>(ProtoFunc.SendHeroGradeUp, bo.m_iVnum, true);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            if (bo.m_iGrade == 0)
                UIManager.s_Instance.ShowReincarnationEff(bo);
            else
                UIManager.s_Instance.ShowEvolutionEff(bo, CharacterGetType_E.Evolution);

            EpicTales.s_Instance.m_iGold = request.Result2;
            bo.m_iGrade = request.Result1;
            bo.m_iSoulStone = request.Result3;
            bo.m_iUpgrade = request.Result4;
            bo.m_iHeroLevel = request.Result5;
            bo.SetUpdateCharStat();
            EpicTales.s_Instance.m_InfoNotifyData.setNotify(bo.m_iVnum);

            ClickSort(m_SortKind);
            EpicTales.s_Instance.SortNowSelectHero();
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

    public void ShowChoosePopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroComposePopup);
    }
}
