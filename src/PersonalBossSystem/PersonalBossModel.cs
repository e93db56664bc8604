/*
 * Serializable SyncInfo models for the personal boss feature: finish counts, damage rankings,
 * per-user boss records, attack requests and the bosses themselves. Each class defines equality
 * and hash codes on key fields only. Finish counts and rankings use userId, records and requests
 * use bossNo plus userId, and bosses use bossNo. Two objects with the same key therefore count as
 * duplicates in sets and dictionaries even when their other fields differ. Dates that have not
 * happened yet start at 1900-01-01 UTC. PersonalBoss derives its lifecycle state from HP, end date
 * and reward flag.
 */
using System;
using Common.Util;
using Locus.NetMessage;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PersonalBossSystem
{
    /// <summary>
    /// 개인 보스 클래스 - 마지막 참여자에게 연속 참여한 횟수를 통계로 보여주기 위한 모델 (Server쪽 모델) BOSS101
    /// </summary>
    [Serializable]
    public class PersonalBossFinishCnt : SyncInfo
    {
        public PersonalBossFinishCnt()
        {
            userId = 0;
            finishCnt = 0;
            rewardRecvBitStep = 0;
            rewardRecvableFlag = false;
            // Writes the backing property directly, so the default timestamp does not pass through
            // DateUtil.CheckDate.
            _recentDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Only userId is set, so the other fields keep their type defaults, and _recentDate
        /// becomes DateTime.MinValue rather than now.
        /// </summary>
        public PersonalBossFinishCnt(long id)
        {
            userId = id;
        }

        /// <summary>
        /// Identity is userId alone, so records with different finishCnt values compare equal.
        /// GetHashCode uses the same key.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PersonalBossFinishCnt record = obj as PersonalBossFinishCnt;
            if (record == null)
            {
                return false;
            }
            if (userId == record.userId)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return userId.GetHashCode();
        }

        [LidParam]
        public virtual long userId { get; set; }

        [LidParam]
        public virtual int finishCnt { get; set; }

        [LidParam]
        public virtual int rewardRecvBitStep { get; set; }

        [LidParam]
        public virtual bool rewardRecvableFlag { get; set; }

        [LidParam]
        public virtual DateTime recentDate
        {
            set
            {
                // The value is passed through DateUtil.CheckDate with false on both write and
                // read, so a value stored directly in _recentDate is still run through it when
                // recentDate is read.
                _recentDate = DateUtil.CheckDate(value, false);
            }
            get
            {
                return DateUtil.CheckDate(_recentDate, false);
            }
        }

        /// <summary>DB에서 사용할 recentDate property</summary>
        public virtual DateTime _recentDate { get; set; }

        public virtual void printLog()
        {
            DBG.Log("== UserId:" + userId);
            DBG.Log("== finishCnt:" + finishCnt);
        }

        public virtual String getLog()
        {
            // Builds a two-line text for logs, for example "UserID[42]\nFinishCnt[3]\n".
            return String.Format("UserID[{0}]\nFinishCnt[{1}]\n", userId, finishCnt);
        }
    }

    /// <summary>
    /// 개인보스 랭킹 클래스
    /// </summary>
    [Serializable]
    public class PersonalBossDamageRanking : SyncInfo
    {
        /// <summary>
        /// lastDate is not assigned, so it starts as DateTime.MinValue. The ranking comparer uses
        /// it as the tie-breaker.
        /// </summary>
        public PersonalBossDamageRanking()
        {
            userId = 0;
            totalDamage = 0;
            rewardRecvableFlag = false;
        }

        /// <summary>
        /// Identity is userId alone, matching GetHashCode, so one user's ranking entries collapse
        /// into one in hashed collections.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PersonalBossDamageRanking record = obj as PersonalBossDamageRanking;
            if (record == null)
            {
                return false;
            }
            if (userId == record.userId)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return userId.GetHashCode();
        }

        [LidParam]
        public virtual long userId { get; set; }

        [LidParam]
        public virtual long totalDamage { get; set; }

        [LidParam]
        public virtual DateTime lastDate { get; set; }

        [LidParam]
        public virtual bool rewardRecvableFlag { get; set; }

        /// <summary>
        /// 프린트 로그
        /// </summary>
        public virtual void printLog()
        {
            DBG.Log("== UserId:" + userId);
            DBG.Log("== totalDamage:" + totalDamage);
        }

        /// <summary>
        /// 로그 문장 얻기
        /// </summary>
        /// <returns></returns>
        public virtual String getLog()
        {
            return String.Format("UserID[{0}]\nTotalDamage[{1}]\n", userId, totalDamage);
        }
    }

    /// <summary>
    /// 개인 보스 클래스 - BossNo와 UserId를 복합 Primary Key로 가짐 BOSS102
    /// </summary>
    [Serializable]
    public class PersonalBossRecord : SyncInfo
    {
        /// <summary>
        /// rank is not assigned and stays 0. userShareData starts null.
        /// </summary>
        public PersonalBossRecord()
        {
            userId = 0;
            bossNo = 0;
            totalDamage = 0;
            // 1900-01-01 UTC is the starting value for both lastAttackDate and rewardRecvDate.
            lastAttackDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            rewardRecvDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            userShareData = null;
        }

        /// <summary>
        /// The first attack's damage becomes totalDamage and lastAttackDate is set to now. Reward
        /// time keeps the 1900 starting value.
        /// </summary>
        public PersonalBossRecord(long userId, long bossNo, long attack, ShareData userShareData)
        {
            this.userId = userId;
            this.bossNo = bossNo;
            this.totalDamage = attack;
            this.lastAttackDate = DateTime.UtcNow;
            this.userShareData = userShareData;
            this.rewardRecvDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PersonalBossRecord record = obj as PersonalBossRecord;
            if (record == null)
            {
                return false;
            }
            // The key is composite, so the same user against two different bosses gives two
            // distinct records.
            if (this.bossNo == record.bossNo && this.userId == record.userId)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the text "bossNo|userId". The separator keeps pairs apart that would
            // otherwise concatenate alike: (1, 23) gives "1|23" and (12, 3) gives "12|3".
            return (bossNo + "|" + userId).GetHashCode();
        }

        [LidParam]
        public virtual long userId { get; set; }

        [LidParam]
        public virtual long bossNo { get; set; }

        [LidParam]
        public virtual long totalDamage { get; set; }

        [LidParam]
        public virtual DateTime lastAttackDate { get; set; }

        [LidParam]
        public virtual DateTime rewardRecvDate { get; set; }

        [LidParam]
        public virtual int rank { get; set; }

        [LidParam]
        public virtual ShareData userShareData { get; set; }

        public virtual void printLog()
        {
            DBG.Log("== BossNo[" + bossNo + "]");
            DBG.Log("== UserId:" + userId);
            DBG.Log("== totalDamage:" + totalDamage);
            DBG.Log("== lastAttackDate:" + lastAttackDate);
        }

        public virtual String getLog()
        {
            return String.Format("BossNo[{0}]\nUserID[{1}]\nTotalDamage[{2}]\nLastAttackDate[{3}]\n", bossNo, userId,
                totalDamage, lastAttackDate);
        }
    }

    /// <summary>
    /// 개인 보스 공격용 클래스 BOSS88
    /// </summary>
    [Serializable]
    public class PersonalBossReqInfo : SyncInfo
    {
        public PersonalBossReqInfo()
        {
            this.userId = 0;
            this.bossNo = 0;
        }

        /// <summary>
        /// This is the same composite key that PersonalBossRecord uses, so a request identifies one
        /// user's record for one boss.
        /// </summary>
        public PersonalBossReqInfo(long userId, long bossNo)
        {
            this.userId = userId;
            this.bossNo = bossNo;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PersonalBossReqInfo record = obj as PersonalBossReqInfo;
            if (record == null)
            {
                return false;
            }
            if (this.bossNo == record.bossNo && this.userId == record.userId)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same "bossNo|userId" string hash as PersonalBossRecord, so equal keys in
            // either type hash alike.
            return (bossNo + "|" + userId).GetHashCode();
        }

        [LidParam]
        public virtual long userId { get; set; }

        [LidParam]
        public virtual long bossNo { get; set; }

        public virtual void printLog()
        {
            DBG.Log("== BossNo[" + bossNo + "]\n");
            DBG.Log("== UserId:" + userId);
        }

        /// <summary>
        /// 로그 문장 얻기
        /// </summary>
        /// <returns></returns>
        public virtual String getLog()
        {
            return String.Format("BossNo[{0}]\nUserID[{1}]", bossNo, userId);
        }
    }

    /// <summary>
    /// 개인 보스 클래스
    /// </summary>
    [Serializable]
    public class PersonalBoss : SyncInfo
    {
        /// <summary>
        /// finderData stays null and timeOutSecound stays 0. The end date is set to now, so a boss
        /// built this way with positive HP would already count as timed out.
        /// </summary>
        public PersonalBoss()
        {
            this.bossNo = 0;
            this.finderId = 0;
            // Chained assignment, so both fields in each pair get 0.
            this.bossRank = this.bossType = 0;
            this.bossFullHP = this.bossHP = 0;
            this.bossFinishedDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            this.bossEndDate = DateTime.UtcNow;
            this.sharedFlag = false;
            this.rewardRecvable = false;
        }

        /// <summary>
        /// rewardRecvable and sharedFlag are not set and default to false.
        /// </summary>
        public PersonalBoss(long bossNo, int bossRank, int bossType, long finderId, long hp, DateTime endDate,
            ShareData finderData)
        {
            this.bossNo = bossNo;
            this.bossRank = bossRank;
            this.bossType = bossType;
            this.finderId = finderId;
            // A newly found boss starts at full health, with current and maximum HP both set to
            // hp.
            bossFullHP = bossHP = hp;
            bossEndDate = endDate;
            this.finderData = finderData;
            this.bossFinishedDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PersonalBoss record = obj as PersonalBoss;
            if (record == null)
            {
                return false;
            }
            // Identity is bossNo alone, so snapshots of one boss at different HP compare equal.
            if (this.bossNo == record.bossNo)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return bossNo.GetHashCode();
        }

        [LidParam]
        public virtual long bossNo { get; set; }

        [LidParam]
        public virtual long finderId { get; set; }

        [LidParam]
        public virtual int bossRank { get; set; }

        [LidParam]
        public virtual int bossType { get; set; }

        [LidParam]
        public virtual long bossFullHP { get; set; }

        [LidParam]
        public virtual long bossHP { get; set; }

        [LidParam]
        public virtual DateTime bossEndDate { get; set; }

        [LidParam]
        public virtual DateTime bossFinishedDate { get; set; }

        [LidParam]
        public virtual float timeOutSecound { get; set; }

        [LidParam]
        public virtual bool rewardRecvable { get; set; }

        [LidParam]
        public virtual bool sharedFlag { get; set; }

        [LidParam]
        public virtual ShareData finderData { get; set; }

        public virtual void printLog()
        {
            DBG.Log("== BossNo[" + bossNo + "]==");
            DBG.Log("== FinderId:" + finderId);
            DBG.Log("== BossRank : " + bossRank);
            DBG.Log("== BossType : " + bossType);
            DBG.Log("== FullHP : " + bossFullHP);
            DBG.Log("== HP : " + bossHP);
            DBG.Log("== EndDate : " + bossEndDate);
        }

        /// <summary>
        /// 로그 문장 얻기
        /// </summary>
        /// <returns></returns>
        public virtual String getLog()
        {
            // HP is shown as current/full, for example "BossHP[300/1000]".
            return String.Format("BossNo[{0}]\nFinderID[{1}]\nBossHP[{2}/{3}]\nEndDate[{4}]", bossNo, finderId,
                bossHP, bossFullHP, bossEndDate);
        }

        /// <summary>
        /// 개인보스 상태 얻기
        /// </summary>
        /// <returns></returns>
        public virtual PersonalBossState GetBossState()
        {
            //체력 줄 있으면
            if (bossHP > 0)
            {
                // With HP left, the boss is TIMEOUT once bossEndDate is at or before now, and
                // PLAYABLE otherwise. At HP 0 or below it is FINISHED when rewardRecvable is set,
                // and otherwise CALCULATING. For example, bossHP 0 with rewardRecvable false gives
                // CALCULATING, whatever the end date.
                if (bossEndDate <= DateTime.UtcNow)
                    return PersonalBossState.TIMEOUT; //시간 초과
                return PersonalBossState.PLAYABLE; //바로 공격 가능 
            }
            //결산 끝나서 보상을 받을 수있으면
            if (rewardRecvable)
                return PersonalBossState.FINISHED;

            //결산중
            return PersonalBossState.CALCULATING;
        }
    }
}
