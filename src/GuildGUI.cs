/*
 * A Unity component that survives scene loads and receives replies from the guild server. Each
 * public callback takes a signed-byte return code, where 0 means success, and logs the outcome
 * through DBG, casting other codes to GuildErrorCode so the log shows a readable name. The
 * callbacks then store or patch the received data in private fields: the player's own guild and
 * its members, another guild and its members, pending join requests, and recommended guilds.
 * Several callbacks edit lists that earlier fetches stored, so an accept, reject, cancel or kick
 * changes local state only if the matching fetch ran first. One callback chains another request as
 * a coroutine through GuildMgr.s_Instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GuildSystem;
using SimpleJSON;

public class GuildGUI : MonoBehaviour
{
	void Awake()
    {
		// Passing the component keeps its whole GameObject across scene changes, so the cached
		// guild data and any coroutine started here survive a level load.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Receives the recommended-guild list, stores it and logs its size.
    /// </summary>
    public void sample_getRecommandGuildListOPRDelegate(sbyte returnCode, List<Guild> guildList)
    {
        if (returnCode == 0)
            DBG.Log("[getRecommandGuildListOPR] Success! ");
        else
            DBG.Log("[getRecommandGuildListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);

        // The list is stored whatever the return code, so a failed reply carrying null wipes any
        // list received before.
        recommandGuildListRecv = guildList;

        if (guildList == null)
        {
            DBG.Log("[getRecommandGuildListOPR] RecommandResult is NULL");
        }
        else
        {
            DBG.Log("[getRecommandGuildListOPR] RecommandResult Total Count : " + guildList.Count);
            for (int i = 0; i < guildList.Count; ++i)
            {
            }
        }
    }

    /// <summary>
    /// Caches another guild's details; otherGuildRecv is overwritten even when the reply reports
    /// failure.
    /// </summary>
    public void sample_getGuildOPRDelegate(sbyte returnCode, Guild otherGuild)
    {
        if (returnCode == 0)
            DBG.Log("[getGuildOPR] Success! ");
        else
            DBG.Log("[getGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);

        otherGuildRecv = otherGuild;
    }

    /// <summary>
    /// Own-guild reply, also the target of the chained fetch after an automatic join.
    /// </summary>
    public void sample_getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (returnCode == 0)
            DBG.Log("[getMyGuildOPR] Success! ");
        else
            DBG.Log("[getMyGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        
        // guildIdStr (default "1") is emptied whenever own-guild data arrives, here and after
        // creating a guild.
        guildIdStr = string.Empty;
        myGuildRecv = myGuild;
    }

    public void sample_getMyGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> guildUserInfoList)
    {
        if (returnCode == 0)
        {
            // A successful reply with a null list and one with an empty list are both logged as
            // "no one found"; the list itself is still stored below.
            if (guildUserInfoList == null || guildUserInfoList.Count == 0)
                DBG.Log("[getMyGuildMemberOPR] Success! But No one found.");
            else
                DBG.Log("[getMyGuildMemberOPR] Success! Count : " + guildUserInfoList.Count);
        }
        else
        {
            DBG.Log("[getMyGuildMemberOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }

        myGuildUserInfoListRecv = guildUserInfoList;
    }

    /// <summary>
    /// Same handling as the own-member reply, but the result goes into the other-guild member
    /// cache.
    /// </summary>
    public void sample_getGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> guildUserInfoList)
    {
        if (returnCode == 0)
        {
            if (guildUserInfoList == null || guildUserInfoList.Count == 0)
                DBG.Log("[getGuildMemberOPR] Success! But No one found.");
            else
                DBG.Log("[getGuildMemberOPR] Success! Count : " + guildUserInfoList.Count);
        }
        else
        {
            DBG.Log("[getGuildMemberOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }

        otherGuildUserInfoListRecv = guildUserInfoList;
    }

    /// <summary>
    /// Members asking to join; accept and reject later remove entries from the list stored here.
    /// </summary>
    public void sample_getReqGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> guildUserInfoList)
    {
        if (returnCode == 0)
        {
            if (guildUserInfoList == null || guildUserInfoList.Count == 0)
                DBG.Log("[getReqGuildMemberOPR] Success! But No one found.");
            else
                DBG.Log("[getReqGuildMemberOPR] Success! Count : " + guildUserInfoList.Count);
        }
        else
        {
            DBG.Log("[getReqGuildMemberOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }

        requestGuildUserInfoListRecv = guildUserInfoList;
    }

    /// <summary>
    /// Guilds the player has asked to join; cancelJoin later removes entries from this list by GId.
    /// </summary>
    public void sample_getRequestGuildOPRDelegate(sbyte returnCode, List<Guild> guildList)
    {
        if (returnCode == 0)
        {
            if (guildList == null || guildList.Count == 0)
                DBG.Log("[getRequestGuildOPR] Success! But No guild found.");
            else
                DBG.Log("[getRequestGuildOPR] Success! Count : " + guildList.Count);
        }
        else
        {
            DBG.Log("[getRequestGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }

        // Stored regardless of the return code, and the null check below is separate from the
        // success branch, so a failed reply is logged twice.
        requestGuildListRecv = guildList;

        if (guildList == null)
        {
            DBG.Log("[getRequestGuildOPR] ReqGuildResult is NULL");
        }
        else
        {
            DBG.Log("[getRequestGuildOPR] ReqGuildResult Total Count : " + guildList.Count);
        }
    }

    /// <summary>
    /// On success the new guild id is logged and the guild replaces the cached own guild; the gold
    /// value is received but not used here.
    /// </summary>
    public void sample_createGuildOPRDelegate(sbyte returnCode, Guild myGuild, int iGold)
    {
        if (returnCode == 0)
        {
            DBG.Log("[createGuildOPR] Success! new Guild Id : " + myGuild.GId);
        }
        else
            DBG.Log("[createGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);

        guildIdStr = string.Empty;
        myGuildRecv = myGuild;
    }

    /// <summary>
    /// Replaces the cached own guild with the updated object from the server, even on failure.
    /// </summary>
    public void sample_updateGuildInfoOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (returnCode == 0)
        {
            DBG.Log("[updateGuildInfoOPR] Success! update Guild Id : " + myGuild.GId);
        }
        else
            DBG.Log("[updateGuildInfoOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);

        myGuildRecv = myGuild;
    }

    public void sample_requestJoinGuildOPRDelegate(sbyte returnCode, bool bAutoJoined)
    {
        if (returnCode == 0)
        {
            DBG.Log("[requestJoinGuildOPR] Success! ");

            // When the server joined the player at once, no approval step follows, so the
            // own-guild data is fetched straight away; its reply lands in
            // sample_getMyGuildOPRDelegate, which fills myGuildRecv.
            if (bAutoJoined)
            {
                StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(sample_getMyGuildOPRDelegate));
            }
        }
        else
            DBG.Log("[requestJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
    }

    /// <summary>
    /// Drops the cancelled guild from the cached request list, matching on GId.
    /// </summary>
    public void sample_cancelJoinGuildOPRDelegate(sbyte returnCode, int gId)
    {
        if (returnCode == 0)
        {
            // A null list means the request list was never fetched, so there is nothing local to
            // update.
            if (requestGuildListRecv != null)
            {
                for (int i = 0; i < requestGuildListRecv.Count; ++i)
                {
                    if (requestGuildListRecv[i].GId == gId)
                    {
                        // Only the first match is removed, and the break is needed because
                        // RemoveAt shifts later items down. For GIds [5, 8, 9] and gId 8, index 1
                        // is removed, leaving [5, 9].
                        requestGuildListRecv.RemoveAt(i);
                        break;
                    }
                }
            }
            
            DBG.Log("[cancelJoinGuildOPR] Success! ");
        }
        else
            DBG.Log("[cancelJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
    }

    /// <summary>
    /// An accepted request is removed from the pending list by Id, the same way a rejected one is.
    /// </summary>
    public void sample_acceptJoinGuildOPRDelegate(sbyte returnCode, long targetId)
    {
        if (returnCode == 0)
        {
            if (requestGuildUserInfoListRecv != null)
            {
                for (int i = 0; i < requestGuildUserInfoListRecv.Count; ++i)
                {
                    if (requestGuildUserInfoListRecv[i].Id == targetId)
                    {
                        requestGuildUserInfoListRecv.RemoveAt(i);
                        break;
                    }
                }
            }

            DBG.Log("[acceptJoinGuildOPR] Success! ");
        }
        else
            DBG.Log("[acceptJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
    }

    /// <summary>
    /// Rejection clears the same pending entry as acceptance, since the request is resolved either
    /// way.
    /// </summary>
    public void sample_rejectJoinGuildOPRDelegate(sbyte returnCode, long targetId)
    {
        if (returnCode == 0)
        {
            if (requestGuildUserInfoListRecv != null)
            {
                for (int i = 0; i < requestGuildUserInfoListRecv.Count; ++i)
                {
                    if (requestGuildUserInfoListRecv[i].Id == targetId)
                    {
                        requestGuildUserInfoListRecv.RemoveAt(i);
                        break;
                    }
                }
            }

            DBG.Log("[rejectJoinGuildOPR] Success! ");
        }
        else
            DBG.Log("[rejectJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
    }

    /// <summary>
    /// Leaving clears both the cached guild and its member list, so the own-guild state reads as
    /// "no guild".
    /// </summary>
    public void sample_leaveGuildOPRDelegate(sbyte returnCode)
    {
        if (returnCode == 0)
        {
            DBG.Log("[leaveGuildOPR] Success! ");
            // Cleared only on success; a failed leave keeps the cached data.
            myGuildRecv = null;
            myGuildUserInfoListRecv = null;
        }
        else
        {
            DBG.Log("[leaveGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// On success the kicked member is removed from the cached own-guild list, first match only.
    /// </summary>
    public void sample_kickGuildMemberOPRDelegate(sbyte returnCode, long kickId)
    {
        if (returnCode == 0)
        {
            DBG.Log("[kickGuildMemberOPR] Success! ");

            if (myGuildUserInfoListRecv != null)
            {
                for (int i = 0; i < myGuildUserInfoListRecv.Count; ++i)
                {
                    if (myGuildUserInfoListRecv[i].Id == kickId)
                    {
                        myGuildUserInfoListRecv.RemoveAt(i);
                        break;
                    }
                }
            }      
        }
        else
        {
            DBG.Log("[kickGuildMemberOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// bChanged false means the server reported no transfer, so the cached MasterId is left alone.
    /// </summary>
    public void sample_handOverGuildMasterOPRDelegate(sbyte returnCode, long newMasterId, bool bChanged)
    {
        if (returnCode == 0)
        {
            DBG.Log("[handOverGuildMasterOPR] Success! newMaster : " + newMasterId + " changed : " + bChanged);

            if (bChanged && myGuildRecv != null)
            {
                // Patches only the local cached guild object; no fresh guild data is requested.
                myGuildRecv.MasterId = newMasterId;
            }
        }
        else
        {
            DBG.Log("[handOverGuildMasterOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// Deleting clears only the cached guild; myGuildUserInfoListRecv keeps whatever it held.
    /// </summary>
    public void sample_deleteGuildOPRDelegate(sbyte returnCode)
    {
        if (returnCode == 0)
        {
            DBG.Log("[deleteGuildOPR] Success! ");
            myGuildRecv = null;
        }
        else
        {
            DBG.Log("[deleteGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// Logs each meeting participant and copies the meeting end time into the cached guild.
    /// </summary>
    public void sample_getMeetingPlayerListOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> meetingPlayerList)
    {
        if (returnCode == 0)
        {
            DBG.Log("[getMeetingPlayerListOPR] Success! endMeetingTime:" + endMeetingTime + " playerCount:" + meetingPlayerList.Count);
            
            // Numbering starts at 1, so with three players the log shows No.1, No.2 and No.3.
            int num = 1;
            foreach (var item in meetingPlayerList)
            {
                DBG.Log("[getMeetingPlayerListOPR] MeetingPlayer No." + num + ":" + item.PlayerName);
                num++;
            }

            // MeetingTime is patched only when an own guild is cached; otherwise the end time is
            // just logged.
            if (myGuildRecv != null)
                myGuildRecv.MeetingTime = endMeetingTime;
        }
        else
        {
            DBG.Log("[getMeetingPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// resultGPoint is only logged; the cached guild receives just the new meeting end time.
    /// </summary>
    public void sample_openGuildMeetingOPRDelegate(sbyte returnCode, DateTime endMeetingTime, int resultGPoint)
    {
        if (returnCode == 0)
        {
            DBG.Log("[openGuildMeetingOPR] Success! endMeetingTime:" + endMeetingTime + " resultGPoint:" + resultGPoint);
            if (myGuildRecv != null)
                myGuildRecv.MeetingTime = endMeetingTime;
        }
        else
        {
            DBG.Log("[openGuildMeetingOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// Attending returns the current attendee list, which is logged in order before the meeting end
    /// time is cached.
    /// </summary>
    public void sample_attendGuildOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> attendPlayerList)
    {
        if (returnCode == 0)
        {
            DBG.Log("[attendGuildOPR] Success! endMeetingTime:" + endMeetingTime);
            
            int num = 1;
            foreach (var item in attendPlayerList)
            {
                DBG.Log("[attendGuildOPR] AttendPlayer No." + num + ":" + item.PlayerName);
                num++;
            }

            if (myGuildRecv != null)
                myGuildRecv.MeetingTime = endMeetingTime;
        }
        else
        {
            DBG.Log("[attendGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// Same logging and MeetingTime update as the attend reply, but for a plain list query.
    /// </summary>
    public void sample_getAttendPlayerListOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> attendPlayerList)
    {
        if (returnCode == 0)
        {
            DBG.Log("[getAttendPlayerListOPR] Success! endMeetingTime:" + endMeetingTime);

            int num = 1;
            foreach (var item in attendPlayerList)
            {
                DBG.Log("[getAttendPlayerListOPR] AttendPlayer No." + num + ":" + item.PlayerName);
                num++;
            }

            if (myGuildRecv != null)
                myGuildRecv.MeetingTime = endMeetingTime;
        }
        else
        {
            DBG.Log("[getAttendPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    #region Local Variables

    /// <summary>
    /// Cached server results; each field is written by the callbacks above and starts null until
    /// its reply arrives.
    /// </summary>
    Guild myGuildRecv = null;
    /// <summary>
    /// Edited in place by the kick callback and set to null by leave.
    /// </summary>
    List<GuildUserInfo> myGuildUserInfoListRecv = null;

    Guild otherGuildRecv = null;
    List<GuildUserInfo> otherGuildUserInfoListRecv = null;

    /// <summary>
    /// Outgoing join requests, trimmed by the cancel callback.
    /// </summary>
    List<Guild> requestGuildListRecv = null;
    /// <summary>
    /// Incoming join requests, trimmed by the accept and reject callbacks.
    /// </summary>
    List<GuildUserInfo> requestGuildUserInfoListRecv = null;

    List<Guild> recommandGuildListRecv = null;

    #endregion

    /// <summary>
    /// Display toggles, all starting true.
    /// </summary>
    bool bShowRecomGuild = true;
    bool bShowReqGuild = true;
    bool bShowOtherGuild = true;
    bool bShowMyGuild = true;
    bool bShowReqGuildMember = true;
    /// <summary>
    /// Text values with defaults; guildIdStr is the only one the shown callbacks change, and they
    /// empty it on own-guild replies.
    /// </summary>
    string targetIdStr = "100";
    string guildIdStr = "1";
    string guildName = "guild1";
    bool bAutoJoin = true;
    string guildMarkStr = "2";
    string joinLevelStr = "1";
    string testAddGuildCntStr = "1";
}
