/*
 * Holds one friend entry keyed by the pair Id and fId, with a name, level, last-connection time
 * and a loose object array, moreInfo, whose slot 0 carries LordIcon through GetParam and SetParam.
 * Copying shares the source's moreInfo instance, and equality and hashing use only the key pair.
 */
using System;
using Common.Util;
using Locus.NetMessage;

namespace FriendSystem
{
	public class FriendBase : SyncInfo
	{
		public FriendBase()
		{
			conTime = DateTime.UtcNow;
			moreInfo = new ObjectArrayParam();		
		}

		public FriendBase(long Id, long fId) : this()
		{
			this.Id = Id;
			this.fId = fId;
		}

		/// <summary>
		/// Skips the default constructor's setup; every field comes from copy, so a null source
		/// leaves conTime at its default and moreInfo null.
		/// </summary>
		public FriendBase(FriendBase theFriend)
		{
			copy(theFriend);
		}

		[LidParam]
		public virtual long Id    // 친구의 DB Id
		{
			get;
			set;
		}

		[LidParam]
		public virtual long fId    // 친구의 Server Id
		{
			get;
			set;
		}
		
		[LidParam]
		public virtual String GName
		{
			get;
			set;
		}
		
		[LidParam]
		public virtual String fName
		{
			get;
			set;
		}
		
		[LidParam]
		public virtual int level
		{
			get;
			set;
		}
		
		[LidParam]
		public virtual DateTime conTime
		{
			get { return DateUtil.CheckDate(_conTime); }
			set { _conTime = DateUtil.CheckDate(value); }
		}
		public virtual DateTime _conTime { get; set; }
		
		[LidParam]
		public virtual ObjectArrayParam moreInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Stored as slot 0 of moreInfo; an absent slot reads as 0, and the getter's cast expects
		/// the slot to hold a boxed int.
		/// </summary>
		public virtual int LordIcon
		{
			get { return (int)GetParam(0); }
			set { SetParam(0, value); }
		}

		public virtual object GetParam(int idx)
		{
			if (moreInfo == null || moreInfo.data == null || moreInfo.data.Length <= idx)
				return 0;

			return moreInfo.data[idx];
		}

		/// <summary>
		/// Creates an array of idx + 1 slots when none exists, or grows a shorter one to idx + 1
		/// while keeping existing entries; e.g. length 1 and idx 3 gives length 4 with slots 1 and
		/// 2 null.
		/// </summary>
		public virtual void SetParam(int idx, object val)
		{
			if (moreInfo == null || moreInfo.data == null)
				moreInfo = new ObjectArrayParam(new object[idx + 1]);

			if (moreInfo.data.Length <= idx)
			{
				object[] data = moreInfo.data;
				Array.Resize(ref data, idx + 1);
				moreInfo.data = data;
				moreInfo.count = idx + 1;
			}

			moreInfo.data[idx] = val;
		}

		public virtual void copy(FriendBase theFriend)
		{
			if (theFriend == null) return;

			this.Id = theFriend.Id;
			this.fId = theFriend.fId;
			this.GName = theFriend.GName;
			this.fName = theFriend.fName;
			this.level = theFriend.level;
			// LordIcon is written into this object's current moreInfo, which is then replaced by
			// the source's own instance, so both objects end up sharing one array.
			this.LordIcon = theFriend.LordIcon;

			this.conTime = theFriend.conTime;
			this.moreInfo = theFriend.moreInfo ;
		}
		
		public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

			FriendBase item = obj as FriendBase;

            if (item == null)
                return false;

			if (this.Id == item.Id && this.fId == item.fId)
				return true;
			else
				return false;
        }

        public override int GetHashCode()
        {
			// Hashes the text "Id|fId" so it agrees with the two-field Equals.
			return (this.Id + "|" + this.fId).GetHashCode();
        }

		public virtual void printLog()
		{
			DBG.Log(" --- Friend (" + fId + ") ---");
			if (Id != 0)
				DBG.Log("Id : " + Id);
			DBG.Log("fId : " + fId);
			DBG.Log("gName : " + GName);
			DBG.Log("fName : " + fName);
			DBG.Log("level : " + level);

			if (moreInfo == null)
			{
				DBG.Log("friendRunTimeObj is NULL");
				return;
			}
			// Walks moreInfo.count entries rather than data.Length.
			for (int i = 0; i < moreInfo.count; ++i)
			{
				DBG.Log("objType[" + moreInfo.data[i].GetType().ToString() + "], objVal[" + i + "] : " + moreInfo.data[i].ToString());
			}
		}

		/// <summary>
		/// Runs the supplied sync function on this entry and returns its result unchanged.
		/// </summary>
		public virtual bool SetFriendSyncDelegate(Func<FriendBase, bool> syncFunc)
		{
			return syncFunc(this);
		}
	}
}
