/*
 * Extends IUser with two methods: one takes a FriendBase and returns a bool, the other takes a
 * FriendGift.
 */
using Common.Database.Vo;

namespace FriendSystem
{
    public interface IFriendUser : IUser
    {
        bool SyncMyInfoToFriend(FriendBase friend);
        void SyncMyInfoToFriendGift(FriendGift gift);
    }
}
