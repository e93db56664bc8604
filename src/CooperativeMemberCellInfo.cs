using FriendSystem;

/// <summary>
/// Scroller row for one friend on the friend list.
/// </summary>
public class CooperativeMemberCellInfo
{
    public MyFriend myFriend;
}
