using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// A hero of a hero story opponent as the stage list shows it: identity, growth, skills and its
    /// board slot (LocNo 0..8), without battle stats.
    /// </summary>
    public class ArenaStoryHeroDTO
    {
        public ArenaStoryHeroDTO()
        {
            HeroLevel = 1;
            HeroGrade = 1;
            HeroSkill = new List<short>();
        }

        [LidParam]
        public virtual short HeroId { get; set; }

        [LidParam]
        public virtual byte HeroGrade { get; set; }

        [LidParam]
        public virtual byte HeroUpGrade { get; set; }

        [LidParam]
        public virtual short HeroLevel { get; set; }

        [LidParam]
        public virtual byte LocNo { get; set; }

        [LidParam]
        public virtual List<short> HeroSkill { get; set; }
    }
}
