/*
 * Sets up the equipment upgrade popup. One panel is filled from the given ProtoEquip, the other
 * from the item its EquipParentID names. Once ClickGradeUpgrade sets mb_GradeUpgradeState, later
 * clicks and HidePopup return without acting.
 */
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class EquipUpgradePopup : UIPopup {
    public EquipUpgradeInfo m_NowEquipInfo;
    public EquipUpgradeInfo m_NextEquipInfo;

    public Text mt_GradeUpgradeMoney;
    public Text mt_BaseEssenceCount;
    public Text mt_SpecialEssenceCount;

    public ButtonSound m_GradeUpgradeBtn;
    public GameObject mg_SpecialEssence;

    ProtoEquip m_ProtoEquip;

    bool mb_GradeUpgradeState = false;

    int BaseEssenceCount;
    EquipUpgradeElement m_EquipUpgradeElement;

    public void HidePopup()
    {
        if (mb_GradeUpgradeState)
            return;

        UIManager.s_Instance.HidePopup(POPUPNAME_E.EquipUpgradePopup);
    }

    public void SettingPopup(ProtoEquip pe)
    {
        m_ProtoEquip = pe;

        m_NowEquipInfo.SettingInfo(m_ProtoEquip.Vnum, false, m_ProtoEquip);
        // EquipParentID is passed as the vnum, so this panel draws that id's entry from
        // equipElementDic.
        m_NextEquipInfo.SettingInfo(m_ProtoEquip.equipElement.EquipParentID, true, m_ProtoEquip);     // 다음장비 정보는 강화 하면 정보가 바뀌므로 Vnum을 살짝 손봤습니다.
    }

    public void ClickGradeUpgrade()
    {
        if (mb_GradeUpgradeState)
            return;

        mb_GradeUpgradeState = true;
    }
}
