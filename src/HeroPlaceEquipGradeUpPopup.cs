using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of an equipment grade up: the old piece next to the new one it became. UIManager
/// destroys this popup on hide, so each grade up gets a fresh one.
/// </summary>
public class HeroPlaceEquipGradeUpPopup : UIPopup
{
    public EquipUpgradeInfo m_NowEquipInfo;
    public EquipUpgradeInfo m_NextEquipInfo;
    public Text mt_NowName;
    public Text mt_NextName;

    public void SettingPopup()
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);
    }

    public void setNowEquip(ProtoEquip pe)
    {
        m_NowEquipInfo.SettingInfo(pe.Vnum, false, pe);
        mt_NowName.text = pe.equipElement.EquipName;
    }

    public void setNextEquip(ProtoEquip pe)
    {
        m_NextEquipInfo.SettingInfo(pe.Vnum, false, pe);
        mt_NextName.text = pe.equipElement.EquipName;
    }

    public void ClickClose()
    {
        HidePopup();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroPlaceEquipGradeUpPopup);
    }
}
