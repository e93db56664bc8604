/*
 * Confirms kicking one guild member. SettingPopup keeps the member and names them in red. The kick
 * button sends the removal for the player's own guild; on success the alliance info is reloaded,
 * and the popup closes either way.
 */
using UnityEngine;
using GuildSystem;
using UnityEngine.UI;

public class GuildKickPopup : UIPopup
{
    public Text bodyText;
    
    /// <summary>
    /// Must be set by SettingPopup before ClickKickBtn, which reads its Id.
    /// </summary>
    GuildUserInfo myInfo;
    public void SettingPopup(GuildUserInfo info)
    {
        myInfo = info;
        bodyText.text = string.Format("<color=#FF0000>{0}</color> {1}", info.PlayerName, Translation.GetStr(4244));
    }
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildKickPopup);
    }

    public void ClickKickBtn()
    {
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(GuildMgr.s_Instance.kickGuildMemberOPR(EpicTales.s_Instance.myGuildId, myInfo.Id, kickGuildMemberOPRDelegate));
        }
    }

    void kickGuildMemberOPRDelegate(sbyte returnCode, long kickId)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[kickGuildMemberOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.allianceInfoMenu.SetGuildInfo();
        }
        else
        {
            DBG.Log("[kickGuildMemberOPR] response FAIL. returnCode : " + (GuildSystem.GuildErrorCode)returnCode);
        }

        HidePopup();
    }
}
