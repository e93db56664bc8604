/*
 * Fills a before-and-after comparison of a hero for three kinds of growth: upgrade level, grade-up
 * and soldier grade-up. Each HeroStateInfo panel is one side. Its fill methods take a flag that
 * says which side it is and shift the level read from the BaseObj by one to match. Upgrade stats
 * scale the hero's reinforcementMaxData by a per-level percentage, while grade-up stats read
 * heroGrowData for the grade directly. HeroUpgradePopup fills two panels from one BaseObj, lights
 * one ribbon effect and writes a description of the step.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroStateInfo : MonoBehaviour
{
    /// <summary>
    /// When true, SettingUpgradeInfo also sets the grade ribbons and the frame.
    /// </summary>
    public bool mb_IsUpgrade;
    public Image mi_HeroIcon;
    public Image mi_HeroFrame;
    public Image mi_HeroClass;
    public Text mt_Grade;
    public Image mi_Race;
    public Image mi_Rank;
    public UIImageFont m_HeroLevel;
    public Text mt_SoulStoneLevel;
    public Image mi_SoulStoneGrade;

    public GameObject mg_HeroGrade;
    public GameObject mg_HeroSeed;
    public Text mt_Transcendence;

    public Text mt_HeroGrade;

    public Text mt_Hp;
    public Text mt_HpValue;

    public Text mt_At;
    public Text mt_AtValue;

    public Text mt_Ma;
    public Text mt_MaValue;

    public Text mt_Df;
    public Text mt_DfValue;

    public Text mt_Re;
    public Text mt_ReValue;

    public Text mt_SoldierGrade;

    public Image[] mi_GradeRibbon;


    private BaseObj m_BaseObj;
    private HeroElement m_HeroElement;

    //강화 전,후 보여저야될 정보들 세팅
    public void SettingUpgradeInfo(bool isBefore, BaseObj bo)
    {
        m_BaseObj = bo;

        // The transcendence text is optional; it is cleared first and filled only for values above
        // zero.
        if (mt_Transcendence != null)
        {
            mt_Transcendence.text = string.Empty;
            if (m_BaseObj.m_iTranscendence > 0)
            {
                mt_Transcendence.text = m_BaseObj.m_iTranscendence.ToString();
            }
        }

        // m_iUpgrade is taken as the level after the upgrade, so the before side reads one lower;
        // with m_iUpgrade 3 the two panels show levels 2 and 3.
        int gradeLv = m_BaseObj.m_iUpgrade;

        if (isBefore)
        {
            gradeLv = gradeLv - 1;
        }

        //아이콘
        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);

        //등급 텍스트
        mt_HeroGrade.text = string.Format(Translation.GetStr(253), EpicTales.s_Instance.getGradeText(gradeLv));
        mt_HeroGrade.color = EpicTales.s_Instance.getGradeColor(gradeLv);

        //모계 등급
        if(mt_Grade != null)
            mt_Grade.text = m_BaseObj.m_iGrade.ToString();

        //직업군
        if (mi_HeroClass != null)
            mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);

        //종족
        if (mi_Race != null)
            mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);

        //랭크
        if (mi_Rank != null)
            mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);


        //영웅 각 수치들
        StatData tempData = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum].reinforcementMaxData;

        // Dividing by 100 reads the ratio as a percentage, so a ratio of 80 turns a max HitPoint
        // of 1000 into a shown 800; gradeLv must be a valid index.
        float gradeRate = (float)EpicTales.s_Instance.m_protoDataMgr.heroUpgradeRatio[gradeLv] / 100f;


        mt_Hp.text = EpicTales.s_Instance.getAbility(eAbilityType.HitPoint);
        mt_HpValue.text = string.Format("{0}", Mathf.RoundToInt(tempData.HitPoint * gradeRate));

        mt_At.text = EpicTales.s_Instance.getAbility(eAbilityType.AttackDamage);
        mt_AtValue.text = string.Format("{0}", Mathf.RoundToInt(tempData.AttackDamage * gradeRate));

        mt_Ma.text = EpicTales.s_Instance.getAbility(eAbilityType.AbilityPower);
        mt_MaValue.text = string.Format("{0}", Mathf.RoundToInt(tempData.AbilityPower * gradeRate));

        mt_Df.text = EpicTales.s_Instance.getAbility(eAbilityType.Armor);
        mt_DfValue.text = string.Format("{0}", Mathf.RoundToInt(tempData.Armor * gradeRate));

        mt_Re.text = EpicTales.s_Instance.getAbility(eAbilityType.Resistance);
        mt_ReValue.text = string.Format("{0}", Mathf.RoundToInt(tempData.Resistance * gradeRate));

        // Only panels marked as upgrade panels repaint every ribbon and the frame for the level
        // shown.
        if(mb_IsUpgrade)
        {
            for (int i = 0; i < mi_GradeRibbon.Length; i++)
            {
                mi_GradeRibbon[i].sprite = EpicTales.s_Instance.getGradeRibbon(gradeLv);
            }

            mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(gradeLv);
        }
    }

    /// <summary>
    /// A positive grade argument overrides the computed level; otherwise the after side reads one
    /// above m_iGrade. The values shown are that grade's growth gains, each with a plus sign.
    /// </summary>
    public void SettingGradeUpInfo(bool isBefore, BaseObj bo, int grade = 0)
    {
        m_BaseObj = bo;

        if (mt_Transcendence != null)
        {
            mt_Transcendence.text = string.Empty;
            if (m_BaseObj.m_iTranscendence > 0)
            {
                mt_Transcendence.text = m_BaseObj.m_iTranscendence.ToString();
            }
        }

        int gradeLv = 0;

        if(grade > 0)
        {
            gradeLv = grade;
        }
        else
        {
            gradeLv = m_BaseObj.m_iGrade;
            if (!isBefore)
                gradeLv += 1;
        }

        m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];

        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_HeroElement.heroIcon);

        // The frame follows the upgrade level, not the grade being shown.
        mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);

        if (!isBefore)
        {
            // Going from grade 0 to grade 1 also shows the hero level one higher and swaps gradeLv
            // for the hero's startGrade, which then picks the growth row below; for example,
            // m_iGrade 0 gives gradeLv 1, which then becomes startGrade.
            if (gradeLv == 1)
            {
                m_HeroLevel.SetText((m_BaseObj.m_iHeroLevel + 1).ToString());
                gradeLv = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum].startGrade;
            }
            else
            {
                m_HeroLevel.SetText(m_BaseObj.m_iHeroLevel.ToString());
            }

            mt_Grade.text = gradeLv.ToString();
            
            m_HeroLevel.gameObject.SetActive(true);
            mg_HeroSeed.SetActive(false);
            mg_HeroGrade.SetActive(true);
        }
        else
        {
            // Grade 0 on the before side shows the seed object instead of the grade and the level.
            if (gradeLv == 0)
            {
                mg_HeroGrade.SetActive(false);
                mg_HeroSeed.SetActive(true);
                m_HeroLevel.gameObject.SetActive(false);
            }
            else
            {
                mg_HeroSeed.SetActive(false);
                mg_HeroGrade.SetActive(true);
                
                mt_Grade.text = gradeLv.ToString();
                m_HeroLevel.SetText(m_BaseObj.m_iHeroLevel.ToString());

                m_HeroLevel.gameObject.SetActive(true);
            }
        }

        mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);

        if (mi_HeroClass != null)
            mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);

        if (mi_Race != null)
            mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);

        //랭크
        if (mi_Rank != null)
            mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);

        // heroGrowData must hold an entry for gradeLv, including a startGrade swapped in above.
        StatData tempData = m_HeroElement.heroGrowData[gradeLv];

        mt_Hp.text = EpicTales.s_Instance.getAbility(eAbilityType.HitPoint);
        mt_HpValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.HitPoint));

        mt_At.text = EpicTales.s_Instance.getAbility(eAbilityType.AttackDamage);
        mt_AtValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.AttackDamage));

        mt_Ma.text = EpicTales.s_Instance.getAbility(eAbilityType.AbilityPower);
        mt_MaValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.AbilityPower));

        mt_Df.text = EpicTales.s_Instance.getAbility(eAbilityType.Armor);
        mt_DfValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.Armor));

        mt_Re.text = EpicTales.s_Instance.getAbility(eAbilityType.Resistance);
        mt_ReValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.Resistance));

        // The headline rounds the sum of the five raw gains, so it can differ from adding the five
        // rounded figures; for example, two gains of 10.4 show as 10 and 10 but total 21.
        mt_HeroGrade.text = string.Format(Translation.GetStr(43), Mathf.RoundToInt(tempData.HitPoint + tempData.AttackDamage + tempData.AbilityPower + tempData.Armor + tempData.Resistance));
    }

    /// <summary>
    /// Soldier version of the grade-up panel: the before side reads one below m_iGrade, the images
    /// come from the soul-stone and monster-grade sets, and the level shown is m_iSoldierUILevel.
    /// </summary>
    public void SettingSoldierGradeUpInfo(bool isBefore, BaseObj bo)
    {
        m_BaseObj = bo;

        int gradeLv = m_BaseObj.m_iGrade;
        if(isBefore)
            gradeLv -= 1;

        m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];

        mi_HeroIcon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_HeroElement.heroIcon);

        mi_HeroFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(gradeLv);

        mi_SoulStoneGrade.sprite = EpicTales.s_Instance.getMonsterGradeIcon(gradeLv);

        m_HeroLevel.SetText(m_BaseObj.m_iSoldierUILevel.ToString());

        StatData tempData = m_HeroElement.heroGrowData[gradeLv];

        mt_Hp.text = EpicTales.s_Instance.getAbility(eAbilityType.HitPoint);
        mt_HpValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.HitPoint));

        mt_At.text = EpicTales.s_Instance.getAbility(eAbilityType.AttackDamage);
        mt_AtValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.AttackDamage));

        mt_Ma.text = EpicTales.s_Instance.getAbility(eAbilityType.AbilityPower);
        mt_MaValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.AbilityPower));

        mt_Df.text = EpicTales.s_Instance.getAbility(eAbilityType.Armor);
        mt_DfValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.Armor));

        mt_Re.text = EpicTales.s_Instance.getAbility(eAbilityType.Resistance);
        mt_ReValue.text = string.Format("+{0}", Mathf.RoundToInt(tempData.Resistance));

        mt_HeroGrade.text = string.Format(Translation.GetStr(43), Mathf.RoundToInt(tempData.HitPoint + tempData.AttackDamage + tempData.AbilityPower + tempData.Armor + tempData.Resistance));
    }
}


/// <summary>
/// Popup shown after a hero upgrade; it pairs two HeroStateInfo panels for the previous and the
/// current upgrade level.
/// </summary>
public class HeroUpgradePopup : UIPopup
{
    public HeroStateInfo m_BeforeInfo;
    public HeroStateInfo m_NextInfo;

    public GameObject[] mg_RibonEff;

    public GameObject mg_AddSkill;
    public Image mi_SkillIcon;
    public Image mi_SkillFrame;
    public Text mt_SkillName;

    public Text mt_Desc;

    private BaseObj m_BaseObj;

    //창 닫기
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroUpgradePopup);
    }

    //창 띄우기
    public void SettingPopup(BaseObj bo)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(4);

        m_BaseObj = bo;

        // Both panels get the same BaseObj, and the before panel subtracts one from m_iUpgrade
        // itself.
        m_BeforeInfo.SettingUpgradeInfo(true, m_BaseObj);
		m_NextInfo.SettingUpgradeInfo(false, m_BaseObj);

        // Only the effect at index m_iUpgrade minus 1 is active, so m_iUpgrade 3 lights
        // mg_RibonEff[2]; an m_iUpgrade of 0, or one past the end of the array, lights none.
        for (int i = 0; i < mg_RibonEff.Length; i++)
        {
            if (i + 1 == m_BaseObj.m_iUpgrade)
                mg_RibonEff[i].SetActive(true);
            else
                mg_RibonEff[i].SetActive(false);
        }

        // String 587 receives the grade text of the previous upgrade level and then that of the
        // new one.
        mt_Desc.text = string.Format(Translation.GetStr(587), EpicTales.s_Instance.getGradeText(m_BaseObj.m_iUpgrade - 1),
                                                              EpicTales.s_Instance.getGradeText(m_BaseObj.m_iUpgrade));

		// In tutorial 9 the end-of-tutorial coroutine is started on the EpicTales instance rather
		// than on this popup.
		if (EpicTales.IsTutorial(9))
		{
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
		}
	}
}
