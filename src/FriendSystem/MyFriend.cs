/*
 * Extends a friend entry with two timestamps, useTime and sendTime. They are kept when copying
 * from another MyFriend and reset to the current UTC time when copying from any other FriendBase.
 */
using System;
using Common.Util;
using Locus.NetMessage;

namespace FriendSystem
{
    public class MyFriend : FriendBase
    {
		public MyFriend() : base()
		{
		}

		public MyFriend(long Id, long fId) : base(Id, fId)
		{
		}

		/// <summary>
		/// The implicit base() call sets defaults first, then copy overwrites them, taking the
		/// timestamp branch that matches the source's type.
		/// </summary>
		public MyFriend(FriendBase reqFriend)
		{
			copy(reqFriend);
		}
		
		[LidParam]
		public virtual DateTime useTime
		{
			get { return DateUtil.CheckDate(_useTime); }
			set { _useTime = DateUtil.CheckDate(value); }
		}
		public virtual DateTime _useTime { get; set; }
		
		
		[LidParam]
		public virtual DateTime sendTime
		{
			get { return DateUtil.CheckDate(_sendTime); }
			set { _sendTime = DateUtil.CheckDate(value); }
		}
		public virtual DateTime _sendTime { get; set; }

		public override void copy(FriendBase theFriend)
		{
			if (theFriend == null) return;

			base.copy(theFriend);

			MyFriend item = theFriend as MyFriend;

			if (item != null)
			{
				useTime = item.useTime;
				sendTime = item.sendTime;
			}
			else
			{
				useTime = DateTime.UtcNow;
				sendTime = DateTime.UtcNow;
			}
		}
	}


}
