/*
 * One cell in a soul stone list. OnVisible copies the ProtoSoulStone from the given info into the
 * slot, icon, frame, quality and reinforce display. A click hands that stone to the hero place
 * solidarity panel and opens its inventory popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulStoneCell : MonoBehaviour
{
    public Image mi_Icon;
    public Image mi_Frame;
    public Image mi_Quality;
    public Text mt_Reinforce;
    public Image mi_SlotAmuletIcon;

    int mi_Index;
    ProtoSoulStone m_ProtoSoulStone;
    SoulStoneElement m_SoulStoneElement;

    public void OnVisible(SoulStoneCellInfo info)
    {
        SettingCell(info);
    }
    void SettingCell(SoulStoneCellInfo info)
    {

        mi_Index = info.mi_Index;
        m_ProtoSoulStone = info.m_ProtoSoulStone;

        mi_SlotAmuletIcon.sprite = EpicTales.s_Instance.getAmuletIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneSlot);
        mi_Icon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneIcon);
        mi_Frame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);
        // Hidden first so that a stone with zero reinforcement does not keep a number left from a
        // previous SettingCell call.
        mt_Reinforce.gameObject.SetActive(false);
        if (m_ProtoSoulStone.totalReinforce > 0)
        {
            mt_Reinforce.gameObject.SetActive(true);
            mt_Reinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
        }
        mi_Quality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);

        m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];
    }

    public void Click()
    {
        // The selection is stored on the panel before ShowSoulStonePopup is called, so it is
        // already in place when the popup opens.
        UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_SelectInvenSoulStone = m_ProtoSoulStone;
        UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().ShowSoulStonePopup(SoulStonePopup_E.SoulStoneInvenPopup);
    }


}
