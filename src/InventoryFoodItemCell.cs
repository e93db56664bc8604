/*
 * One food cell in the hero feeding popup, where holding the cell feeds food to the selected hero
 * one unit per tick with ticks that get faster. OnVisible copies the item, selection flag and
 * owning popup from the cell info and decides whether the cell can be used. PressEat starts a
 * hold, Update lowers mi_EatCount each tick and previews it through setHeroEatFood, and ClickEat
 * ends the hold and passes the final mi_EatCount to SendExpUp. The popup's selected hero index,
 * max level flag and exp type steer when feeding is refused or stops early.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class InventoryFoodItemCell : MonoBehaviour
{
    public Image mi_FoodIcon;
    public Image mi_ItemFrame;
    public Text mt_Count;
    public GameObject mg_Select;

    private int mi_Index;
    private ProtoItem m_ProtoItem;
    private bool mb_isSelect;
    private InventoryUseFoodHeroPopup m_InventoryUseFoodHeroPopup;

    private ButtonSound m_ButtonSound;

    /// <summary>
    /// True from PressEat until ClickEat ends the hold; Update does nothing while it is false.
    /// </summary>
    private bool mb_IsEat;

    private float mf_Frame;
    /// <summary>
    /// Wait before each of the first three ticks of a hold, in seconds.
    /// </summary>
    private float mf_EatDelay = 0.25f;
    /// <summary>
    /// Current wait between ticks; PressEat resets it to mf_EatDelay and Update shortens it.
    /// </summary>
    private float mf_EatFrame;
    /// <summary>
    /// Units still left in the stack during a hold; this is the value passed to setHeroEatFood and
    /// SendExpUp.
    /// </summary>
    private int mi_EatCount;
    /// <summary>
    /// Ticks taken in the current hold, used to pick the tick interval.
    /// </summary>
    private int mi_UseCount;

    public void OnVisible(InvenToryFoodItemCellInfo info)
    {
        this.SettingCell(info);
    }

    private void SettingCell(InvenToryFoodItemCellInfo info)
    {
        if (this.m_ButtonSound == null)
        {
            this.m_ButtonSound = GetComponent<ButtonSound>();
        }

        this.mi_Index = info.mi_Index;
        this.m_ProtoItem = info.m_ProtoItem;
        this.mb_isSelect = info.mb_Select;
        this.m_InventoryUseFoodHeroPopup = info.m_InventoryUseFoodHeroPopup;
        this.mi_FoodIcon.sprite = EpicTales.s_Instance.getItemIcon(this.m_ProtoItem.itemElement.ItemIcon);

        this.mi_EatCount = this.m_ProtoItem.Count;

        this.mt_Count.text = string.Format("x{0}", this.mi_EatCount);
        this.mg_Select.SetActive(this.mb_isSelect);
        this.m_ButtonSound.interactable = this.m_InventoryUseFoodHeroPopup.getSelectHeroNow();

        if (this.m_ProtoItem.Count <= 0)
        {
            this.m_ButtonSound.interactable = false;
        }
        else
        {
            // Once the stack is non-empty, the cell is usable only when the selected hero is not
            // at max level.
            this.m_ButtonSound.interactable = !this.m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel;
        }
    }

    public void PressEat()
    {
        if (!m_ButtonSound.interactable)
        {
            return;
        }

        if (this.mb_IsEat)
        {
            return;
        }
        // A negative index means no hero is selected, so a notice is shown and no hold starts.
        if (this.m_InventoryUseFoodHeroPopup.mi_SelectHeroIndex < 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(252));
            return;
        }
        this.mb_IsEat = true;
        this.mf_EatFrame = this.mf_EatDelay;

        this.mi_EatCount = this.m_ProtoItem.Count;
        this.mi_UseCount = 0;
        // Previews with the full count before any tick has taken a unit.
        this.m_InventoryUseFoodHeroPopup.setHeroEatFood(this.m_ProtoItem, this.mi_EatCount);
        this.mf_Frame = 0.0f;
    }

    public void ClickEat()
    {
        if (!m_ButtonSound.interactable)
        {
            return;
        }

        if (!this.mb_IsEat)
        {
            return;
        }
        // If no tick ran yet, a short tap still eats one unit, e.g. Count 5 sends 4; at max level
        // nothing is taken.
        if ((this.mi_EatCount == this.m_ProtoItem.Count) && !this.m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel)
        {
            this.mi_EatCount--;
        }
        this.mb_IsEat = false;
        this.m_InventoryUseFoodHeroPopup.setHeroEatFood(this.m_ProtoItem, this.mi_EatCount);
        // At max level nothing is sent and a notice is shown instead.
        if (!this.m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel)
        {
            this.m_InventoryUseFoodHeroPopup.SendExpUp(this.mi_EatCount);
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));
        }
        this.mt_Count.text = string.Format("x{0}", this.mi_EatCount);
    }

    private void Update()
    {
        if (!this.mb_IsEat)
        {
            return;
        }
        this.mf_Frame += Time.deltaTime;
        if (this.mf_Frame >= this.mf_EatFrame)
        {
            // With no units left, the hold ends itself through ClickEat.
            if ((this.mi_EatCount - 1) < 0)
            {
                this.ClickEat();
                return;
            }
            else
            {
                // If the hero reached max level during this hold, stop right away.
                if ((!this.m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel) && this.m_InventoryUseFoodHeroPopup.m_NowExpType == eExpType.MaxLevel)
                {
                    ClickEat();
                    this.mf_Frame = 0;
                    return;
                }
            }

            this.mf_Frame = 0.0f;
            this.mi_UseCount++;
            // Ticks 1 to 3 wait 0.25 s each, ticks 4 to 10 wait 0.1 s, and from tick 11 on 0.01 s.
            if (this.mi_UseCount >= 3 && this.mi_UseCount < 10)
            {
                this.mf_EatFrame = 0.1f;
            }
            else if (this.mi_UseCount >= 10)
            {
                this.mf_EatFrame = 0.01f;
            }
            this.mi_EatCount--;

            this.mt_Count.text = string.Format("x{0}", this.mi_EatCount);
            // Updates the popup preview after each unit taken.
            this.m_InventoryUseFoodHeroPopup.setHeroEatFood(this.m_ProtoItem, this.mi_EatCount);
        }
    }
}
