using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of an equipment reinforcement: the piece before and after, with its reinforcement
/// level. HeroEquipMenu calls setNowEquip before it raises totalUpgrade and setNextEquip after,
/// so each side is drawn from the piece at that moment.
/// </summary>
public class HeroEquipReinforcePopup : UIPopup
{
    public EquipUpgradeInfo m_NowEquipInfo;
    public EquipUpgradeInfo m_NextEquipInfo;
    public Text mt_NowUpgrade;
    public Text mt_NextUpgrade;
    public GameObject mg_Fail;
    public GameObject mg_Success;

    /// <summary>
    /// bFail shows the failure banner instead of the success one.
    /// </summary>
    public void SettingPopup(bool bFail)
    {
        mg_Fail.SetActive(bFail);
        mg_Success.SetActive(!bFail);
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(bFail ? 12 : 11, -1, false);
    }

    public void setNowEquip(ProtoEquip pe)
    {
        m_NowEquipInfo.SettingInfo(pe.Vnum, false, pe);
        mt_NowUpgrade.text = string.Format("+{0}", pe.totalUpgrade);
    }

    public void setNextEquip(ProtoEquip pe)
    {
        m_NextEquipInfo.SettingInfo(pe.Vnum, false, pe);
        mt_NextUpgrade.text = string.Format("+{0}", pe.totalUpgrade);
    }

    public void ClickClose()
    {
        HidePopup();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroEquipReinforcePopup);
    }
}
