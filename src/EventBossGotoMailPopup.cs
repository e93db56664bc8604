using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that event boss rewards were sent to the mailbox and offers the way there.
/// </summary>
public class EventBossGotoMailPopup : UIPopup
{
    public Text mt_Msg;

    public override void Show()
    {
        base.Show();
        mt_Msg.text = Translation.GetStr(20017);       // The rewards were sent to your mailbox.
    }

    public void ClickGoToMail()
    {
        HidePopup();
        UIManager.s_Instance.ShowMenu(MENUNAME_E.MailMenu);
        UIManager.s_Instance.m_MailMenu.SettingMenu();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EventBossGotoMailPopup);
    }
}
