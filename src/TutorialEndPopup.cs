using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Congratulates the lord at the end of the tutorial. EpicTales waits for it to close before it
/// opens the banners and the attendance calendar.
/// </summary>
public class TutorialEndPopup : UIPopup
{
    public Text mt_UserName;
    public Text mt_Level;

    public override void Show()
    {
        base.Show();
        mt_UserName.text = EpicTales.s_Instance.m_playerName;
        mt_Level.text = string.Format("Lv.{0}", EpicTales.s_Instance.m_iLordLevel);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TutorialEndPopup);
    }
}
