using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the player's side of the nine-unit board (also used for the golden island
/// supporters and on the result screens): the hero's portrait, frame, class, race, rank, level and
/// grade, or an empty slot. charAlramImage marks an empty slot that an unused hero could fill.
/// </summary>
public class NineUnitUserTab : MonoBehaviour
{
    public Image iconImage;
    public Image frameImage;
    public Image starImage;
    public Text gradeText;
    public UIImageFont levelFont;
    public Image classImage;
    public Image raceImage;
    public Image rankImage;
    public Image myEmptyImage;
    public Image charAlramImage;
    public GameObject selectFrame;

    /// <summary>
    /// Hero shown in the slot; null for an empty slot.
    /// </summary>
    [HideInInspector]
    public NineUnitPanelCellInfo myInfo;
    [HideInInspector]
    public int panelIdx;
    /// <summary>
    /// Board that owns the slot, or the golden island info for a supporter slot; result screens
    /// set neither, so their slots do not react to taps.
    /// </summary>
    [HideInInspector]
    public NineUnitUserTabManager owner;
    [HideInInspector]
    public NineUnitGoldIslandInfo supporterOwner;

    public void SettingTabImage(NineUnitPanelCellInfo info)
    {
        myInfo = info;
        myEmptyImage.gameObject.SetActive(false);
        iconImage.gameObject.SetActive(true);
        frameImage.gameObject.SetActive(true);

        HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.charVNum];
        iconImage.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
        classImage.gameObject.SetActive(true);
        raceImage.gameObject.SetActive(true);
        rankImage.gameObject.SetActive(true);
        classImage.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        raceImage.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(he.heroRace);
        rankImage.sprite = EpicTales.s_Instance.getHeroRankIcon(he.heroRank);

        BaseObj bo = EpicTales.s_Instance.baseObjDic.ContainsKey(info.charVNum) ? EpicTales.s_Instance.baseObjDic[info.charVNum] : null;
        int grade = bo != null ? bo.m_iGrade : he.startGrade;
        frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(bo != null ? bo.m_iUpgrade : 0);

        levelFont.gameObject.SetActive(bo != null);
        if (bo != null)
            levelFont.SetText(bo.m_iHeroLevel.ToString());

        starImage.gameObject.SetActive(grade > 0);
        gradeText.gameObject.SetActive(grade > 0);
        if (grade > 0)
        {
            starImage.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(grade);
            gradeText.text = grade.ToString();
        }
    }

    public void SettingUserEmptyImage()
    {
        myInfo = null;
        myEmptyImage.gameObject.SetActive(true);
        iconImage.gameObject.SetActive(false);
        frameImage.gameObject.SetActive(false);
        classImage.gameObject.SetActive(false);
        raceImage.gameObject.SetActive(false);
        rankImage.gameObject.SetActive(false);
        starImage.gameObject.SetActive(false);
        gradeText.gameObject.SetActive(false);
        levelFont.gameObject.SetActive(false);
    }

    public void SetAlarm(bool flag)
    {
        if (charAlramImage != null)
            charAlramImage.gameObject.SetActive(flag);
    }

    public void SetSelect(bool flag)
    {
        if (selectFrame != null)
            selectFrame.SetActive(flag);
    }

    public void ClickUserTab()
    {
        if (owner != null)
            owner.ClickUserTab(panelIdx);
        else if (supporterOwner != null)
            supporterOwner.ClickSupporterTab(panelIdx);
    }
}
