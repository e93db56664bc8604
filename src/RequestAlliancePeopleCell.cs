/*
 * OnVisible stores the row's info and fills the level, name, portrait and kick button from it.
 * Accept and reject send the guild's id and this user's id to the server. Either success reloads
 * the admin menu's member list through GetMyGuildUserInfoList, so the row is rebuilt from fresh
 * data.
 */
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One applicant to the player's guild, with accept and reject buttons, or one member of it, with
/// the master's kick button.
/// </summary>
public class RequestAlliancePeopleCell : MonoBehaviour
{
    public Image charImage;
    public LocalizedText levelText;
    public LocalizedText peopleNameText;
    public GameObject kickBtn;
    [HideInInspector]
    public AllianceInfoPeopleCellInfo myInfo;

    public void OnVisible(AllianceInfoPeopleCellInfo info)
    {
        myInfo = info;
        SettingCell();
    }

    void SettingCell()
    {
        levelText.text = string.Format("Lv.{0}", myInfo.userInfo.LordLevel);
        peopleNameText.text = myInfo.userInfo.PlayerName;

        // A LordIcon of 10000 or below is replaced by 11001 inside the stored info itself, so 0
        // becomes 11001 for any later reader too.
        if (myInfo.userInfo.LordIcon <= 10000) {
            myInfo.userInfo.LordIcon = 11001;
        }
        // The icon number is a key into heroElementDic, whose heroIcon value selects the sprite.
        charImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.userInfo.LordIcon].heroIcon);

        // Only the master may kick, and only a member other than themself.
        kickBtn.SetActive(EpicTales.s_Instance.myGuildMasterId == EpicTales.s_Instance.m_Id && myInfo.userInfo.IsJoinGuild() && myInfo.userInfo.Id != EpicTales.s_Instance.m_Id);
    }

    /// <summary>
    /// Asks the master to confirm kicking this member (GuildKickPopup).
    /// </summary>
    public void ClickKickBtn()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildKickPopup, false);
        UIManager.s_Instance.m_GuildKickPopup.SettingPopup(myInfo.userInfo);
    }

    public void AcceptRequest()
    {
        // Offline, neither accept nor reject sends anything.
        if (NetworkMgr.IsConnected()) {
            StartCoroutine(GuildMgr.s_Instance.acceptJoinGuildOPR(
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId,
                myInfo.userInfo.Id,
                acceptJoinGuildOPRDelegate));
        }
    }

    public void RejectRequest()
    {
        if (NetworkMgr.IsConnected()) {
            StartCoroutine(GuildMgr.s_Instance.rejectJoinGuildOPR(
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, 
                myInfo.userInfo.Id, 
                rejectJoinGuildOPRDelegate));
        }
    }

    public void acceptJoinGuildOPRDelegate(sbyte returnCode, long targetId)
    {
        // Failures are only logged, and the list is left as it is.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode)) {
            DBG.Log("[acceptJoinGuildOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.adminMenu.GetMyGuildUserInfoList();
        }
        else {
            DBG.Log("[acceptJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    public void rejectJoinGuildOPRDelegate(sbyte returnCode, long targetId)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode)) {
            DBG.Log("[rejectJoinGuildOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.adminMenu.GetMyGuildUserInfoList();
        }
        else {
            DBG.Log("[rejectJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }
}
