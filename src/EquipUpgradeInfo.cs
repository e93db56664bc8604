/*
 * Fills one equipment panel with an icon, name, grade, up to mt_MainStat.Length main stat lines
 * and one sub-stat line. SettingEquip draws an existing ProtoEquip. SettingInfo draws the
 * passed-in equipment when isNextEquipInfo is false. Otherwise it builds a ProtoEquip from the
 * table entry for vnum. Both end by calling OptionSetting.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipUpgradeInfo : MonoBehaviour {
    public Image mi_EquipIcon;

    public Text mt_EquipName;
    public Text mt_EquipGrade;

    public Text[] mt_MainStat;

    public Text mt_SubStat;

    int mi_Vnum;
    EquipElement m_EquipElement;
    EquipElement m_BeforeEquipElement;

    ProtoEquip m_ProtoEquip;
    ProtoEquip m_BeforeProtoEquip;

    bool m_isNextEquipInfo = false;

    public void SettingEquip(ProtoEquip pe)
    {
        m_ProtoEquip = pe;

        mi_Vnum = m_ProtoEquip.Vnum;
        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);
        mt_EquipGrade.text = EpicTales.s_Instance.getGradeText(m_ProtoEquip.equipElement.EquipGrade);
        mt_EquipGrade.color = EpicTales.s_Instance.getGradeColor(m_ProtoEquip.equipElement.EquipGrade);

        // Upgraded items get their upgrade count appended as "+n" inside a color tag; at zero only
        // the translated name is shown.
        if (m_ProtoEquip.totalUpgrade > 0)
        {
            mt_EquipName.text = string.Format("{0} <color=#FFC600>+{1}</color>", Translation.GetStr(m_ProtoEquip.equipElement.EquipNameID), m_ProtoEquip.totalUpgrade);
        }
        else
        {
            mt_EquipName.text = Translation.GetStr(m_ProtoEquip.equipElement.EquipNameID);
        }

        // All stat slots are emptied first so slots a previous item filled don't keep stale text.
        for (int i = 0; i < mt_MainStat.Length; i++)
        {
            mt_MainStat[i].text = string.Empty;
        }

        int index = 0;   // 현재 몇 개의 메인 능력치 텍스트가 입력됬는가.
        // The keys are copied into a list so they can be walked by index, and stats beyond the
        // number of text slots are dropped. With three slots and two stats, slots 0 and 1 get text
        // and slot 2 stays empty. Values are rounded to the nearest integer, so 12.6 shows as +13.
        System.Collections.Generic.List<eAbilityType> mainStats = new System.Collections.Generic.List<eAbilityType>(m_ProtoEquip.GetMainEquipStat().Keys);
        for (int i = 0; i < mainStats.Count; ++i)
        {
            if (index >= mt_MainStat.Length) break;

            float value = m_ProtoEquip.GetMainEquipStat()[mainStats[i]];
            mt_MainStat[index].text = string.Format("{0} <color=red>+{1}</color>", EpicTales.s_Instance.getAbility(mainStats[i]), Mathf.RoundToInt(value));
            ++index;
        }

        // The sub-stat line appears only when the element has a sub option.
        if (m_ProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None)
        {
            mt_SubStat.text = string.Format("{0} +{1}", EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType), Mathf.RoundToInt(m_ProtoEquip.equipElement.equipSubOption.abilityInitValue));
        }
        else
        {
            mt_SubStat.text = string.Empty;
        }

        OptionSetting();
    }

    public void SettingInfo(int vnum, bool isNextEquipInfo, ProtoEquip beforeProtoEquip = null)       // vnum, 다음장비정보유무, 이전 장비정보
    {
        m_ProtoEquip = new ProtoEquip();
        m_BeforeProtoEquip = beforeProtoEquip;

        m_isNextEquipInfo = isNextEquipInfo;

        m_ProtoEquip.Vnum = mi_Vnum = vnum;

        // When isNextEquipInfo is false, beforeProtoEquip must not be null, since it replaces the
        // new ProtoEquip and its element is read. When true, vnum must be a key in
        // equipElementDic.
        if (!m_isNextEquipInfo)     // 강화되기 전 장비. beforeProtoEquip 사용
        {
            m_ProtoEquip = beforeProtoEquip;
            m_EquipElement = m_ProtoEquip.equipElement;
        }
        else
        {
            m_EquipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[mi_Vnum];
            m_ProtoEquip.equipElement = m_EquipElement;
        }
        
        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(m_EquipElement.EquipIcon);
        // Here the name is EquipName as stored, without Translation or an upgrade suffix.
        mt_EquipName.text = m_EquipElement.EquipName;
        mt_EquipGrade.text = EpicTales.s_Instance.getGradeText(m_EquipElement.EquipGrade);

        for (int i = 0; i < mt_MainStat.Length; i++)
        {
            mt_MainStat[i].text = string.Empty;
        }

        int index = 0;   // 현재 몇 개의 메인 능력치 텍스트가 입력됬는가.
        System.Collections.Generic.List<eAbilityType> mainStats = new System.Collections.Generic.List<eAbilityType>(m_ProtoEquip.GetMainEquipStat().Keys);
        for (int i = 0; i < mainStats.Count; ++i)
        {
            if (index >= mt_MainStat.Length) break;

            float value = m_ProtoEquip.GetMainEquipStat()[mainStats[i]];
            mt_MainStat[index].text = string.Format("{0} <color=red>+{1} </color>", EpicTales.s_Instance.getAbility(mainStats[i]), Mathf.RoundToInt(value));
            ++index;
        }

        // In the current-equipment case m_ProtoEquip is the same object as m_BeforeProtoEquip, so
        // both branches read the sub option of the equipment being drawn.
        if (m_isNextEquipInfo)
        {
            if (m_ProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None)
            {
                mt_SubStat.text = string.Format("{0} +{1}", EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType), Mathf.RoundToInt(m_ProtoEquip.equipElement.equipSubOption.abilityInitValue));
            }
            else
            {
                mt_SubStat.text = string.Empty;
            }
        }
        else
        {
            if (m_ProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None)
            {
                mt_SubStat.text = string.Format("{0} +{1}", EpicTales.s_Instance.getAbility(m_BeforeProtoEquip.equipElement.equipSubOption.abilityType), Mathf.RoundToInt(m_BeforeProtoEquip.equipElement.equipSubOption.abilityInitValue));
            }
            else
            {
                mt_SubStat.text = string.Empty;
            }
        }

        OptionSetting();
    }

    public void OptionSetting()
    {
    }
}
