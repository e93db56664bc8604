/*
 * Drives one soul stone slot button. Setting either fills the slot from the given stone or, when
 * that stone is null, shows an empty marker, plus an alert if any inventory stone fits this slot
 * index. Setting also records, through CheckInvenHaveThisSlot, whether the inventory holds a stone
 * for the slot, and Click reads that flag, so Setting has to run before Click. Clicking an empty
 * slot opens the left menu filtered to this slot, or the stage popup when no stone fits. Clicking
 * a filled slot hands its stone to the solidarity menu and opens the equip popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Text = UnityEngine.UI.Text;

public class HeroPlaceSolidaritySlotBtn : MonoBehaviour
{
    /// <summary>
    /// Compared with each stone's SoulStoneSlot. Click passes it less one to SelectSlotKind, so
    /// slot 1 selects kind 0.
    /// </summary>
    public int mi_SlotIndex;

    public HeroPlaceSolidarity m_HeroPlaceSolidarity;
    public Image mi_Icon;
    public Image mi_Frame;
    public Image mi_Quality;

    public Text mt_Reinforce;
    public Image mi_SlotAmuletIcon;

    public GameObject mg_NoneAddIcon;
    public GameObject mg_Alram;

    [HideInInspector]
    public ProtoSoulStone m_ProtoSoulStone;

    private SoulStoneElement m_SoulStoneElement;

    /// <summary>
    /// Set by CheckInvenHaveThisSlot during Setting. It is true when any inventory stone's
    /// SoulStoneSlot equals mi_SlotIndex.
    /// </summary>
    private bool mb_HaveInvenSlot;
    public void Setting(ProtoSoulStone pss)
    {
        m_ProtoSoulStone = pss;

        CheckInvenHaveThisSlot();
        // The alert is hidden first and comes back on only for an empty slot that has a matching
        // stone in the inventory.
        mg_Alram.SetActive(false);
        
        if (m_ProtoSoulStone == null)
        {
            mg_NoneAddIcon.SetActive(true);
            mi_Icon.gameObject.SetActive(false);

            //보유시 알림뜸
            List<ProtoSoulStone> ls = new List<ProtoSoulStone>(EpicTales.s_Instance.soulStoneInven.Values);
            bool have = false;
            for (int i = 0; i < ls.Count; i++)
            {
                if (ls[i].soulStoneElement.SoulStoneSlot == mi_SlotIndex)
                {
                    have = true;
                    break;
                }
            }
            if (have)
            {
                mg_Alram.SetActive(true);
            }
        }
        else
        {
            mg_NoneAddIcon.SetActive(false);
            mi_Icon.gameObject.SetActive(true);

            m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];
            mi_SlotAmuletIcon.sprite = EpicTales.s_Instance.getAmuletIcon(mi_SlotIndex);
            mi_Icon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_SoulStoneElement.SoulStoneIcon);
            mi_Frame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);
            mi_Quality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);

            // The reinforce label stays hidden at zero; for example, totalReinforce 3 shows "3".
            mt_Reinforce.gameObject.SetActive(false);
            if (m_ProtoSoulStone.totalReinforce > 0)
            {
                mt_Reinforce.gameObject.SetActive(true);
                mt_Reinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
            }
        }
    }

    private void CheckInvenHaveThisSlot()
    {
        List<ProtoSoulStone> ls = new List<ProtoSoulStone>(EpicTales.s_Instance.soulStoneInven.Values);

        for (int i = 0; i < ls.Count; i++)
        {
            if (ls[i].soulStoneElement.SoulStoneSlot == mi_SlotIndex)
            {
                mb_HaveInvenSlot = true;
                return;
            }
        }

        mb_HaveInvenSlot = false;
    }


    public void Click()
    {
        if (m_ProtoSoulStone == null)
        {
            if (mb_HaveInvenSlot)
            {
                m_HeroPlaceSolidarity.ClickLeftMenuOpen(true);
                m_HeroPlaceSolidarity.ClickSoulStoneSlot(true);
                m_HeroPlaceSolidarity.SelectSlotKind(mi_SlotIndex - 1);
            }
            else
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup, false);
                UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(mi_SlotIndex);
            }
        }
        else
        {
            UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_SelectEquipSoulStone = m_ProtoSoulStone;
            m_HeroPlaceSolidarity.ShowSoulStonePopup(SoulStonePopup_E.EquipSoulStonePopup);
        }
    }
}
