using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// A player's arena record: the owner's public face (filled by IArenaUser.SyncMyInfoToArena),
    /// the rank (0 while not ranked), the defence team and the challenge state. Opponent lists,
    /// the ranker list and the player's own record all use this class.
    /// </summary>
    public class Arena : SyncInfo
    {
        public Arena()
        {
            PlayerName = string.Empty;
            heroList = new List<ArenaHero>();
            bNotRanked = true;
            CoolTime = DateTime.UtcNow;
            LockTime = DateTime.MinValue;
        }

        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual string PlayerName { get; set; }

        [LidParam]
        public virtual int LordLevel { get; set; }

        [LidParam]
        public virtual int LordIcon { get; set; }

        /// <summary>1 is the top; 0 means not ranked.</summary>
        [LidParam]
        public virtual int Rank { get; set; }

        /// <summary>Total battle power of the defence team.</summary>
        [LidParam]
        public virtual int BattlePower { get; set; }

        /// <summary>True until the player's first ranked win.</summary>
        [LidParam]
        public virtual bool bNotRanked { get; set; }

        /// <summary>Challenges used today (the daily limit is 5).</summary>
        [LidParam]
        public virtual byte PlayCount { get; set; }

        /// <summary>Seconds until the challenge count refills.</summary>
        [LidParam]
        public virtual float RemainTime { get; set; }

        /// <summary>Server time the next challenge may start.</summary>
        [LidParam]
        public virtual DateTime CoolTime { get; set; }

        /// <summary>Server time up to which the record is locked by a battle in progress.</summary>
        [LidParam]
        public virtual DateTime LockTime { get; set; }

        /// <summary>The defence team, up to six heroes placed by LocNo.</summary>
        [LidParam]
        public virtual List<ArenaHero> heroList { get; set; }

        /// <summary>
        /// True while another battle holds the record: nobody may attack it and its owner may not
        /// change the defence team.
        /// </summary>
        public virtual bool IsLocked()
        {
            return LockTime > DateTime.UtcNow;
        }
    }
}
