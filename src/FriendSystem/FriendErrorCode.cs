/*
 * Result codes for friend and gift actions. Ok is 0, and the values from 1 to 16 are friend cases.
 */
namespace FriendSystem
{
    public enum FriendErrorCode
    {
        Ok = 0,
        AlreadyFriend = 1,
        NotFriend = 2,
        NotReqFriend = 3,
        MaxDelCount = 4,
        CantDoItForMe = 5,
        NotExist = 6,
        AlreadyHave = 7,
        MaxFriendMine = 8,
        MaxFriendOthers = 9,
        AlreadyDeleted = 10,
        TakeGiftFail = 11,
        MaxRequestFriend = 12,
        TooShortTerm = 13,
        NotExistGift = 14,
        MaxFriendShip = 15,
        SendGiftFail = 16,
        /// <summary>
        /// The values 102 to 125 match DBError, ServerError, InitRestart and None in the guild,
        /// island, league, personal boss, post and rank event codes.
        /// </summary>
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
    }
}
