using Common.Database.Vo;
using Common.Util;
using Locus.NetMessage;
using System;
using System.Collections.Generic;

namespace GuildSystem
{
	public class Guild : SyncInfo
	{
		public Guild()
        {
            // New guilds start at level 1 with auto-join on.
            GLevel = 1;
            AutoJoin = true;
            MemberDic = new Dictionary<long, GuildUserInfo>();
            ReqMemberDic = new Dictionary<long, GuildUserInfo>();
            LeaveMemberTickDic = new Dictionary<long, long>();
            AttendPlayer = new List<GuildUserInfoDTO>();
            MeetingPlayer = new List<GuildUserInfoDTO>();
            // Member and request serials start at 1, not 0.
            serialUpdateGuildMember = 1;
            serialUpdateReqGuildMember = 1;
            MeetingType = 0;
        }

        /// <summary>
        /// Chains to the default constructor first so the collections and defaults exist before
        /// these fields are set.
        /// </summary>
        public Guild(string GName, short GMark, bool AutoJoin, int JoinLevel, long MasterId)
            : this()
        {
            this.GName = GName;
            this.GMark = GMark;
            this.AutoJoin = AutoJoin;
            this.JoinLevel = JoinLevel;
            this.MasterId = MasterId;
        }

        /// <summary> 길드 아이디 </summary>
        [LidParam]
        public virtual int GId { get; set; }                    

        /// <summary> 길드 이름 </summary>
        [LidParam]
        public virtual string GName { get; set; }               

        /// <summary> 길드 마크 </summary>
        [LidParam]
        public virtual short GMark { get; set; }                

        /// <summary> 길드 레벨 </summary>
        [LidParam]
        public virtual short GLevel { get; set; }

        /// <summary> 길드 포인트 </summary>
        [LidParam]
        public virtual int GPoint { get; set; }     

        /// <summary> 길드 공지 </summary>
        [LidParam]
        public virtual string Notice { get; set; }             

        /// <summary> 길드 소개 </summary>
        [LidParam]
        public virtual string Introduction { get; set; }       

        /// <summary> 종류 : 자동가입 여부 ( false : 신청,    true : 자동 ) </summary>
        [LidParam]
        public virtual bool AutoJoin { get; set; }  

        /// <summary> 자격 레벨 </summary>
        [LidParam]
        public virtual int JoinLevel { get; set; }  

        /// <summary> 관리자 ID </summary>
        [LidParam]
        public virtual long MasterId { get; set; }

        /// <summary> 관리자 권한 위임 대상 ID </summary>
        public virtual long RMasterId { get; set; }

        /// <summary> 길드 삭제 여부 </summary>
        public virtual bool Deleted { get; set; }

        public virtual int serialUpdateGuildMember { get; set; }
        public virtual int serialUpdateReqGuildMember { get; set; }

        /// <summary> 조별 학살 참가 여부 </summary>
        [LidParam]
        public virtual byte MeetingType { get; set; }

        /// <summary> 조별 학살 참가 확인 \n 길드별 가장 빠른 시간을 확인 하여 참여를 표시함.  </summary>
        [LidParam]
        public virtual DateTime MeetingTime
        {
            // Guild dates call CheckDate with true, unlike the member dates, so the two may be
            // normalised differently.
            get { return DateUtil.CheckDate(_MeetingTime, true); }
            set { _MeetingTime = DateUtil.CheckDate(value, true); }
        }
        public virtual DateTime _MeetingTime { get; set; }

        /// <summary> 출석 타임 어택 단체전 참여 시간 </summary>
        [LidParam]
        public virtual DateTime AttendTime
        {
            get { return DateUtil.CheckDate(_AttendTime, true); }
            set { _AttendTime = DateUtil.CheckDate(value, true); }
        }
        public virtual DateTime _AttendTime { get; set; }

        // 보스 레이드 길드스킬 사용ㅇ 여부
        [LidParam]
        public virtual bool IslandBossSkill { get; set; }

        [LidParam]
        public virtual DateTime IslandBossSkillEndDate 
        {
            get { return DateUtil.CheckDate(_IslandBossSkillEndDate, true); }
            set { _IslandBossSkillEndDate = DateUtil.CheckDate(value, true); }
        }
        public virtual DateTime _IslandBossSkillEndDate { get; set; }


        // 출석 타임 어택 참여 횟수(최대 3)
        [LidParam]
        public virtual byte AttendCount { get; set; }

        public virtual List<GuildUserInfoDTO> MeetingPlayer { get; set; }
        public virtual List<GuildUserInfoDTO> AttendPlayer { get; set; }

        public virtual Dictionary<long, GuildUserInfo> MemberDic { get; set; }

        /// <summary> 가입요청한 유저 Dic - 가입 요청 리스트 확인 시에만 받는다.</summary>
        public virtual Dictionary<long, GuildUserInfo> ReqMemberDic { get; set; }

        public virtual Dictionary<long, long> LeaveMemberTickDic{ get; set; }
        public virtual int recomRowIdx { get; set; }

        // 자동 길드 길마 이름
        [LidParam]
        public virtual string MasterName { 
            // Prefers the live member list; when the master is not loaded it falls back to the
            // last value set, which may come from the server.
            get 
            { 
                if(MemberDic.ContainsKey(MasterId))
                    _MasterNameStr = MemberDic[MasterId].PlayerName;

                return _MasterNameStr;
            } 
            set { _MasterNameStr = value; }
        }
        private string _MasterNameStr;

        // 길드 멤버 수
        [LidParam]
        public virtual int MemberCnt
        {
            get
            {
                // With an empty member list the synced count is kept, so a guild row can show a
                // count without its members loaded.
                if(MemberDic.Count > 0)
                    _MemberCnt = MemberDic.Count;

                return _MemberCnt;
            } 
            set { _MemberCnt = value; }
        }
        private int _MemberCnt;

        // 길드 멤버 소속 유저 확인 
        public virtual bool IsGuildMember(long myId)
        {
            if(MemberDic.ContainsKey(myId))
                return true;   
            return false;
        }

        // 가입 신청 리스트 확인
        public virtual bool IsReqJoin(long myId)
        {
            if (ReqMemberDic.ContainsKey(myId))
                return true;
            return false;
        }

        // 가입 요청 리스트 멤버 수 확인
        public virtual bool IsReqMemberFull()
        {
            // Full only above 50, so a list of exactly 50 can still take one more request.
            return ReqMemberDic.Count > 50 ? true : false;
        }

        // 조별 학살 참가 상태 확인
        public virtual int GetStateJoinMeeting(long myId)
        {
            // Returns 1 when the member's meeting time equals the guild's, 0 when it differs, and
            // -1 when the id is not a member.
            if(MemberDic.ContainsKey(myId))
            {
                if(MemberDic[myId].MeetingTime == MeetingTime)
                    return 1; // 참가 확인 상태
                else
                    return 0; // 미참가 상태
            }
            return -1;       // MemberDic에 없을 때
        }

        public virtual void AddMeetingPlayer(GuildUserInfo guildUserInfo)
        {
            MeetingPlayer.Add(guildUserInfo.MakeGuildUserInfoDTO());
        }

        public virtual void ClearMeetingPlayer()
        {
            // Replaced with a new list rather than cleared, so a reference taken earlier keeps the
            // old entries.
            MeetingPlayer = new List<GuildUserInfoDTO>();
        }

        public virtual void AddAttendPlayer(GuildUserInfo guildUserInfo)
        {
            AttendPlayer.Add(guildUserInfo.MakeGuildUserInfoDTO());
        }

        public virtual void ClearAttendPlayer()
        {
            AttendPlayer = new List<GuildUserInfoDTO>();
        }

        // 단체전 참가 상태 확인
        public virtual int GetStateAttend(long myId)
        {
            // Same 1, 0 and -1 scheme as the meeting check, using the attendance time.
            if (MemberDic.ContainsKey(myId))
            {
                if (MemberDic[myId].AttendTime == AttendTime)
                    return 1; // 참가 확인 상태
                else
                    return 0; // 미참가 상태
            }
            return -1;       // MemberDic에 없을 때
        }

    }
}
