using Locus.NetMessage;

namespace GuildSystem
{
    /// <summary>
    /// Lightweight copy of a member's display fields, used for the event attendance lists.
    /// </summary>
    public class GuildUserInfoDTO
    {
        public GuildUserInfoDTO()
        {
            
        }
        
        /// <summary> 유저 아이디 </summary>
        [LidParam]
        public virtual long Id { get; set; }

        /// <summary> 유저 닉네임 </summary>
        [LidParam]
        public virtual string PlayerName { get; set; }

        /// <summary> 레벨 </summary>
        [LidParam]
        public virtual int LordLevel { get; set; }

        [LidParam]
        public virtual int LordIcon { get; set; }
    }
}
