/*
 * Popup announcing a newly obtained legend equipment item, with a title, equip and hero icons,
 * names and stats. SettingPopup looks up the item's equip and the hero named by EquipUseHero, then
 * fills the texts and icons. AbilitySetting writes the stats in the same way as LegendEquipInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegendEquipItemGetPopup : UIPopup
{
    public Text         mt_Title;
    public Image        mi_TitleEquipIcon;
    public Image        mi_EquipIcon;
    public Image        mi_HeroIcon;
    
    public Text         mt_EquipName;
    public Text         mt_HeroName;

    public Text[]       mt_MainStat;
    public Text         mt_SubStat;
    
    ItemElement     m_ItemElement;
    EquipElement    m_EquipElement;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LegendEquipItemGetPopup);
    }

    public void SettingPopup( ItemElement ie )
    {
        m_ItemElement                           = ie;
        m_EquipElement                          = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[m_ItemElement.EquipId];
        
        // The title is the equip's translated name in a purple color tag, followed by translated
        // string 489.
        mt_Title.text                           = string.Format( "<color=#5F00FF>{0}</color> {1}", Translation.GetStr( m_EquipElement.EquipNameID ), Translation.GetStr(489) );
        // The chained assignment gives the title icon and the main icon the same sprite.
        mi_TitleEquipIcon.sprite                = mi_EquipIcon.sprite                   = EpicTales.s_Instance.getEquipIcon( m_EquipElement.EquipIcon );

        // The hero shown is the one in the equip's EquipUseHero, looked up in the hero table.
        HeroElement         he                  = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_EquipElement.EquipUseHero];
        mi_HeroIcon.sprite                      = EpicTales.s_Instance.getHeroIcon( he.heroIcon );

        mt_EquipName.text                       = Translation.GetStr( m_EquipElement.EquipNameID );
        mt_HeroName.text                        = Translation.GetStr( he.heroNameID );

        AbilitySetting();
    }
    void AbilitySetting()
    {
        // Clears every stat label first so no text from a previous item remains.
        for( int i = 0; i < mt_MainStat.Length; i ++ )
            mt_MainStat[i].text = string.Empty;

        int     Count       = 0;
        // Main options of type None are skipped, and the rest fill consecutive labels, so at least
        // as many labels as non-None options are needed.
        for( int i = 0; i < m_EquipElement.equipMainOption.Length; i ++ )
        {
            if( m_EquipElement.equipMainOption[i].abilityType == eAbilityType.None )
                continue;
            
            mt_MainStat[Count].text = string.Format(
                "{0} <color=red>+{1}</color>", 
                EpicTales.s_Instance.getAbility(m_EquipElement.equipMainOption[i].abilityType),
                Mathf.RoundToInt(m_EquipElement.equipMainOption[i].abilityInitValue));
            Count++;
        }

        // The sub option line has no color tag, unlike the main options, and is emptied when its
        // type is None.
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
