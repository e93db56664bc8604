using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// The hero story opponent handed over at battle start (sendStartHeroStoryOPR): the team with
    /// its battle stats. Id is the group number of the stage, OwnerId the player whose team it is;
    /// both are 0 when the stage fights its table monsters instead.
    /// </summary>
    public class ArenaStory
    {
        public ArenaStory()
        {
            heroList = new List<ArenaStoryHeroBase>();
        }

        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual long OwnerId { get; set; }

        [LidParam]
        public virtual List<ArenaStoryHeroBase> heroList { get; set; }
    }
}
