/*
 * Defines three serializable records for island stage progress and boss raids, each deriving from
 * SyncInfo and marking its stored members with LidParam. IslandStage tracks one stage by gId,
 * islandNo and stageNo, with its stars and a raw byte state read back as IslandStageState.
 * IslandBoss holds one boss's HP, top damage dealer and timing, while IslandUserBossRecord holds
 * one user's damage and reward state against a boss. Each type builds Equals and GetHashCode from
 * the same key fields, so equal instances hash alike and can serve as dictionary or set keys, and
 * each offers printLog and getLog for debug output.
 */
using Locus.NetMessage;

using UnityEngine;

namespace LeagueSystem
{
    /// <summary>
    /// 상태 알림
    /// </summary>
    [System.Serializable]
    public class IslandStage : SyncInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IslandStage()
        {
            // Every field starts at zero, so a default-built stage has no stars and stageState 0
            // until the server or caller fills it in.
            this.islandNo = 0;
            this.stageNo = 0;
            this.star = 0;
            this.gId = 0;
            this.userId = 0;
            this.stageState = 0;
        }
        /// <summary>
        /// Chains to the default constructor first, so star, userId and stageState stay zero and
        /// only the three key fields are set.
        /// </summary>
        public IslandStage(int islandNo, int stageNo, int gid)
            : this()
        {
            this.islandNo = islandNo;
            this.stageNo = stageNo;
            this.gId = gid;
        }

        [LidParam]
        public virtual int islandNo { get; set; }
        [LidParam]
        public virtual int stageNo { get; set; }
        [LidParam]
        public virtual int star { get; set; }
        [LidParam]
        public virtual int gId { get; set; }

        [LidParam]
        public virtual long userId { get; set; }

        /// <summary>
        /// Kept as a raw byte for syncing; setStageState and getStageState are the typed way in and
        /// out.
        /// </summary>
        [LidParam]
        public virtual byte stageState { get; set; }

        /// <summary>
        /// Identity is gId, islandNo and stageNo only, so two records for the same stage compare
        /// equal even if star, userId or stageState differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            IslandStage temp = (IslandStage)obj;
            if (temp == null) return false;
            if (this.gId == temp.gId && this.islandNo == temp.islandNo &&
                    this.stageNo == temp.stageNo)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes a string of the same three key fields that Equals compares, so equal objects
            // always get equal hashes; the "|" keeps islandNo 1, stageNo 23 ("1|23|...") apart
            // from islandNo 12, stageNo 3 ("12|3|...").
            return (this.islandNo + "|" + this.stageNo + "|" + this.gId).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log("== Island [NO" + islandNo + "] [Stage : " + stageNo + "] ==");
            DBG.Log("== Gid : " + gId);
            DBG.Log("== Star : " + star);

        }

        public virtual string getLog()
        {
            return string.Format("islandNo[{0}] stageNo[{1}] Gid [{2}]",
                islandNo, stageNo, gId);
        }

        public virtual void setStageState(byte state)
        {
            stageState = state;
        }

        /// <summary>
        /// A plain cast from byte, so any stored value comes back as an IslandStageState even if
        /// the enum names no member for it.
        /// </summary>
        public virtual IslandStageState getStageState()
        {
            return (IslandStageState)stageState;
        }
    }

    /// <summary>
    /// 보스 레이드 개별보상 기록
    /// </summary>
    [System.Serializable]
    public class IslandUserBossRecord : SyncInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IslandUserBossRecord()
        {
            this.bossNo = 0;
            this.gId = 0;
            this.userId = 0;
            // Assigns the backing property directly, so this starting value does not go through
            // DateUtil.CheckDate the way the lastAttackDate setter does.
            this._lastAttackDate = System.DateTime.UtcNow;
            this.damage = 0;
            this.attackCnt = 0;
            // A new record starts with the reward marked as receivable.
            this.rewardRecvable = true;
            this._rewardRecvDate = System.DateTime.UtcNow;
        }

        /// <summary>
        /// Runs the default constructor first, then sets the key fields and shareData;
        /// lastAttackDate is assigned through its property here, so this value does pass through
        /// CheckDate.
        /// </summary>
        public IslandUserBossRecord(long bossno, int gid, long userid, ShareData data)
            : this()
        {
            this.bossNo = bossno;
            this.gId = gid;
            this.userId = userid;
            this.damage = 0;
            this.lastAttackDate = System.DateTime.UtcNow;
            this.shareData = data;
        }

        [LidParam]

        public virtual long bossNo { get; set; }
        [LidParam]
        public virtual int gId { get; set; }
        [LidParam]
        public virtual long userId { get; set; }
        [LidParam]
        public virtual long damage { get; set; }
        [LidParam]
        public virtual int attackCnt { get; set; }
        [LidParam]
        public virtual System.DateTime lastAttackDate
        {
            get
            {
                return Common.Util.DateUtil.CheckDate(_lastAttackDate);
            }
            set
            {
                _lastAttackDate = Common.Util.DateUtil.CheckDate(value);
            }
        }
        [LidParam]
        public virtual System.DateTime _lastAttackDate { get; set; }

        [LidParam]
        public virtual bool rewardRecvable { get; set; }
        [LidParam]
        public virtual System.DateTime rewardRecvDate
        {
            get
            {
                return Common.Util.DateUtil.CheckDate(_rewardRecvDate);
            }
            set
            {
                _rewardRecvDate = Common.Util.DateUtil.CheckDate(value);
            }
        }
        [LidParam]
        public virtual System.DateTime _rewardRecvDate { get; set; }

        [LidParam]
        public virtual ShareData shareData { get; set; }

        /// <summary>
        /// A record is identified by gId, bossNo and userId together, so one user's record for a
        /// boss stays distinct from other users' records for the same boss.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            IslandUserBossRecord temp = (IslandUserBossRecord)obj;
            if (temp == null) return false;
            if (this.gId == temp.gId && this.bossNo == temp.bossNo &&
                this.userId == temp.userId)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, joined with "|"; bossNo 5, gId 2, userId 900
            // hashes the string "5|2|900".
            return (this.bossNo + "|" + this.gId + "|" + this.userId).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log("== islandBoss [NO" + bossNo + "] ==");
            DBG.Log("== Gid : " + gId);
            DBG.Log("== userId : " + userId);
            DBG.Log("== damage : " + damage);
            DBG.Log("== lastDamageDate : " + lastAttackDate);
            DBG.Log("== rewardRecvable : " + rewardRecvable);
            DBG.Log("== rewardRecvDate : " + rewardRecvDate);
        }

        public virtual string getLog()
        {
            return string.Format("islandBossNo[{0}] Gid[{1}]userId [{2}] damage[{3}] lastDamageDate[{4}]rewardRecvable [{5}] rewardRecvDate[{6}]",
                bossNo, gId, userId, damage, lastAttackDate, rewardRecvable, rewardRecvDate);
        }
    }

    /// <summary>
    /// 보스 레이드 보스 기록
    /// </summary>
    [System.Serializable]
    public class IslandBoss : SyncInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IslandBoss()
        {
            this.bossNo = 0;
            this.gId = 0;
            this.bossType = 0;
            this.bossRank = 0;
            // Chained assignment sets both bossHP and bossFullHP to 0.
            this.bossFullHP = this.bossHP = 0;
            this.highDamge = 0;
            this.highDamgeUserId = 0;
            // Timeout defaults to five minutes after creation; the parameterized constructor then
            // replaces it with the caller's date.
            this.bossTimeoutDate = System.DateTime.UtcNow.AddMinutes(5);
            this._bossFinishDate = System.DateTime.UtcNow;
            this.bCalculate = false;
        }

       
        /// <summary>
        /// bossNo is not a parameter, so it stays at the default constructor's 0 until assigned
        /// separately.
        /// </summary>
        public IslandBoss(int bossType, int bossRank, int gid, long bossFullHP, long bossHP, System.DateTime bossTimeoutDate)
            : this()
        {
            this.gId = gid;
            this.bossType = bossType;
            this.bossRank = bossRank;
            this.bossFullHP =  bossFullHP;
            this.bossHP = bossHP;
            this.bossTimeoutDate = bossTimeoutDate;
        }

        [LidParam]
        public virtual long bossNo { get; set; }
        [LidParam]
        public virtual int gId { get; set; }
        [LidParam]
        public virtual int bossType { get; set; }
        [LidParam]
        public virtual int bossRank { get; set; }
        [LidParam]
        public virtual long bossFullHP { get; set; }
        [LidParam]
        public virtual long bossHP { get; set; }
        [LidParam]
        public virtual long highDamge { get; set; } // 최고 딜량
        [LidParam]
        public virtual long highDamgeUserId { get; set; }
        [LidParam]
        public virtual System.DateTime bossTimeoutDate { get; set; }
        [LidParam]
        public virtual float timeOutSecound { get; set; }
        [LidParam]
        public virtual System.DateTime bossFinishDate
        {
            get
            {
                return Common.Util.DateUtil.CheckDate(_bossFinishDate);
            }
            set
            {
                _bossFinishDate = Common.Util.DateUtil.CheckDate(value);
            }
        }
        [LidParam]
        public virtual System.DateTime _bossFinishDate { get; set; }

        [LidParam]
        public virtual bool bCalculate { get; set; }

        /// <summary>
        /// bossNo is part of the identity, so two bosses built with the same type, rank and gId
        /// compare equal while both still have bossNo 0, and stop matching once their numbers
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            IslandBoss temp = (IslandBoss)obj;
            if (temp == null) return false;
            if (this.gId == temp.gId && this.bossType == temp.bossType &&
                this.bossRank == temp.bossRank && this.bossNo == temp.bossNo)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same four fields that Equals compares, joined with "|", for example
            // "0|3|1|7" for bossNo 0, bossType 3, bossRank 1, gId 7.
            return (this.bossNo + "|" + this.bossType + "|" + this.bossRank + "|" + this.gId).GetHashCode();
        }
        public virtual void printLog()
        {
            DBG.Log("== islandBoss [NO" + bossNo + "] ==");
            DBG.Log("== Gid : " + gId);
            DBG.Log("== bossRank : " + bossRank);
            DBG.Log("== bossFullHp : " + bossFullHP);
            DBG.Log("== bossHp : " + bossHP);
            DBG.Log("== highDamageUser : " + highDamgeUserId);
            DBG.Log("== bossTimeoutDate : " + bossTimeoutDate);
            DBG.Log("== bossFinishDate : " + bossFinishDate);
        }

        public virtual string getLog()
        {
            // Placeholder {6} is bossFullHP, so the HP shows as current over full; bossHP 300 of
            // 1000 prints "bossHp[300/1000]".
            return string.Format("islandBossNo[{0}] bossHp[{6}/{1}] Gid[{2}]highDamageUser [{3}] bossTimeoutDate[{4}] bossFinishDate[{5}]",
                                bossNo, bossHP, gId, highDamgeUserId, bossTimeoutDate, bossFinishDate, bossFullHP);
        }
    }
}
