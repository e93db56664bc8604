/*
 * Panel showing one legend equipment's icon, grade icon, optional upgrade level and stats. The
 * EquipElement overload shows static data only and always hides the upgrade level. The ProtoEquip
 * overload, for an owned equip, shows the level when totalUpgrade is above zero. Both overloads
 * then call AbilitySetting, which writes the main options into the mt_MainStat labels and the sub
 * option into mt_SubStat.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegendEquipInfo : MonoBehaviour
{
    //  Member
    public  Image           mi_Icon;
    public  Image           mi_Grade;
    public  UIImageFont     mt_Reinforce;

    public Text[]           mt_MainStat;
    public Text             mt_SubStat;
        
    //  Private
    EquipElement            m_EquipElement;

    public void SettingInfo( EquipElement ee )
    {
        m_EquipElement          = ee;

        mi_Icon.sprite          = EpicTales.s_Instance.getEquipIcon( m_EquipElement.EquipIcon );
        mi_Grade.sprite         = EpicTales.s_Instance.getHeroGradeIcon( m_EquipElement.EquipGrade );
        mt_Reinforce.gameObject.SetActive( false );
        
        AbilitySetting();
    }

    public void SettingInfo( ProtoEquip ee )
    {
        m_EquipElement          = ee.equipElement;

        mi_Icon.sprite          = EpicTales.s_Instance.getEquipIcon( m_EquipElement.EquipIcon );
        mi_Grade.sprite         = EpicTales.s_Instance.getHeroGradeIcon( m_EquipElement.EquipGrade );
        if( ee.totalUpgrade > 0 )
        {
            mt_Reinforce.gameObject.SetActive( true );
            mt_Reinforce.SetText( ee.totalUpgrade.ToString() );
        }
        else
            mt_Reinforce.gameObject.SetActive( false );
        
        AbilitySetting();
    }
    
    void AbilitySetting()
    {
        // Clearing every label first keeps an earlier equip with more options from leaving stale
        // text.
        for( int i = 0; i < mt_MainStat.Length; i ++ )
            mt_MainStat[i].text = string.Empty;

        int     Count       = 0;
        // Main options of type None are skipped, and the rest fill consecutive labels, so options
        // [A, None, B] fill labels 0 and 1. There must be at least as many labels as non-None
        // options.
        for( int i = 0; i < m_EquipElement.equipMainOption.Length; i ++ )
        {
            if( m_EquipElement.equipMainOption[i].abilityType == eAbilityType.None )
                continue;
            
            // Values are rounded to the nearest integer, so 12.6 shows as +13.
            mt_MainStat[Count].text = string.Format(
                "{0} <color=red>+{1}</color>", 
                EpicTales.s_Instance.getAbility(m_EquipElement.equipMainOption[i].abilityType),
                Mathf.RoundToInt(m_EquipElement.equipMainOption[i].abilityInitValue));
            Count++;
        }

        // A None sub option empties the label instead of leaving the previous text.
        if( m_EquipElement.equipSubOption.abilityType != eAbilityType.None )
        {
            mt_SubStat.text = string.Format(
                "{0} +{1}", 
                EpicTales.s_Instance.getAbility(m_EquipElement.equipSubOption.abilityType),
                Mathf.RoundToInt(m_EquipElement.equipSubOption.abilityInitValue));            
        }
        else
            mt_SubStat.text = string.Empty;
    }
}
