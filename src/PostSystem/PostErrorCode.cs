/*
 * Result codes for mail and coupon actions. Ok is 0, and the failures start at 4.
 */
namespace PostSystem
{
    public enum PostErrorCode
    {
        Ok = 0,
        NotExistAttach = 4,
        NotExistPost = 5,
        NotExist = 6,
        Expired = 7,
        MaxPostAttach = 8,
        AlreadyTaken = 9,
        AlreadyDeleted = 10,
        TakePostFail = 11,
        HavePostAttach = 12,
        MaxFriendShip = 13,
        /// <summary>
        /// Coupon results take the values 21 to 25, and Duplicate stands alone at 99.
        /// </summary>
        CouponNotExist = 21,
        CouponAlreadyUsed = 22,
        CouponTypeAlreadyUsed = 23,
        CouponEventNotExist = 24,
        CouponEventExpired = 25,
        Duplicate = 99,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
    }
}
