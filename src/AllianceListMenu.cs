using System.Collections.Generic;
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guild list tab of the alliance menu for a player without a guild: the recommended guilds
/// (tapping one opens its info popup through AllianceMenu) and the guilds the player has asked
/// to join (RequestAllianceCell, which can withdraw the request).
/// </summary>
public class AllianceListMenu : UIMenu
{
    public ReuseableScroller recomScroll;
    public ReuseableScroller requestScroll;
    public GameObject mg_NoRecom;
    public GameObject mg_NoRequest;
    public Text mt_RequestCount;

    List<Guild> mlst_RecomGuild = new List<Guild>();

    public void SettingMenu()
    {
        if (!NetworkMgr.IsConnected())
            return;

        StartCoroutine(GuildMgr.s_Instance.getRecommandGuildListOPR(getRecommandGuildListOPRDelegate));
        GetMyRequestGuildList();
    }

    /// <summary>
    /// Guild behind a recommended row; the row index is the guild's recomRowIdx.
    /// </summary>
    public Guild GetRecomAllianceInfo(int cellIdx)
    {
        if (cellIdx < 0 || cellIdx >= mlst_RecomGuild.Count)
            return null;
        return mlst_RecomGuild[cellIdx];
    }

    public void GetMyRequestGuildList()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(GuildMgr.s_Instance.getRequestGuildOPR(getRequestGuildOPRDelegate));
    }

    void getRecommandGuildListOPRDelegate(sbyte returnCode, List<Guild> guildList)
    {
        recomScroll.Clear();
        mlst_RecomGuild.Clear();

        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) && guildList != null)
        {
            for (int i = 0; i < guildList.Count; i++)
            {
                guildList[i].recomRowIdx = i;
                mlst_RecomGuild.Add(guildList[i]);

                AllianceCellInfo info = new AllianceCellInfo();
                info.guild = guildList[i];
                recomScroll.Add(info);
            }
        }

        mg_NoRecom.SetActive(mlst_RecomGuild.Count == 0);
        if (recomScroll.Count > 0)
            recomScroll.FocusIndex(0);
    }

    void getRequestGuildOPRDelegate(sbyte returnCode, List<Guild> guildList)
    {
        requestScroll.Clear();

        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) && guildList != null)
        {
            for (int i = 0; i < guildList.Count; i++)
            {
                AllianceCellInfo info = new AllianceCellInfo();
                info.guild = guildList[i];
                requestScroll.Add(info);
            }
        }

        mg_NoRequest.SetActive(requestScroll.Count == 0);
        mt_RequestCount.text = requestScroll.Count.ToString();
        if (requestScroll.Count > 0)
            requestScroll.FocusIndex(0);
    }
}
