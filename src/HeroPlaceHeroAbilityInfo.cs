/*
 * Fills a hero detail panel with the portrait, grade, level, rank, race and battle position, plus
 * a table of stats. SettingAbility stores the hero, asks it to recompute its stats, and then
 * writes the stat table (AbilitySetting) and the identity visuals (HeroSetting). OnEnable repeats
 * the recompute and the stat table whenever the panel is reactivated after a hero has been set.
 * Stats therefore stay current on reactivation, while the visuals keep the values from the last
 * SettingAbility call.
 */
using UnityEngine;

public class HeroPlaceHeroAbilityInfo : MonoBehaviour
{
    public UnityEngine.UI.Image mi_HeroIcon = null;
    public UnityEngine.UI.Image mi_HeroFrame = null;
    public UnityEngine.UI.Image mi_HeroClass = null;

    public UnityEngine.UI.Text mt_Grade = null;

    public GameObject mg_Seed = null;
    public UIImageFont mt_Level = null;

    public UnityEngine.UI.Image mi_Rank = null;
    public UnityEngine.UI.Image mi_Race = null;

    public UnityEngine.UI.Image mi_Position = null;
    public UnityEngine.UI.Text mt_Position = null;


    public UnityEngine.UI.Text[] mt_AbilityName = null;
    public UnityEngine.UI.Text[] mt_Ability = null;

    private BaseObj m_BaseObj = null;

    /// <summary>
    /// Does nothing before the first SettingAbility call, because no hero is stored yet.
    /// </summary>
    private void OnEnable()
    {
        if(m_BaseObj != null)
        {
            m_BaseObj.SetUpdateCharStat();

            AbilitySetting();
        }
    }

    public void SettingAbility(BaseObj bo)
    {
        m_BaseObj = bo;

        m_BaseObj.SetUpdateCharStat();

        AbilitySetting();

        HeroSetting();
    }

    void HeroSetting()
    {
        // Both grade displays are hidden first and then exactly one is shown: the seed marker for
        // grade 0, otherwise the parent object of the grade text.
        mg_Seed.SetActive(false);
        mt_Grade.transform.parent.gameObject.SetActive(false);

        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
        mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);
        mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);

        if (m_BaseObj.m_iGrade == 0)
        {
            mg_Seed.SetActive(true);
        }
        else
        {
            mt_Grade.transform.parent.gameObject.SetActive(true);

            mt_Grade.text = m_BaseObj.m_iGrade.ToString();
        }

        // A level of zero or less hides the level digits entirely.
        if (m_BaseObj.m_iHeroLevel > 0)
        {
            mt_Level.gameObject.SetActive(true);
            mt_Level.SetText(m_BaseObj.m_iHeroLevel.ToString());
        }
        else
        {
            mt_Level.gameObject.SetActive(false);
        }

        mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);

        mi_Position.sprite = EpicTales.s_Instance.getHexagonBattlePositionIcon(m_BaseObj.m_eBattlePosition);
        mt_Position.text = EpicTales.s_Instance.getBattlePosition(m_BaseObj.m_eBattlePosition);
    }

    /// <summary>
    /// Both text arrays are indexed 0 to 13, so each needs at least 14 elements. Slot 13 shows
    /// battle power and slots 0 to 12 show one stat each.
    /// </summary>
    void AbilitySetting()
    {
        mt_AbilityName[13].text = Translation.GetStr(562);

        string AddString = null;

        // Battle power is written with ToString as is, with no rounding and no bonus split.
        mt_Ability[13].text = m_BaseObj.GetBattlePower().ToString();

        mt_AbilityName[0].text = EpicTales.s_Instance.getAbility(eAbilityType.HitPoint);

        // Each stat shows the rounded base value, and adds the rounded bonus in a colored
        // rich-text tag only when the bonus is positive. Example: base 1200.4 and bonus 35.6 give
        // "1200 <color=#FFDC14>+36</color>", while a bonus of 0 or below gives just "1200".
        AddString = m_BaseObj.heroAddStatus.HitPoint > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[0].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.HitPoint), Mathf.RoundToInt(m_BaseObj.heroAddStatus.HitPoint));


        mt_AbilityName[1].text = EpicTales.s_Instance.getAbility(eAbilityType.AttackDamage);

        AddString = m_BaseObj.heroAddStatus.AttackDamage > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[1].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.AttackDamage), Mathf.RoundToInt(m_BaseObj.heroAddStatus.AttackDamage));


        mt_AbilityName[2].text = EpicTales.s_Instance.getAbility(eAbilityType.AbilityPower);

        AddString = m_BaseObj.heroAddStatus.AbilityPower > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[2].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.AbilityPower), Mathf.RoundToInt(m_BaseObj.heroAddStatus.AbilityPower));

        mt_AbilityName[3].text = EpicTales.s_Instance.getAbility(eAbilityType.Armor);

        AddString = m_BaseObj.heroAddStatus.Armor > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[3].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.Armor), Mathf.RoundToInt(m_BaseObj.heroAddStatus.Armor));

        mt_AbilityName[4].text = EpicTales.s_Instance.getAbility(eAbilityType.Resistance);

        AddString = m_BaseObj.heroAddStatus.Resistance > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[4].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.Resistance), Mathf.RoundToInt(m_BaseObj.heroAddStatus.Resistance));

        mt_AbilityName[5].text = EpicTales.s_Instance.getAbility(eAbilityType.HPRecovery);

        AddString = m_BaseObj.heroAddStatus.HPRecovery > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[5].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.HPRecovery), Mathf.RoundToInt(m_BaseObj.heroAddStatus.HPRecovery));

        mt_AbilityName[6].text = EpicTales.s_Instance.getAbility(eAbilityType.MPRecovery);

        AddString = m_BaseObj.heroAddStatus.MPRecovery > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[6].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.MPRecovery), Mathf.RoundToInt(m_BaseObj.heroAddStatus.MPRecovery));

        mt_AbilityName[7].text = EpicTales.s_Instance.getAbility(eAbilityType.CriticalChance);

        AddString = m_BaseObj.heroAddStatus.CriticalChance > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[7].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.CriticalChance), Mathf.RoundToInt(m_BaseObj.heroAddStatus.CriticalChance));

        mt_AbilityName[8].text = EpicTales.s_Instance.getAbility(eAbilityType.CriticalDamage);

        // Critical damage is shown as half of attack damage plus critical damage, for both the
        // base and the bonus. The bonus tag therefore also appears when only attack damage has a
        // bonus. Example: base attack 100 and critical 20 show 70, and bonus attack 10 with
        // critical 0 adds +5.
        AddString = m_BaseObj.heroAddStatus.CriticalDamage > 0 || m_BaseObj.heroAddStatus.AttackDamage > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        // Mathf.RoundToInt rounds halves to the nearest even number, so a bonus of 2.5 shows as +2
        // and 3.5 shows as +4.
        mt_Ability[8].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.AttackDamage * 0.5f + m_BaseObj.heroOriginStatus.CriticalDamage), Mathf.RoundToInt(m_BaseObj.heroAddStatus.AttackDamage * 0.5f + m_BaseObj.heroAddStatus.CriticalDamage));

        mt_AbilityName[9].text = EpicTales.s_Instance.getAbility(eAbilityType.ArmorPenetration);

        AddString = m_BaseObj.heroAddStatus.ArmorPenetration > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[9].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.ArmorPenetration), Mathf.RoundToInt(m_BaseObj.heroAddStatus.ArmorPenetration));

        mt_AbilityName[10].text = EpicTales.s_Instance.getAbility(eAbilityType.ResistReduction);

        AddString = m_BaseObj.heroAddStatus.ResistReduction > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[10].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.ResistReduction), Mathf.RoundToInt(m_BaseObj.heroAddStatus.ResistReduction));

        mt_AbilityName[11].text = EpicTales.s_Instance.getAbility(eAbilityType.Dodge);

        AddString = m_BaseObj.heroAddStatus.Dodge > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[11].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.Dodge), Mathf.RoundToInt(m_BaseObj.heroAddStatus.Dodge));

        mt_AbilityName[12].text = EpicTales.s_Instance.getAbility(eAbilityType.Hit);

        AddString = m_BaseObj.heroAddStatus.Hit > 0 ? "{0} <color=#FFDC14>+{1}</color>" : "{0}";

        mt_Ability[12].text = string.Format(AddString, Mathf.RoundToInt(m_BaseObj.heroOriginStatus.Hit), Mathf.RoundToInt(m_BaseObj.heroAddStatus.Hit));
    }
}
