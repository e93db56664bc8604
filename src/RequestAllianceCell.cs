/*
 * Shows one guild the player has applied to, with its mark, name and master. Cancelling the
 * application sends cancelJoinGuildOPR with that guild's id. On success the alliance list menu
 * reloads the player's request list, which rebuilds these cells.
 */
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

public class RequestAllianceCell : MonoBehaviour
{
    public Image markImage;
    public LocalizedText allianceNameText;
    public LocalizedText masterNameText;

    private AllianceCellInfo myInfo;

    public void OnVisible(AllianceCellInfo info)
    {
        myInfo = info;
        SettingCell();
    }

    void SettingCell()
    {
        markImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(myInfo.guild.GMark);
        allianceNameText.text = myInfo.guild.GName;
        masterNameText.text = myInfo.guild.MasterName;
    }

    public void DeleteRequestAllainceCell()
    {
        // Offline the button does nothing.
        if (NetworkMgr.IsConnected()) {
            StartCoroutine(GuildMgr.s_Instance.cancelJoinGuildOPR(myInfo.guild.GId, cancelJoinGuildOPRDelegate));
        }
    }

    private void cancelJoinGuildOPRDelegate(sbyte returnCode, int gId)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode)) {
            UIManager.s_Instance.m_AllianceMenu.allianceListMenu.GetMyRequestGuildList();
            DBG.Log("[cancelJoinGuildOPR] Success! ");
        }
        else {
            DBG.Log("[cancelJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }
}
