/*
 * Fills an equipment detail panel from a ProtoEquip and routes its buttons to the shared
 * UIManager. Setting must run before any click handler, because it stores the equipment and
 * captures the selected slot key that ClickSell later sends. An item with Vnum 0 shows only the
 * empty panel. Otherwise the name, grade, use type, sell price, icon, up to mt_MainStat.Length
 * main stats and one sub stat are written. Two tab handlers switch which entry of mg_EquipSubMenu
 * is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroPlaceEquip : MonoBehaviour
{

    public InvenItemInfoPopup m_InvenItemInfoPopup;

    public Image mi_EquipIcon;
    public Text mt_EquipName;
    public Text mt_EquipGrade;
    public Text mt_UseType;
    public Text mt_SellCount;
    public Text mt_Max;

    public Text[] mt_MainStat;
    public Text mt_SubStat;

    public ButtonSound m_ReinforceBtn;

    public ButtonSound m_GradeUpgradeBtn;

    public GameObject[] mg_EquipSubMenu;

    public Text[] mt_Options;
    public Image[] mi_OptionGradeBG;
    public Text[] mt_OptionGrade;

    public UIProgressBar m_ProgressBar;
    public Text mt_ReinforceCount;
    public Text mt_Exp;

    public GameObject mg_Equip;
    public GameObject mg_NoEquip;

    /// <summary>
    /// Set by Setting and read by every click handler, so the handlers rely on Setting having run
    /// first.
    /// </summary>
    public ProtoEquip m_ProtoEquip = null;

    /// <summary>
    /// Slot key copied from the hero place menu during Setting. A later sell uses the key that was
    /// selected when the panel was filled, not the one selected at click time.
    /// </summary>
    long mi_SelectSlotKey;

    public void Setting(ProtoEquip pe)
    {
        m_ProtoEquip = pe;
        mg_Equip.SetActive(false);
        mg_NoEquip.SetActive(false);
        // Both panels are switched off first so that exactly one of them ends up active. On Vnum 0
        // the detail labels keep whatever the previous item left in them.
        if (m_ProtoEquip.Vnum == 0)
        {
            mg_NoEquip.SetActive(true);
            return;
        }

        mg_Equip.SetActive(true);
        mt_EquipName.text = m_ProtoEquip.equipElement.EquipName;
        mt_EquipGrade.text = EpicTales.s_Instance.getGradeText(m_ProtoEquip.equipElement.EquipGrade);
        setUseType();
        mt_SellCount.text = m_ProtoEquip.equipElement.EquipSellMoney.ToString();
        mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);
        
        // Labels are cleared first because the item may have fewer main stats than there are
        // labels; with two stats and three labels, the third stays blank.
        for (int i = 0; i < mt_MainStat.Length; ++i)
        {
            mt_MainStat[i].text = string.Empty;
        }
        mi_SelectSlotKey = UIManager.s_Instance.m_HeroPlaceMenu.m_SelectEquipKey;
        Dictionary<eAbilityType, float> mainEquipDic = m_ProtoEquip.GetMainEquipStat();
        List<eAbilityType> mainEquipat = new List<eAbilityType>(mainEquipDic.Keys);
        for (int i = 0; i < mainEquipat.Count; i++)
        {
            // Stats beyond the number of labels are dropped. Order follows the dictionary's key
            // enumeration, and values are rounded to whole numbers, so 12.6 shows as +13.
            if (i >= mt_MainStat.Length) break;
            mt_MainStat[i].text = string.Format("{0} <color=red>+{1}</color>", EpicTales.s_Instance.getAbility(mainEquipat[i]), Mathf.RoundToInt(mainEquipDic[mainEquipat[i]]));
        }
        mt_SubStat.text = string.Empty;
        // The sub stat value is printed as stored, without rounding, and only when its ability
        // type is not None.
        if (m_ProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None)
            mt_SubStat.text = string.Format("{0} <color=blue>+{1}</color>", EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType), m_ProtoEquip.equipElement.equipSubOption.abilityInitValue);
    }

    /// <summary>
    /// Picks the use-type label from the two restriction fields. An EquipUseHero of 999 leads to
    /// either a translated string or the class name, and any other value leads to that hero's name.
    /// When a hero is set and the class is not All, no branch matches and the label keeps its
    /// previous text.
    /// </summary>
    void setUseType()
    {
        if (m_ProtoEquip.equipElement.EquipUseHero == 999 && m_ProtoEquip.equipElement.EquipUseClass == eHeroClass.All)
        {
            // 범용
            mt_UseType.text = Translation.GetStr(454);
        }
        else if (m_ProtoEquip.equipElement.EquipUseHero == 999 && m_ProtoEquip.equipElement.EquipUseClass != eHeroClass.All)
        {
            //직업
            mt_UseType.text = EpicTales.s_Instance.getClass(m_ProtoEquip.equipElement.EquipUseClass);
        }
        else if (m_ProtoEquip.equipElement.EquipUseHero != 999 && m_ProtoEquip.equipElement.EquipUseClass == eHeroClass.All)
        {
            // 전용
            mt_UseType.text = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_ProtoEquip.equipElement.EquipUseHero].heroName;
        }
    }

    public void ClickSell()
    {
        // Sells one unit of the stored equipment at the captured slot key, handing the inventory
        // menu object and a method name to SellItem.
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
        // Entry 1 becomes the only visible sub menu; ClickItemInfo below does the same for entry
        // 0.
        for (int i = 0; i < mg_EquipSubMenu.Length; ++i)
        {
            if (i == 1)
            {
                mg_EquipSubMenu[i].SetActive(true);
            }
            else
			{
				mg_EquipSubMenu[i].SetActive(false);
			}
        }
    }
    public void ClickItemInfo()
    {
        for (int i = 0; i < mg_EquipSubMenu.Length; ++i)
        {
            if (i == 0)
            {
                mg_EquipSubMenu[i].SetActive(true);
            }
            else
            {
                mg_EquipSubMenu[i].SetActive(false);
            }
        }
    }

    public void DeleteMaterialEquipItems(List<long> keys, eInvenSlot kind)
    {
    }
}
