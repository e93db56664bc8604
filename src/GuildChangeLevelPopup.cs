/*
 * Edits the guild's minimum join level. SettingPopup fills the field with the current value. The
 * change button validates the input and resends the guild settings with only the level replaced,
 * leaving the result to the admin menu's update callback.
 */
using UnityEngine;
using System;
using GuildSystem;
using UnityEngine.UI;
public class GuildChangeLevelPopup : UIPopup 
{
    public InputField inputField;

    public void SettingPopup()
    {
        inputField.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.JoinLevel.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildChangeLevelPopup);
    }

    public void ClickChangeBtn()
    {
        var strVal = inputField.text.Trim();
        // Accepts 1 through Const.c_iMaxLordLevel. An empty field or an out-of-range value shows
        // the allowed range and sends nothing.
        if (string.IsNullOrEmpty(strVal) || Convert.ToInt32(strVal) < 1 || Convert.ToInt32(strVal) > Const.c_iMaxLordLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format("{0} (Lv.1 ~ Lv.{1})", Translation.GetStr(10129), Const.c_iMaxLordLevel));
            return;
        }
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(GuildMgr.s_Instance.updateGuildInfoOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId,
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GMark,
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AutoJoin,
                Convert.ToInt32(inputField.text),
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType,
                UIManager.s_Instance.m_AllianceMenu.adminMenu.updateGuildInfoOPRDelegate));
        }
    }
}
