/*
 * Defines a rank-event record keyed by user id and a comparer that orders such records for a
 * ranking: higher rankScore first, ties broken by the earlier date. The record's date passes
 * through DateUtil.CheckDate on both write and read, while the comparer reads the stored
 * _recentlyDate directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Util;
using System.Collections;
using System;
using Locus.NetMessage;

namespace RankEventSystem
{
	public class RankEventRecordComparer : Comparer<RankEventRecord>
	{
		/// <summary>
		/// Returns -1 when x should come first. Scores of 500 and 300 put the 500 record first. Two
		/// records at 500 put the one with the earlier _recentlyDate first, and equal score and
		/// date give 0.
		/// </summary>
		public override int Compare(RankEventRecord x, RankEventRecord y)
		{
			if (x.rankScore > y.rankScore)
			{
				return -1;
			}
			else if (x.rankScore == y.rankScore)
			{
				if (x._recentlyDate < y._recentlyDate)		
				{
					return -1;
				}
				else if (x._recentlyDate == y._recentlyDate)
				{
					return 0;
				}
				else
					return 1;
			}

			return 1;
		}
	}

	[System.Serializable]
	public class RankEventRecord : BaseDBInfo
	{
		/// <summary>
		/// Fills every field with a neutral value and stamps recentlyDate with the current UTC time
		/// through its setter.
		/// </summary>
		public RankEventRecord()
		{
			userId = 0;
			rankVal = 0;
			rankScore = 0;
			stageStep = 0;
			rankOldScore = 0;
			boostItemCnt = 0;
			rankRewardRecvedFlag = false;
			gName = string.Empty;
			recentlyDate = DateTime.UtcNow;

			shareData = null;
		}

		public RankEventRecord(long userId)
			: this()
		{
			this.userId = userId;
		}
		
		[LidParam]
		public virtual long userId{ get; set; }
		[LidParam]
		public virtual int stageStep{ get; set; }
		[LidParam]
		public virtual int rankVal{ get; set; }
		[LidParam]
		public virtual long rankScore{ get; set; }
		[LidParam]
		public virtual long rankOldScore{ get; set; }
		[LidParam]
		public virtual int boostItemCnt{ get; set; }
		[LidParam]
		public virtual bool rankRewardRecvedFlag { get; set; }
		[LidParam]
		public virtual string gName { get; set; }
        [LidParam]
		public virtual DateTime recentlyDate {
			get {
				return Common.Util.DateUtil.CheckDate(_recentlyDate, false);
			}
			set {
				_recentlyDate = Common.Util.DateUtil.CheckDate(value, false);
			}
		}
        public virtual DateTime _recentlyDate{ get; set; }

        [LidParam]
		public virtual ShareData shareData { get; set; }
		
		public virtual bool GetRankRewardRecved()
		{
			return rankRewardRecvedFlag;
		}
		
		/// <summary>
		/// Two records are equal when userId, rankScore and rankOldScore all match; the other
		/// fields are ignored.
		/// </summary>
		public override bool Equals (object obj)
		{
			if(obj == null)
				return false;

			RankEventRecord other = obj as RankEventRecord;
			if(other == null)
				return false;

			if (userId == other.userId
				&& rankScore == other.rankScore
				&& rankOldScore == other.rankOldScore)
			{
			    return true;
			}

			return false;
		}
		

		/// <summary>
		/// Hashes userId alone. This stays consistent with Equals because equal records always
		/// share a userId.
		/// </summary>
		public override int GetHashCode ()
		{
			return userId.GetHashCode ();
		}

		public virtual void printLog()
		{
			DBG.Log("== RankEventRecord [Id" + userId + "] ==");
			DBG.Log("== StageStep : " + stageStep);
			DBG.Log("== RankScore : " + rankScore);
			DBG.Log("== RecentlyDate : " + recentlyDate);
			DBG.Log("== rankOldScore : " + rankOldScore);
			DBG.Log("== rankRewardState : " + rankRewardRecvedFlag);
		}
		/// <summary>
		/// Unlike printLog, this prints recentlyDate as a short date, so the time of day is
		/// dropped.
		/// </summary>
		public virtual string getLog()
		{
			return string.Format ("RankEventRecord userId [{0}] stageStep[{1}] rankScore[{2}] recentlyDate [{3}] rankOldScore[{4}] rankRewardRecvedFlag[{5}]", 
			                   userId, stageStep, rankScore, recentlyDate.ToShortDateString(), rankOldScore, rankRewardRecvedFlag);
		}
		
	}
}
