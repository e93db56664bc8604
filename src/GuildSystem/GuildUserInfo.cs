/*
 * Holds a player's guild record: ids, name, level, icon, guild money and the connection, meeting
 * and attendance times, and it builds the slimmer GuildUserInfoDTO copies that Guild keeps in its
 * player lists. Each time value goes through DateUtil.CheckDate when set and again when read. The
 * public backing fields sit beside the properties. SetGuildSyncDelegate lets an outside object,
 * such as GuildUserSample.SyncMyInfoToGuild, push its data into this record and report whether
 * anything changed.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;
using Common.Util;
using Common.Database.Vo;

namespace GuildSystem
{
    public class GuildUserInfo : SyncInfo
    {
        public GuildUserInfo()
        {
            // A new record starts with the current UTC time as its connection time and an empty
            // map of guilds, keyed by guild id.
            ConTime = DateTime.UtcNow;
            reqJoinGuildDic = new Dictionary<int, Guild>();
        }

        /// <summary> 유저 아이디 </summary>
        [LidParam]
        public virtual long Id { get; set; }

        /// <summary> 길드 아이디 </summary>
        [LidParam]
        public virtual int GId { get; set; }

        /// <summary> 유저 닉네임 </summary>
        [LidParam]
        public virtual string PlayerName { get; set; }

        /// <summary> 길드 이름 </summary>
        public virtual string GName { get; set; }

        /// <summary> 레벨 </summary>
        [LidParam]
        public virtual int LordLevel { get; set; }

        [LidParam]
        public virtual int LordIcon { get; set; }

        ///<summary>최종 로그 아웃 시간</summary>
        [LidParam]
        public virtual DateTime ConTime
        {
            get { return DateUtil.CheckDate(_conTime); }
            set { _conTime = DateUtil.CheckDate(value); }
        }
        public virtual DateTime _conTime { get; set; }

        /// <summary> 조별 학살 참여 확인 시간 </summary>
        [LidParam]
        public virtual DateTime MeetingTime
        {
            get { return DateUtil.CheckDate(_MeetingTime); }
            set { _MeetingTime = DateUtil.CheckDate(value); }
        }
        public virtual DateTime _MeetingTime { get; set; }

        [LidParam]
        public virtual DateTime AttendTime
        {
            get { return DateUtil.CheckDate(_AttendTime); }
            set { _AttendTime = DateUtil.CheckDate(value); }
        }
        public virtual DateTime _AttendTime { get; set; }

        /// <summary> 출석 타임 어택 52주 출석 보상을 받으면 0을 제외한 값이 된다. </summary>
        [LidParam]
        public virtual byte AttendReward { get; set; }

        /// <summary> 길드 명예 포인트 </summary>
        [LidParam]
        public virtual int GMoney { get; set; }

        public virtual Dictionary<int, Guild> reqJoinGuildDic { get; set; }

        public virtual void printLog()
        {
        }

        public virtual bool SetGuildSyncDelegate(Func<GuildUserInfo, bool> syncFunc)
        {
            // The record passes itself to syncFunc and returns that function's own result; it does
            // no merging of its own.
            return syncFunc(this);
        }

        // 길드 가입 확인 
        public virtual bool IsJoinGuild()
        {
            // A GId of 0 means the player is in no guild; any other value, including a negative
            // one, counts as joined.
            if (GId == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public virtual GuildUserInfoDTO MakeGuildUserInfoDTO()
        {
            // Copies only Id, PlayerName, LordIcon and LordLevel. Guild.AddMeetingPlayer and
            // AddAttendPlayer store these copies, so later changes to this record do not reach
            // them.
            GuildUserInfoDTO guildUserInfoDTO = new GuildUserInfoDTO();
            guildUserInfoDTO.Id = Id;
            guildUserInfoDTO.PlayerName = PlayerName;
            guildUserInfoDTO.LordIcon = LordIcon;
            guildUserInfoDTO.LordLevel = LordLevel;
            return guildUserInfoDTO;
        }
    }
    
}
