using FriendSystem;

/// <summary>
/// Scroller row for one friend request: bRecomCell true is a recommended player the user may ask,
/// false is a request the user received and may accept or reject.
/// </summary>
public class CooperativeRecruitmentCellInfo
{
    public ReqFriend reqFriend;
    public bool bRecomCell;
}
