/*
 * A friend entry type with no fields or behavior beyond FriendBase.
 */
using Locus.NetMessage;

namespace FriendSystem
{
    public class ReqFriend : FriendBase
    {
		public ReqFriend() : base()
		{
		}

		public ReqFriend(long Id, long fId) : base(Id, fId)
		{
		}

		public ReqFriend(FriendBase reqFriend)
		{
			copy(reqFriend);
		}
	}
}
