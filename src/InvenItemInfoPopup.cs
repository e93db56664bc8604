/*
 * Fills an equipment info popup from a ProtoEquip with its name, grade text, icon, one line per
 * main stat up to the available Text slots, and an optional sub-stat line. The popup closes
 * through ClickHide, ClickChange or any left-mouse-button release seen in Update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InvenItemInfoPopup : MonoBehaviour
{
    public Image mi_EquipIcon;
    public Text mt_EquipName;
    public Text mt_EquipGrade;
    public Text mt_Max;
    public Text[] mt_MainStat;
    public Text mt_SubStat;
    public Text[] mt_Options;
    public Image[] mi_OptionGradeBG;
    public Text[] mt_OptionGrade;
    public UIProgressBar m_ProgressBar;
    public Text mt_ReinforceCount;
    public Text mt_Exp;
    public Text mt_EquipBtnText;

    private ProtoEquip m_ProtoEquip;

    private long mi_SelectSlotKey;

    public void ClickHide()
    {
        gameObject.SetActive(false);
    }

    public void ClickChange()
    {
        gameObject.SetActive(false);
    }

    public void SettingPopup(ProtoEquip pe, long equipkey)
    {
        m_ProtoEquip = pe;
        mt_EquipName.text = m_ProtoEquip.equipElement.EquipName;
        mt_EquipGrade.text = EpicTales.s_Instance.getGradeText(m_ProtoEquip.equipElement.EquipGrade);
        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);
        // Cleared first so that slots beyond the current stat count keep no text from an earlier
        // SettingPopup call.
        for (int i = 0; i < mt_MainStat.Length; i++)
        {
            mt_MainStat[i].text = string.Empty;
        }
        mi_SelectSlotKey = equipkey;
        Dictionary<eAbilityType, float> dic = m_ProtoEquip.GetMainEquipStat();
        List<eAbilityType> dictyype = new List<eAbilityType>(dic.Keys);
        // Stats follow the dictionary's enumeration order, and any beyond mt_MainStat.Length are
        // dropped. Values go through Mathf.RoundToInt, which rounds halves to even, so 12.5 shows
        // as +12.
        for (int k = 0; k < dictyype.Count; k++)
        {
            if (k >= mt_MainStat.Length)
            {
                break;
            }
            mt_MainStat[k].text = string.Format("{0} <color=red>+{1}</color>", EpicTales.s_Instance.getAbility(dictyype[k]), Mathf.RoundToInt(dic[dictyype[k]]));
        }
        mt_SubStat.text = string.Empty;
        // The sub-stat line is shown only when its type is not None, and it prints the raw initial
        // value without rounding.
        if (m_ProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None)
        {
            mt_SubStat.text = string.Format("{0} <color=blue>+{1}</color>", EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType), m_ProtoEquip.equipElement.equipSubOption.abilityInitValue);
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Fires on any left-button release, wherever it happens, while this object is active.
        if (Input.GetMouseButtonUp(0))
        {
            ClickHide();
        }
    }
}
