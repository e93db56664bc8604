using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// One hero of an arena defence team: who it is, where it stands on the nine-slot board
    /// (LocNo 0..8), its growth and the stats the server computed for it. HeroInfo copies the
    /// identity and growth fields in through SyncMyInfoToArenaHero.
    /// </summary>
    public class ArenaHero : SyncInfo
    {
        public ArenaHero()
        {
            HeroLevel = 1;
            HeroGrade = 1;
            HeroSkill = new List<short>();
        }

        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual short HeroId { get; set; }

        [LidParam]
        public virtual byte HeroGrade { get; set; }

        [LidParam]
        public virtual byte HeroUpGrade { get; set; }

        [LidParam]
        public virtual short HeroLevel { get; set; }

        /// <summary>Board slot, 0..8.</summary>
        [LidParam]
        public virtual byte LocNo { get; set; }

        [LidParam]
        public virtual int BattlePower { get; set; }

        /// <summary>Skill levels by skill slot.</summary>
        [LidParam]
        public virtual List<short> HeroSkill { get; set; }

        [LidParam]
        public virtual float HitPoint { get; set; }

        [LidParam]
        public virtual float AttackDamage { get; set; }

        [LidParam]
        public virtual float AbilityPower { get; set; }

        [LidParam]
        public virtual float Armor { get; set; }

        [LidParam]
        public virtual float Resistance { get; set; }

        [LidParam]
        public virtual float CriticalChance { get; set; }

        [LidParam]
        public virtual float CriticalDamage { get; set; }

        [LidParam]
        public virtual float ArmorPenetration { get; set; }

        [LidParam]
        public virtual float ResistReduction { get; set; }

        [LidParam]
        public virtual float HPRecovery { get; set; }

        [LidParam]
        public virtual float MPRecovery { get; set; }

        [LidParam]
        public virtual float HPSteal { get; set; }

        [LidParam]
        public virtual float HPGrow { get; set; }

        [LidParam]
        public virtual float Dodge { get; set; }

        [LidParam]
        public virtual float Hit { get; set; }

        /// <summary>
        /// Skill levels of slots 0..4. A slot the list does not reach reads as level 1, as in
        /// HeroInfo.
        /// </summary>
        public virtual short HeroSkill0 { get { return GetSkill(0); } }
        public virtual short HeroSkill1 { get { return GetSkill(1); } }
        public virtual short HeroSkill2 { get { return GetSkill(2); } }
        public virtual short HeroSkill3 { get { return GetSkill(3); } }
        public virtual short HeroSkill4 { get { return GetSkill(4); } }

        short GetSkill(int idx)
        {
            if (HeroSkill != null && HeroSkill.Count > idx)
                return HeroSkill[idx];
            return 1;
        }
    }
}
