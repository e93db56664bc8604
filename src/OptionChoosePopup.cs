using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation shown over the option popup for log out, account deletion, server change and
/// turning local push notifications on.
/// </summary>
public class OptionChoosePopup : UIPopup
{
    public LocalizedText titleText;
    public LocalizedText msgText;
    public GameObject cancelBtnObj;

    OptionChooseKind_E m_Kind;

    public void SettingPopup(OptionChooseKind_E kind, bool bShowCancel)
    {
        m_Kind = kind;
        cancelBtnObj.SetActive(bShowCancel);

        switch (kind)
        {
            case OptionChooseKind_E.LogOut:
                msgText.text = Translation.GetStr(20005);       // Log out and return to the title?
                break;
            case OptionChooseKind_E.Withdrawal:
                msgText.text = Translation.GetStr(20006);       // Delete this account?
                break;
            case OptionChooseKind_E.ServerChange:
                msgText.text = Translation.GetStr(20007);       // Return to the title to choose another server?
                break;
            case OptionChooseKind_E.LocalPush:
                msgText.text = Translation.GetStr(20008);       // Game notifications are turned on.
                break;
        }
    }

    /// <summary>
    /// Log out forgets the guest id before the restart, so the login step signs in anew. A server
    /// change restarts at the title, where the server is chosen again.
    /// </summary>
    public void ClickOk()
    {
        switch (m_Kind)
        {
            case OptionChooseKind_E.LogOut:
                HidePopup();
                LanberexService.SignOut();
                RootSingleTone.s_Instance.Restart();
                break;
            case OptionChooseKind_E.ServerChange:
                HidePopup();
                RootSingleTone.s_Instance.Restart();
                break;
            case OptionChooseKind_E.Withdrawal:
                HidePopup();
                UIManager.s_Instance.m_OptionPopup.DeleteUser();
                break;
            case OptionChooseKind_E.LocalPush:
                HidePopup();
                break;
        }
    }

    /// <summary>
    /// Cancelling the push question turns local push off again (the option popup already set it
    /// on before asking).
    /// </summary>
    public void ClickCancel()
    {
        HidePopup();
        if (m_Kind == OptionChooseKind_E.LocalPush && EpicTales.s_Instance.m_bLocalPush)
            UIManager.s_Instance.m_OptionPopup.ClickLocalPushBtn();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.m_OptionPopup.optionModalButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
