/*
 * Adds the hero's own Id, battle power and float battle stats to the stage-list hero, each marked
 * LidParam like the inherited fields, so the opponent a fight receives arrives as one object.
 * HeroSkill0 to HeroSkill4 are read-only views over the inherited HeroSkill list, and each asks
 * GetSkill for its position. Battle code can therefore read a fixed five slots whatever length of
 * list the server sent.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// A hero of the hero story opponent the player is about to fight: the stage list fields plus
    /// the battle stats the server computed. Skill slots the list does not reach read as level 1.
    /// </summary>
    public class ArenaStoryHeroBase : ArenaStoryHeroDTO
    {
        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual int BattlePower { get; set; }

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

        public virtual short HeroSkill0 { get { return GetSkill(0); } }
        public virtual short HeroSkill1 { get { return GetSkill(1); } }
        public virtual short HeroSkill2 { get { return GetSkill(2); } }
        public virtual short HeroSkill3 { get { return GetSkill(3); } }
        public virtual short HeroSkill4 { get { return GetSkill(4); } }

        /// <summary>
        /// Returns the entry at idx only when the list exists and is long enough. With HeroSkill =
        /// [3, 5], HeroSkill1 gives 5, while HeroSkill2 gives 1 because Count 2 is not above 2. A
        /// null list gives 1 for every slot.
        /// </summary>
        short GetSkill(int idx)
        {
            if (HeroSkill != null && HeroSkill.Count > idx)
                return HeroSkill[idx];
            return 1;
        }
    }
}
