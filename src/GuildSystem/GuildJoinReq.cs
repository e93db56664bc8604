/*
 * Holds a guild join request as a user id and guild id pair. Equality and hashing both use only
 * these two values, so equal requests collapse into one entry in hashed collections.
 */
using Locus.NetMessage;
using Common.Database.Vo;

namespace GuildSystem
{
    public class GuildJoinReq : SyncInfo
    {
        public GuildJoinReq()
        {
        }

        /// <summary> 유저 아이디 </summary>
        [LidParam]
        public virtual long Id { get; set; }

        /// <summary> 길드 아이디 </summary>
        [LidParam]
        public virtual int GId { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            GuildJoinReq tmp = obj as GuildJoinReq;
            if (tmp == null)
                return false;

            if (Id == tmp.Id && GId == tmp.GId)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // The '|' separator keeps pairs apart: Id 1, GId 23 gives "1|23", while Id 12, GId 3
            // gives "12|3".
            return string.Concat(Id, "|", GId).GetHashCode();
        }
    }

}
