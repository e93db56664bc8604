/*
 * Holds the league ranking data: per-player and per-guild records for the current standing (the
 * RankNow types) and for the week (the RankWeek types), plus LeagueRewardInfo for how a reward
 * rank is shown. The Comparer classes order these records for sorting, either by score with the
 * earlier record date winning ties, or by ascending WeeklyRank. A current-standing record can be
 * reset each day with DailyReflesh and turned into a weekly record, which copies its top score in
 * as the weekly score. Every record type builds Equals and GetHashCode from the league type plus
 * the player or guild id, so the same entity in two leagues counts as two entries.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;

using UnityEngine;

namespace LeagueSystem
{
    /// <summary>
    /// 랭킹 상위권
    /// </summary>
    public class RankGuildNowComparer : Comparer<LeagueGuildRankNow>
    {
        /// <summary>
        /// Sorts guilds by GTopScore from highest down; both arguments must be non-null, since
        /// their properties are read without a check.
        /// </summary>
        public override int Compare(LeagueGuildRankNow x, LeagueGuildRankNow y)
        {
            if (x.GTopScore > y.GTopScore)
                return -1;
            else if(x.GTopScore == y.GTopScore)
            {
                // On equal scores the guild that recorded earlier sorts first, so for two guilds
                // at 500, the one dated Monday comes before the one dated Tuesday.
                if (x.GTopRecordDate > y.GTopRecordDate)
                    return 1;
                else if(x.GTopRecordDate == y.GTopRecordDate)
                    return 0;
                else
                    return -1;
            }
            else
                return 1;
        }
    }

    /// <summary>
    /// 랭킹 상위권
    /// </summary>
    public class RankGuildWeekScoreComparer : Comparer<LeagueGuildRankWeek>
    {
        /// <summary>
        /// Orders by WeeklyScore from highest down and gives no tie-break, so equal scores may end
        /// up in any order after an unstable sort such as List&lt;T&gt;.Sort.
        /// </summary>
        public override int Compare(LeagueGuildRankWeek x, LeagueGuildRankWeek y)
        {
            if (x.WeeklyScore > y.WeeklyScore)
                return -1;
            else if(x.WeeklyScore == y.WeeklyScore)
            {
                return 0;
            }
            else
                return 1;
        }
    }

    /// <summary>
    /// 랭킹 하위권
    /// </summary>
    public class RankGuildWeekComparer : Comparer<LeagueGuildRankWeek>
    {
        /// <summary>
        /// Ascending by WeeklyRank, so rank 1 sorts before rank 2; it relies on WeeklyRank already
        /// being set, since the default is 0.
        /// </summary>
        public override int Compare(LeagueGuildRankWeek x, LeagueGuildRankWeek y)
        {
            if (x.WeeklyRank > y.WeeklyRank)
                return 1;
            else if (x.WeeklyRank == y.WeeklyRank)
                return 0;
            else
                return -1;
        }
    }

    /// <summary>
    /// 랭킹 상위권
    /// </summary>
    public class RankNowComparer : Comparer<LeagueRankNow>
    {
        /// <summary>
        /// Same ordering as RankGuildNowComparer applied to players: higher TopScore first, then
        /// earlier TopRecordDate on a tie.
        /// </summary>
        public override int Compare(LeagueRankNow x, LeagueRankNow y)
        {
            if (x.TopScore > y.TopScore)
                return -1;
            else if (x.TopScore == y.TopScore)
            {
                if (x.TopRecordDate > y.TopRecordDate)
                    return 1;
                else if (x.TopRecordDate == y.TopRecordDate)
                    return 0;
                else
                    return -1;
            }
            else
                return 1;
        }
    }

    /// <summary>
    /// 랭킹 상위권
    /// </summary>
    public class RankWeekScoreComparer : Comparer<LeagueRankWeek>
    {
        /// <summary>
        /// Descending WeeklyScore for players, with ties left at 0 and no further key.
        /// </summary>
        public override int Compare(LeagueRankWeek x, LeagueRankWeek y)
        {
            if (x.WeeklyScore > y.WeeklyScore)
                return -1;
            else if (x.WeeklyScore == y.WeeklyScore)
            {
                return 0;
            }
            else
                return 1;
        }
    }

    /// <summary>
    /// 랭킹 하위권
    /// </summary>
    public class RankWeekComparer : Comparer<LeagueRankWeek>
    {
        /// <summary>
        /// Ascending WeeklyRank for players, so rank 1 comes first.
        /// </summary>
        public override int Compare(LeagueRankWeek x, LeagueRankWeek y)
        {
            if (x.WeeklyRank > y.WeeklyRank)
                return 1;
            else if (x.WeeklyRank == y.WeeklyRank)
                return 0;
            else
                return -1;
        }
    }



    [System.Serializable]
    public class LeagueRewardInfo : SyncInfo
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LeagueRewardInfo()
        {
            this.isPercentage = false;
            this.rank = 0;
            this.bReward = false;
        }

        /// <summary>
        /// Runs the default constructor, then stores the rank and converts it at once with CalcRank
        /// against totalCnt.
        /// </summary>
        public LeagueRewardInfo(int rank, int totalCnt, bool bReward)
            : this()
        {
            this.rank = rank;
            this.bReward = bReward;
            CalcRank(totalCnt);
        }

        [LidParam]
        public virtual int rank { get; set; }
        [LidParam]
        public virtual bool isPercentage { get; set; } // 순위(상위 퍼센트 여부)
        [LidParam]
        public virtual bool bReward { get; set; }

        /// <summary>
        /// Places 1 to 10 stay as positions; rank 11 and below are replaced by a top-percent figure
        /// rounded up. The conversion overwrites rank, so afterwards rank holds a percentage and
        /// isPercentage tells which meaning applies.
        /// </summary>
        public virtual void CalcRank(int totalCnt)
        {
            if (rank > 10) // 11위부터 상위 퍼센트
                isPercentage = true;

            if (isPercentage)
            {
                // Example: rank 15 of 200 entries gives 7.5, which CeilToInt rounds up to 8 (top
                // 8%); rank 11 of 11 gives 100.
                float temp = ((float)rank / (float)totalCnt) * 100.0f;
                rank = Mathf.CeilToInt(temp);
            }
        }
    }

    [System.Serializable]
    public class LeagueRankNow : SyncInfo
    {

        /// <summary>
        /// constructor
        /// </summary>
        public LeagueRankNow()
        {
            this.GId = 0;
            this.PlayerName = string.Empty;
            this.PlayCount = 0;
            this.LordLevel = 0;
            this.LordIcon = 0;
            this.TodayScore = 0;
            this.TopScore = 0;
            this.TopRecordDate = System.DateTime.UtcNow;
            this.bTodayReward = false;
        }

        /// <summary>
        /// Runs the default constructor for the zeroed scores and the current record date, then
        /// sets the league and player key.
        /// </summary>
        public LeagueRankNow(byte type, long id)
            : this()
        {
            this.LeagueType = type;
            this.Id = id;
        }

        [LidParam]
        public virtual byte LeagueType { get; set; }	// 리그 타입(보스토벌, 매일1:1랭킹, 매주1:1랭킹, 2:1오픈대ㅣ랭킹)
        [LidParam]
        public virtual long Id { get; set; } 		// 캐릭터 아이디 
        [LidParam]
        public virtual int GId { get; set; }	// 캐릭터 길드 아이디
        [LidParam]
        public virtual string PlayerName { get; set; }	// 캐릭터 이름
        [LidParam]
        public virtual int LordLevel { get; set; }	// 캐릭터 레벨
        [LidParam]
        public virtual int LordIcon { get; set; }	// 캐릭터 아이콘
        [LidParam]
        public virtual int BattlePower { get; set; }		// 캐릭터 공격력
        [LidParam]
        public virtual byte PlayCount { get; set; }		// 랭킹전 플레이 횟수
        [LidParam]
        public virtual long TodayScore { get; set; }	// 당일 점수
        [LidParam]
        public virtual long TopScore { get; set; }	// 기록 점수
        [LidParam]
        public virtual bool bTodayReward { get; set; }		// 보상 여부
        [LidParam]
        public virtual System.DateTime TopRecordDate
        {
            get
            {
                return Common.Util.DateUtil.CheckDate(_TopRecordDate);
            }
            set
            {
                _TopRecordDate = Common.Util.DateUtil.CheckDate(value);
            }
        }
        /// <summary>
        /// Backing value for TopRecordDate; both accessors of TopRecordDate pass through
        /// DateUtil.CheckDate.
        /// </summary>
        public virtual System.DateTime _TopRecordDate { get; set; }

        /// <summary>
        /// A player's standing is identified by Id and LeagueType only, so a list can hold one
        /// entry per player per league.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            LeagueRankNow temp = (LeagueRankNow)obj;
            if (temp == null) return false;
            if (this.Id == temp.Id && this.LeagueType == temp.LeagueType)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing "LeagueType|Id", for example "2|1001".
            return (this.LeagueType + "|" + this.Id).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log("== League[" + LeagueType + "]( ID :" + Id + ")==");
            DBG.Log("== GID:" + GId);
            DBG.Log("== PlayerName : " + PlayerName);
            DBG.Log("== LordLevel : " + LordLevel);
            DBG.Log("== LordIcon : " + LordIcon);
            DBG.Log("== BattlePower : " + BattlePower);
            DBG.Log("== TodayScore : " + TodayScore);
            DBG.Log("== TopScore : " + TopScore);
        }

        public virtual string getLog()
        {
            return string.Format("({0}{1}) gID : {2} TopScore:{3}) Level:{4} Icon:{5}", PlayerName, Id, GId, TopScore, LordLevel, LordIcon);
        }

        /// <summary>
        /// Clears only the per-day values; TopScore and TopRecordDate carry over to the next day.
        /// </summary>
        public virtual void DailyReflesh()
        {
            this.TodayScore = 0;
            this.PlayCount = 0;
            this.bTodayReward = false;
        }

        /// <summary>
        /// TopScore becomes the weekly record's WeeklyScore; WeeklyRank stays 0, and both reward
        /// flags stay true from the LeagueRankWeek default constructor.
        /// </summary>
        public virtual LeagueRankWeek makeRankWeekFromRankNow()
        {
            LeagueRankWeek Rank = new LeagueRankWeek
                                            (this.LeagueType, this.Id,
                                            this.GId, this.PlayerName, this.LordLevel, this.LordIcon, this.BattlePower, this.TopScore);
            return Rank;

        }
    }

    [System.Serializable]
    public class LeagueRankWeek : SyncInfo
    {
        public LeagueRankWeek()
        {
            LeagueType = 0;//  리그 타입(보스, 매일 1:1 랭킹, 매주1:1 랭킹, 2:FreeOpenEvent에 대상이 되면 넣어주는 리그)
            // Id starts at -1 rather than 0, so a record that was never given an id can be told
            // apart from real ids.
            Id = -1;      // 캐릭터 아이디 
            GId = 0;      // 캐릭터 길드 아이디
            WeeklyScore = 0;  // 주간 점수
            // Both weekly reward flags start as true.
            bWeeklyReward = true; // 주간 보상여부
            bGuildWeeklyReward = true;
        }

        public LeagueRankWeek(byte type, long id) : this()
        {
            LeagueType = type;
            Id = id;
        }

        /// <summary>
        /// Chains through the (type, id) constructor, which itself runs the default constructor, so
        /// the reward flags keep their defaults while the profile and score are filled in.
        /// </summary>
        public LeagueRankWeek(byte type, long id, int gid, string pName, int lv, int icon, int bP, long wScore)
            : this(type, id)
        {
            GId = gid;
            PlayerName = pName;
            LordLevel = lv;
            LordIcon = icon;
            BattlePower = bP;
            WeeklyScore = wScore;
        }


        [LidParam]
        public virtual byte LeagueType { get; set; }		// 리그 타입(보스, 매일 1:1 랭킹, 매주1:1 랭킹, 2:FreeOpenEvent에 대상이 되면 넣어주는 리그)
        [LidParam]
        public virtual long Id { get; set; }		// 캐릭터 아이디
        [LidParam]
        public virtual int GId { get; set; }		// 캐릭터 길드 아이디
        [LidParam]
        public virtual string PlayerName { get; set; }	// 캐릭터 이름
        [LidParam]
        public virtual int LordLevel { get; set; }	// 캐릭터 레벨
        [LidParam]
        public virtual int LordIcon { get; set; }	// 캐릭터 아이콘
        [LidParam]
        public virtual int BattlePower { get; set; }	// 캐릭터 공격력
        [LidParam]
        public virtual int WeeklyRank { get; set; }	// (주간)리그순위
        [LidParam]
        public virtual long WeeklyScore { get; set; }	// (주간)점수
        [LidParam]
        public virtual bool bWeeklyReward { get; set; }	// 주간 보상여부

        [LidParam]
        public virtual bool bGuildWeeklyReward { get; set; }

        /// <summary>
        /// Keyed like LeagueRankNow, on Id and LeagueType; score, rank and reward flags are ignored
        /// in the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            LeagueRankWeek temp = (LeagueRankWeek)obj;
            if (temp == null) return false;
            if (this.Id == temp.Id && this.LeagueType == temp.LeagueType)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes "LeagueType|Id", the same fields Equals compares.
            return (this.LeagueType + "|" + this.Id).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log("== League [" + LeagueType + "] (ID : " + Id + ") ==");
            DBG.Log("== GID : " + GId);
            DBG.Log("== PlayerName : " + PlayerName);
            DBG.Log("== LordLevel : " + LordLevel);
            DBG.Log("== LordIcon : " + LordIcon);
            DBG.Log("== BattlePower : " + BattlePower);
            DBG.Log("== TopScore : " + WeeklyScore);
            DBG.Log("== Reward : " + bWeeklyReward);
        }

        public virtual string getLog()
        {
            return string.Format("LeagueType[{0}][{1}] GID : {2} TopScore : {3} Reward : {4}",
                                LeagueType, Id, GId, WeeklyScore, bWeeklyReward);
        }

    }

    [System.Serializable]
    public class LeagueGuildRankNow : SyncInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LeagueGuildRankNow()
        {
            // LeagueType and GId are left at 0 here; the other constructors set them.
            this.GName = string.Empty;
            this.GMark = 0;
            this.GTopScore = 0;
            this.GTodayScore = 0;
            this.GTopRecordDate = System.DateTime.UtcNow;
        }
        public LeagueGuildRankNow(byte type, int id)
            : this()
        {
            this.LeagueType = type;
            this.GId = id;
        }

        /// <summary>
        /// Adds the guild name and mark on top of the (type, id) constructor, which has already run
        /// the default setup.
        /// </summary>
        public LeagueGuildRankNow(byte type, int id, string gname, int gmark)
            : this(type, id)
        {
            this.GName = gname;
            this.GMark = gmark;
        }

        [LidParam]
        public virtual byte LeagueType { get; set; }		// 리그 타입(보스토벌, 매일 1:1랭킹, 매주1:1랭킹, 오픈대전랭킹)
        [LidParam]
        public virtual int GId { get; set; }		// 캐릭터 길드 아이디
        [LidParam]
        public virtual string GName { get; set; }	// 캐릭터 길드 이름
        [LidParam]
        public virtual int GMark { get; set; }	// 캐릭터 길드 마크
        [LidParam]
        public virtual long GTopScore { get; set; }	// 기록 점수
        [LidParam]
        public virtual long GTodayScore { get; set; }	// 당일 점수
        [LidParam]
        public virtual System.DateTime GTopRecordDate
        {
            get
            {
                return Common.Util.DateUtil.CheckDate(_GTopRecordDate);
            }
            set
            {
                _GTopRecordDate = Common.Util.DateUtil.CheckDate(value);
            }
        }
        /// <summary>
        /// Backing value for GTopRecordDate, which reads and writes it through DateUtil.CheckDate.
        /// </summary>
        public virtual System.DateTime _GTopRecordDate { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            LeagueGuildRankNow temp = (LeagueGuildRankNow)obj;
            if (temp == null) return false;
            // A guild entry is identified by GId and LeagueType, so each guild appears once per
            // league.
            if (this.GId == temp.GId && this.LeagueType == temp.LeagueType)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes "LeagueType|GId" to match Equals, for example "1|42".
            return (this.LeagueType + "|" + this.GId).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log("== League[" + LeagueType + "]( ID :" + GId + ")==");
            DBG.Log("== GName : " + GName);
            DBG.Log("== GMark : " + GMark);
            DBG.Log("== GTopScore : " + GTopScore);
            DBG.Log("== GTodayScore : " + GTodayScore);
        }

        public virtual string getLog()
        {
            return string.Format("[{0}) GName{1} GMark:{2}] [GTopScore:{3} , GTodayScore:{4}] ", GId, GName, GMark, GTopScore, GTodayScore);
        }

        /// <summary>
        /// Only the daily score resets; GTopScore and GTopRecordDate carry over.
        /// </summary>
        public virtual void DailyReflesh()
        {
            this.GTodayScore = 0;
        }

        /// <summary>
        /// The guild's GTopScore becomes WeeklyScore in the new weekly record, with WeeklyRank left
        /// at 0.
        /// </summary>
        public virtual LeagueGuildRankWeek makeGRankWeekFromRankNow()
        {
            LeagueGuildRankWeek Rank = new LeagueGuildRankWeek
                                            (this.LeagueType, this.GId,
                                            this.GName, this.GMark, this.GTopScore);
            return Rank;

        }
    }

    [System.Serializable]
    public class LeagueGuildRankWeek : SyncInfo
    {
        public LeagueGuildRankWeek()
        {
            LeagueType = 0;//  리그 타입(보스, 매일 1:1 랭킹, 매주1:1 랭킹, 2:FreeOpenEvent에 대상이 되면 넣어주는 리그)
            // GId starts at -1 so an unassigned entry is distinct from any real guild id; GName is
            // not set here and stays null unless a later constructor or setter fills it.
            GId = -1;      // 캐릭터 길드 아이디
            WeeklyScore = 0;  // 주간 점수
        }

        public LeagueGuildRankWeek(byte type, int id) : this()
        {
            LeagueType = type;
            GId = id;
        }

        /// <summary>
        /// Chains through the (type, id) constructor before filling name, mark and score.
        /// </summary>
        public LeagueGuildRankWeek(byte type, int id, string name, int icon, long wScore)
            : this(type, id)
        {
            GName = name;
            GMark = icon;
            WeeklyScore = wScore;

        }


        [LidParam]
        public virtual byte LeagueType { get; set; }		// 리그 타입(보스, 매일1:1랭킹, 매주1:1랭킹, 오픈대전랭킹)
        [LidParam]
        public virtual int GId { get; set; }		// 캐릭터 길드 아이디
        [LidParam]
        public virtual string GName { get; set; }	// 캐릭터 길드 이름
        [LidParam]
        public virtual int GMark { get; set; }	// 캐릭터 길드 마크
        [LidParam]
        public virtual long WeeklyScore { get; set; }	// (주간)점수
        [LidParam]
        public virtual int WeeklyRank { get; set; }	// (주간)리그순위
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            LeagueGuildRankWeek temp = (LeagueGuildRankWeek)obj;
            if (temp == null) return false;
            // Compares only GId and LeagueType, so a guild's score or rank changes do not affect
            // equality.
            if (this.GId == temp.GId && this.LeagueType == temp.LeagueType)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes "LeagueType|GId", matching Equals.
            return (this.LeagueType + "|" + this.GId).GetHashCode();
        }

        /// <summary>
        /// Zeroes the weekly score and rank while keeping the league, guild id, name and mark, so
        /// the same entry can be reused for a new week.
        /// </summary>
        public virtual void ResetRankWeek()
        {
            this.WeeklyScore = 0;
            this.WeeklyRank = 0;
        }

        public virtual void printLog()
        {
            DBG.Log("== League [" + LeagueType + "] (ID : " + GId + ") ==");
            DBG.Log("== GName : " + GName);
            DBG.Log("== GMark : " + GMark);
            DBG.Log("== WeeklyScore : " + WeeklyScore);
            DBG.Log("== WeeklyRank : " + WeeklyRank);


        }

        public virtual string getLog()
        {
            return string.Format("LeagueType[ {0} ][ {1} ] GName : {2} TopScore : {3} ",
                                LeagueType, GId, GName, WeeklyScore);
        }

    }
}
