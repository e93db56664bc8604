/*
 * Fills an equipment detail panel from a ProtoEquip: the name with any "+N" upgrade suffix, grade
 * text, sell price, icon, main stats and one sub-option line. The buttons open the upgrade popup,
 * ask UIManager to sell the item, or switch between two sub-panels. Setting must run before the
 * sell and upgrade handlers, because they read m_ProtoEquip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJson;

public class InventorySubMenuEquip : MonoBehaviour
{
    public Image mi_EquipIcon;
    public Text mt_EquipName;
    public Text mt_EquipGrade;
    public Text mt_UseType;
    public Text mt_SellCount;
    public Text mt_Max;

    public Text[] mt_MainStat;

    public Text mt_SubStat;

    public GameObject[] mg_EquipSubMenu;
  
    public Text[] mt_Options;
    public Image[] mi_OptionGradeBG;
    public Text[] mt_OptionGrade;

    public ButtonSound m_ReinforceBtn;
    public ButtonSound m_GradeUpgradeBtn;

    public UIProgressBar m_ProgressBar;
    public Text mt_ReinforceCount;
    public Text mt_Exp;

    public void ClickSetEquip()
    {
    }

    ProtoEquip m_ProtoEquip;
    long mi_SelectSlotKey;

    public void Setting(ProtoEquip pe)
    {
        m_ProtoEquip = pe;

		// A positive total upgrade appends a gold suffix, as in "Sword <color=#FFCB00>+3</color>";
		// zero or less shows the bare name.
		if (m_ProtoEquip.totalUpgrade > 0)
			mt_EquipName.text = string.Format("{0} <color={1}>+{2}</color>", m_ProtoEquip.equipElement.EquipName, "#FFCB00", m_ProtoEquip.totalUpgrade);
		else
			mt_EquipName.text = m_ProtoEquip.equipElement.EquipName;

        mt_EquipGrade.text = EpicTales.s_Instance.getGradeText(m_ProtoEquip.equipElement.EquipGrade);
        setUseType();
        mt_SellCount.text = m_ProtoEquip.equipElement.EquipSellMoney.ToString();
        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);

        // Every stat label is blanked first, so a panel reused for an equipment with fewer stats
        // shows no leftover text.
        for (int i = 0; i < mt_MainStat.Length; i++)
            mt_MainStat[i].text = string.Empty;

        Dictionary<eAbilityType, float> MemStats = m_ProtoEquip.GetMainEquipStat();

        // Stats fill the labels in the dictionary's key order, and stats beyond the label count
        // are dropped. Values are rounded with Mathf.RoundToInt, which rounds halves to even, so
        // 12.5 shows as +12.
        List<eAbilityType> keys = new List<eAbilityType>(MemStats.Keys);

        for(int i = 0;i<keys.Count; i++)
        {
            if (i >= mt_MainStat.Length) break;

            mt_MainStat[i].text = string.Format("{0} +{1}", EpicTales.s_Instance.getAbility(keys[i]), Mathf.RoundToInt(MemStats[keys[i]]));
        }

		mt_SubStat.text = "";
        // An ability type of 0 means there is no sub-option, and the line stays empty.
        if ((int)m_ProtoEquip.equipElement.equipSubOption.abilityType != 0)
            mt_SubStat.text = string.Format("• {0}<color=#FFC600> +{1}</color>", EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType),
                   m_ProtoEquip.equipElement.equipSubOption.abilityInitValue);                                             

       
    }

   

    void setUseType()
    {
    }

    public void ClickSell()
    {
        // Hands UIManager the item's Vnum, a count of 1, mi_SelectSlotKey, the InventoryMenu's
        // GameObject and the method name "DeleteNowSelectEquip".
        UIManager.s_Instance.SellItem(m_ProtoEquip.Vnum, 1, mi_SelectSlotKey, UIManager.s_Instance.m_InventoryMenu.gameObject, "DeleteNowSelectEquip");       
    }

    public void ClickOptionAdd()
    {
        
    }

    public void ClickUpgrade()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.EquipUpgradePopup);
        UIManager.s_Instance.m_EquipUpgradePopup.SettingPopup(m_ProtoEquip);
    }

    public void ClickGetInfo()
    {
        // Shows only sub-panel 1 and hides the rest; ClickItemInfo below does the same for
        // sub-panel 0.
        for (int i = 0; i < mg_EquipSubMenu.Length; i++)
        {
            if (i == 1)
                mg_EquipSubMenu[i].SetActive(true);
            else
                mg_EquipSubMenu[i].SetActive(false);
        }
    }

    public void ClickItemInfo()
    {
        for (int i = 0; i < mg_EquipSubMenu.Length; i++)
        {
            if (i == 0)
                mg_EquipSubMenu[i].SetActive(true);
            else
                mg_EquipSubMenu[i].SetActive(false);
        }
    }

}
