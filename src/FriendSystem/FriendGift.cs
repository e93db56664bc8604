/*
 * Holds one gift record keyed by the pair Id and fId, with the sender's name, a giftVnum value, a
 * sent time and a loose moreInfo array. New records are stamped with the current UTC time, and
 * equality and hashing use only the key pair.
 */
using System;
using Common.Util;
using Locus.NetMessage;

namespace FriendSystem
{
    public class FriendGift : SyncInfo
    {
        public FriendGift()
        {
            moreInfo = new ObjectArrayParam();
            sentDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Chains to the default constructor, so sentDate and an empty moreInfo are set before the
        /// key and giftVnum.
        /// </summary>
        public FriendGift(long Id, long fId, int vnum) : this()
        {
            this.Id = Id;
            this.fId = fId;
			this.giftVnum = vnum;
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
        public virtual String fName
        {
            get;
            set;
        }
        
        [LidParam]
        public virtual int giftVnum
        {
            get;
            set;
        }

		/// <summary>
		/// Both directions pass through DateUtil.CheckDate; the raw value sits in the protected
		/// _sentDate.
		/// </summary>
		[LidParam]
        public virtual DateTime sentDate
        {
            get { return DateUtil.CheckDate(_sentDate); }
            set { _sentDate = DateUtil.CheckDate(value); }
        }
        protected virtual DateTime _sentDate { get; set; }

        [LidParam]
        public virtual ObjectArrayParam moreInfo
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            FriendGift item = obj as FriendGift;

            if (item == null)
                return false;

            if (this.Id == item.Id && this.fId == item.fId)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Hashes the text "Id|fId" to stay consistent with Equals.
            return (this.Id + "|" + this.fId).GetHashCode();
        }

        public virtual void printLog()
        {
            DBG.Log(" --- FriendGift ---");
            DBG.Log("Id : " + Id);
            DBG.Log("fId : " + fId);
            DBG.Log("giftVnum : " + giftVnum);

            if (moreInfo == null)
            {
                DBG.Log("moreInfo is NULL");
                return;
            }
            // Logs moreInfo.count entries with the runtime type of each.
            for (int i = 0; i < moreInfo.count; ++i)
            {
                DBG.Log("objType[" + moreInfo.data[i].GetType().ToString() + "], objVal[" + i + "] : " + moreInfo.data[i].ToString());
            }
        }

        /// <summary>
        /// Hands this record to the supplied action, which may change it in place.
        /// </summary>
        public virtual void SetFriendGiftSyncDelegate(Action<FriendGift> syncFunc)
        {
            syncFunc(this);
        }
    }    
}
