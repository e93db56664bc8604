using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a hero the player does not own yet: its portrait, the soul stones (seeds) held against
/// the number needed to summon it, and the stages where more can be found. Summoning goes to the
/// hero's place menu, which runs the awakening.
/// </summary>
public class HeroSummonPopup : UIPopup
{
    public Image mi_HeroIcon;
    public Image mi_Frame;
    public Image mi_Class;
    public Image mi_Race;
    public Image mi_Rank;
    public Text mt_HeroName;
    public Text mt_SeedCount;
    public UIProgressBar m_SeedBar;
    public ButtonSound summonBtn;
    public ReuseableScroller m_ReuseableScroller;
    public GameObject mg_NotGetStage;

    BaseObj m_BaseObj;
    int mi_NeedSeed;

    /// <summary>
    /// The popup becomes the return target of a battle started from its stage list, so
    /// NineUnitSelectPopup reopens it on close.
    /// </summary>
    public void SettingPopup(BaseObj bo)
    {
        m_BaseObj = bo;
        HeroElement he = bo.heroElement;

        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
        mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(bo.m_iUpgrade);
        mi_Class.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(he.heroRace);
        mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(he.heroRank);
        mt_HeroName.text = Translation.GetStr(he.heroNameID);

        // Summoning from seeds is priced by the start grade entry of the rank's evolution table.
        IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
        mi_NeedSeed = evoDic.ContainsKey(he.startGrade) ? evoDic[he.startGrade].Seed : 0;

        mt_SeedCount.text = string.Format("{0}/{1}", bo.m_iSoulStone, mi_NeedSeed);
        if (m_SeedBar != null)
            m_SeedBar.Value = mi_NeedSeed > 0 ? Mathf.Clamp01((float)bo.m_iSoulStone / mi_NeedSeed) : 1f;
        if (summonBtn != null)
            summonBtn.interactable = bo.m_iGrade <= 0 && bo.m_iSoulStone >= mi_NeedSeed;

        SettingStageList(he);

        EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroSelectCanvas;
    }

    void SettingStageList(HeroElement he)
    {
        m_ReuseableScroller.Clear();
        for (int i = 0; i < he.heroGetInfoList.Count; i++)
        {
            HeroGetStageCellInfo info = new HeroGetStageCellInfo();
            info.mi_Index = i;
            info.m_ItemGetInfo = he.heroGetInfoList[i];
            info.mb_isSoulStoneStage = false;
            m_ReuseableScroller.Add(info);
        }

        if (m_ReuseableScroller.Count == 0)
        {
            mg_NotGetStage.SetActive(true);
        }
        else
        {
            mg_NotGetStage.SetActive(false);
            m_ReuseableScroller.FocusIndex(0);
        }
    }

    public void HidePopup()
    {
        EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.NONE;
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroSummonPopup);
    }

    /// <summary>
    /// Opens the hero's place menu on this hero and asks there whether to awaken it with the
    /// collected seeds.
    /// </summary>
    public void ClickSummon()
    {
        if (m_BaseObj == null)
            return;

        if (m_BaseObj.m_iSoulStone < mi_NeedSeed)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
            return;
        }

        int vnum = m_BaseObj.heroElement.heroID;
        HidePopup();

        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
        UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = vnum;
        UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
        UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(vnum);
        UIManager.s_Instance.m_HeroPlaceMenu.ShowAskWakeUpReincarnationPopup();
    }
}
