/*
 * A companion-hero record that adds the owner's name, lord level, a friend flag and a time to
 * CompanionHeroBase, each property tagged with LidParam.
 */
using System;
using Locus.NetMessage;

namespace FriendSystem
{
    public class CompanionHero : CompanionHeroBase
    {
        /// <summary>
        /// New instances start as not-a-friend, with BringTime set to the current UTC time.
        /// </summary>
        public CompanionHero()
        {
            bIsFriend = false;

            BringTime = DateTime.UtcNow;
        }

        #region For Sniffing
        [LidParam]
        public virtual string PlayerName { get; set; }
        [LidParam]
        public virtual int LordLevel { get; set; }
        [LidParam]
        public virtual bool bIsFriend { get; set; }
        [LidParam]
        public virtual DateTime BringTime { get; set; }
        #endregion    
    }

}
