using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the lord type a new name and checks it with the same rules as guild names (length,
/// special characters, slang). The client has no rename operation, so a valid name is only
/// reported back and the current name stays.
/// </summary>
public class ChangeUserNamePopup : UIPopup
{
    public InputField inputField;
    public Text mt_NowName;
    public Text mt_ErrorMsg;

    public override void Show()
    {
        base.Show();
        mt_NowName.text = EpicTales.s_Instance.m_playerName;
        inputField.text = string.Empty;
        mt_ErrorMsg.text = string.Empty;
    }

    public void ClickOk()
    {
        string name = inputField.text.Trim();

        if (name == string.Empty)
        {
            mt_ErrorMsg.text = Translation.GetStr(6073);
            return;
        }
        if (name == EpicTales.s_Instance.m_playerName)
        {
            mt_ErrorMsg.text = Translation.GetStr(4211);
            return;
        }
        if (NameChecker.IsInvalidLength(name))
        {
            mt_ErrorMsg.text = Translation.GetStr(6074);
            return;
        }
        if (NameChecker.HasSpecialChar(name, (int)Translation.s_Instance.m_LocalizationType) ||
            EpicTales.s_Instance.slang.match(name) > 0 || EpicTales.s_Instance.slangName.match(name) > 0)
        {
            mt_ErrorMsg.text = Translation.GetStr(2409);
            return;
        }

        // No server operation renames a lord; the checked name is not applied.
        HidePopup();
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(20004));       // Name changes are not available.
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ChangeUserNamePopup);
    }
}
