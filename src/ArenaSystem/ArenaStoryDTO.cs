using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// A hero story opponent as the stage list shows it. Id is the monster group number of the
    /// stage it stands in (SvrHeroStory.GroupNo); PlayerName names the player whose team it is.
    /// </summary>
    public class ArenaStoryDTO
    {
        public ArenaStoryDTO()
        {
            PlayerName = string.Empty;
            heroList = new List<ArenaStoryHeroDTO>();
        }

        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual string PlayerName { get; set; }

        [LidParam]
        public virtual int BattlePower { get; set; }

        [LidParam]
        public virtual List<ArenaStoryHeroDTO> heroList { get; set; }
    }
}
