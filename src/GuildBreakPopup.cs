/*
 * Confirms and carries out deletion of the player's guild. The button sends a delete request for
 * the guild id held by the alliance menu. On success, the callback withdraws the menu from the
 * guild and removes the guild party.
 */
using UnityEngine;
using GuildSystem;

public class GuildBreakPopup : UIPopup
{
    public void SettingPopup()
    {

    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildBreakPopup);
    }

    public void ClickBreakAllianceBtn()
    {
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(GuildMgr.s_Instance.deleteGuildOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, deleteGuildOPRDelegate));
        }
    }

    /// <summary>
    /// Closes the popup after both success and failure; a failure is only logged.
    /// </summary>
    public void deleteGuildOPRDelegate(sbyte returnCode)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[deleteGuildOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.WithdrawalAlliance();
            EpicTales.s_Instance.DelParty((int)ePartyKind.Guild);
        }
        else
        {
            DBG.Log("[deleteGuildOPR] response FAIL. returnCode : " + (GuildSystem.GuildErrorCode)returnCode);
        }

        HidePopup();
    }
}
