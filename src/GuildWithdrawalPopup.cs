/*
 * Lets the player leave their guild from a confirmation popup: ClickOK refuses when the player is
 * the guild master, otherwise asks GuildMgr to leave, and leaveGuildOPRDelegate applies the result
 * and closes the popup.
 */
using UnityEngine;

using Guild = GuildSystem.Guild;

public class GuildWithdrawalPopup : UIPopup {
	
	public GuildWithdrawalPopup()
	{
	}
	
	public void SettingPopup() {
		
	}

	public void HidePopup() {
		
		UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildWithdrawalPopup);
	}

	public void ClickOK()
	{
		// The guild master cannot leave, so a notice is shown and no request is sent.
		if(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MasterId == EpicTales.s_Instance.m_Id)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4210));
		}
		else
		{
			if(NetworkMgr.IsConnected())
				StartCoroutine(GuildMgr.s_Instance.leaveGuildOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, leaveGuildOPRDelegate));
		}
	}

	public void leaveGuildOPRDelegate(sbyte returnCode) 
	{
		// On failure only the error code is logged and the popup stays open.
		if(EpicTales.s_Instance.GuildErrorCheck(returnCode))
		{
			DBG.Log("[leaveGuildOPR] Success! ");
			
			UIManager.s_Instance.m_AllianceMenu.WithdrawalAlliance();
			EpicTales.s_Instance.DelParty (8);

			HidePopup ();
			
		}
		else
		{
			DBG.Log("[leaveGuildOPR] response FAIL. returnCode : " + ((GuildSystem.GuildErrorCode)returnCode).ToString());
		}
		
	}
}
