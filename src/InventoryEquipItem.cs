/*
 * Fills one inventory row for an equipment item. Setting stores the item, looks up its equipment
 * entry and the hero that can use it in the proto data tables, sets icons, name, count, sell price
 * and grade, then AbilitySetting writes the stat labels. ClickSell opens the item sell popup for
 * the stored item, and ClickEquip does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class InventoryEquipItem : MonoBehaviour
{
    public Image mi_EquipIcon;
    public Image mi_HeroIcon;
    public Text mt_EquipName;
    public Text mt_HaveCount;
    public Text mt_Sell;

    public Text mt_Grade;

    public Text[] mt_MainStat;
    public Text mt_SubStat;

    private ProtoItem m_ProtoItem;

    private EquipElement m_EquipElement;
    private HeroElement m_Heroelement;
    public void Setting(ProtoItem pi)
    {
        this.m_ProtoItem = pi;
        // Both lookups use the indexer, so the item's EquipId and the equipment's EquipUseHero are
        // expected to exist in the proto tables.
        this.m_EquipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[this.m_ProtoItem.itemElement.EquipId];
        this.m_Heroelement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[this.m_EquipElement.EquipUseHero];
        this.mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(this.m_EquipElement.EquipIcon);
        this.mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(this.m_Heroelement.heroIcon);
        this.mt_EquipName.text = Translation.GetStr(this.m_EquipElement.EquipNameID);
        this.mt_HaveCount.text = string.Format("x{0}", pi.Count);
        this.mt_Sell.text = pi.itemElement.Sell.ToString();
        this.mt_Grade.text = this.m_EquipElement.EquipGrade.ToString();
        this.AbilitySetting();
    }

    private void AbilitySetting()
    {
        // Clear all main stat labels first so labels left unused by this item show nothing.
        for(int i=0; i<this.mt_MainStat.Length; i++)
        {
            this.mt_MainStat[i].text = string.Empty;
        }
        // j counts filled labels apart from i, so None options leave no gaps: options [Atk, None,
        // Def] fill labels 0 and 1; mt_MainStat needs one label per non-None option.
        int j = 0;
        for(int i=0; i<this.m_EquipElement.equipMainOption.Length; i++)
        {
            if(this.m_EquipElement.equipMainOption[i].abilityType == eStatType.None)
            {
                continue;
            }
            // The initial value is rounded to the nearest integer, e.g. 12.6 shows as "+13".
            this.mt_MainStat[j].text = string.Format("{0} <color=red>+{1}</color>", EpicTales.s_Instance.getAbility(this.m_EquipElement.equipMainOption[i].abilityType), Mathf.RoundToInt(this.m_EquipElement.equipMainOption[i].abilityInitValue));
            j++;
        }
        // There is one sub option, shown without color and blanked when its type is None.
        if (this.m_EquipElement.equipSubOption.abilityType != eStatType.None)
            this.mt_SubStat.text = string.Format("{0} +{1}", EpicTales.s_Instance.getAbility(this.m_EquipElement.equipSubOption.abilityType), Mathf.RoundToInt(this.m_EquipElement.equipSubOption.abilityInitValue));
        else
            this.mt_SubStat.text = string.Empty;
    }

    public void ClickEquip()
    {

    }

    public void ClickSell()
    {
        // The popup is shown before SettingPopup gives it the item to sell.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ItemSellPopup);
        UIManager.s_Instance.m_ItemSellPopup.SettingPopup(this.m_ProtoItem);
    }
}
