/*
 * Holds one companion hero's synced record: identity, grade, level, battle power, a set of float
 * combat stats and a list of skill values. Instances are built with defaults, from an Id alone, or
 * as a copy of another, and copy overwrites an existing instance in place. The five HeroSkillN
 * properties are fixed-slot views onto the HeroSkill list through GetData and SetData, which treat
 * a missing slot as 1. Equality and hashing use only Id, so records with different stats still
 * match in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

namespace FriendSystem
{
	[Serializable]
	public class CompanionHeroBase : SyncInfo
	{

		/// <summary>
		/// Level and grade start at 1 and the skill list is empty, so every HeroSkillN read returns
		/// 1 until it is set.
		/// </summary>
		public CompanionHeroBase()
		{
			HeroLevel = 1;
			HeroGrade = 1;
			HeroSkill = new List<short>();
		}

		/// <summary>
		/// Copies each field and gives the copy its own skill list, so later skill edits on either
		/// object do not reach the other.
		/// </summary>
		public CompanionHeroBase(CompanionHeroBase item)
		{
			this.Id = item.Id;
			this.HeroId = item.HeroId;
			this.HeroGrade = item.HeroGrade;
			this.HeroUpGrade = item.HeroUpGrade;
			this.HeroLevel = item.HeroLevel;
			this.BattlePower = item.BattlePower;

			this.HitPoint = item.HitPoint;
			this.AttackDamage = item.AttackDamage;
			this.AbilityPower = item.AbilityPower;
			this.Armor = item.Armor;
			this.Resistance = item.Resistance;

			this.CriticalChance = item.CriticalChance;
			this.CriticalDamage = item.CriticalDamage;
			this.ArmorPenetration = item.ArmorPenetration;
			this.ResistReduction = item.ResistReduction;
			this.HPRecovery = item.HPRecovery;

			this.MPRecovery = item.MPRecovery;
			this.HPSteal = item.HPSteal;
			this.HPGrow = item.HPGrow;
			this.Dodge = item.Dodge;
			this.Hit = item.Hit;

			this.HeroSkill = new List<short>(item.HeroSkill);
		}

		/// <summary>
		/// Leaves HeroSkill null and level and grade at 0; GetData returns 1 for a null list and
		/// SetData creates one on its first write.
		/// </summary>
		public CompanionHeroBase(long id)
		{
			this.Id = id;
		}

		[LidParam]
		public virtual long Id
		{
			get;
			set;
		}

		[LidParam]
		public virtual short HeroId
		{
			get;
			set;
		}

		[LidParam]
		public virtual byte HeroGrade
		{
			get;
			set;
		}

		[LidParam]
		public virtual byte HeroUpGrade
		{
			get;
			set;
		}

		[LidParam]
		public virtual short HeroLevel
		{
			get;
			set;
		}   

		[LidParam]
		public virtual int BattlePower
		{
			get;
			set;
		}                                                                                                                                                                                                                                                                             
							
		[LidParam]
		public virtual float HitPoint
		{
			get;
			set;
		}

		[LidParam]
		public virtual float AttackDamage
		{
			get;
			set;
		}

		[LidParam]
		public virtual float AbilityPower
		{
			get;
			set;
		}

		[LidParam]
		public virtual float Armor
		{
			get;
			set;
		}

		[LidParam]
		public virtual float Resistance
		{
			get;
			set;
		}

		[LidParam]
		public virtual float CriticalChance
		{
			get;
			set;
		}

		[LidParam]
		public virtual float CriticalDamage
		{
			get;
			set;
		}

		[LidParam]
		public virtual float ArmorPenetration
		{
			get;
			set;
		}

		[LidParam]
		public virtual float ResistReduction
		{
			get;
			set;
		}

		[LidParam]
		public virtual float HPRecovery
		{
			get;
			set;
		}

		[LidParam]
		public virtual float MPRecovery
		{
			get;
			set;
		}

		[LidParam]
		public virtual float HPSteal
		{
			get;
			set;
		}

		[LidParam]
		public virtual float HPGrow
		{
			get;
			set;
		}
									
		[LidParam]
		public virtual float Dodge
		{
			get;
			set;
		}

		[LidParam]
		public virtual float Hit
		{
			get;
			set;
		}

		[LidParam]
		public virtual List<short> HeroSkill
		{
			get;
			set;
		}

		/// <summary>
		/// Slot 0 of HeroSkill; reads 1 when the list is shorter, and writes follow SetData's
		/// padding rules.
		/// </summary>
		public virtual short HeroSkill0
		{
			get { return GetData(0); }
			set { SetData(0, value); }
		}
		public virtual short HeroSkill1
		{
			get { return GetData(1); }
			set { SetData(1, value); }
		}
		public virtual short HeroSkill2
		{
			get { return GetData(2); }
			set { SetData(2, value); }
		}
		public virtual short HeroSkill3
		{
			get { return GetData(3); }
			set { SetData(3, value); }
		}
		public virtual short HeroSkill4
		{
			get { return GetData(4); }
			set { SetData(4, value); }
		}

		/// <summary>
		/// Returns the stored value when idx is inside the list, else 1, for a null list as well as
		/// a short one.
		/// </summary>
		private short GetData(int idx)
		{
			if (HeroSkill != null && HeroSkill.Count > idx)
			{
				return HeroSkill[idx];
			}
			return 1;
		}

		private void SetData(int idx, short val)
		{
			if (HeroSkill == null)
				HeroSkill = new List<short>();

			if (HeroSkill.Count <= idx)
			{
				// Writing 0 past the end stores nothing, so that slot still reads back as 1.
				if (val == 0)
					return;

				// Pads the gap with 1s before appending; e.g. with one stored skill, SetData(3, 7)
				// adds 1 at indexes 1 and 2, then 7 at index 3, giving four entries.
				while (HeroSkill.Count <= idx - 1)
				{
					HeroSkill.Add(1);
				}
				HeroSkill.Add(val);
			}
			else
			{
				// Inside the list the value is overwritten, 0 included.
				HeroSkill[idx] = val;
			}
		}


		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			// Any CompanionHeroBase, derived records included, with the same Id is equal to this.
			CompanionHeroBase item = obj as CompanionHeroBase;

			if (item == null)
				return false;

			if (this.Id == item.Id)
				return true;
			else
				return false;
		}

		public override int GetHashCode()
		{
			// Built from Id alone to agree with Equals.
			return this.Id.GetHashCode();
		}
		
		/// <summary>
		/// Overwrites every field from the source; a null source leaves this unchanged. Unlike the
		/// copy constructor, HeroSkill ends up as the same list instance as the source's, so skill
		/// edits through either object show on both.
		/// </summary>
		public virtual void copy(CompanionHeroBase companionHero)
		{
			if (companionHero == null)
				return;

			this.Id = companionHero.Id;
			this.HeroId = companionHero.HeroId;
			this.HeroGrade = companionHero.HeroGrade;
			this.HeroUpGrade = companionHero.HeroUpGrade;
			this.HeroLevel = companionHero.HeroLevel;
			this.BattlePower = companionHero.BattlePower;            

			this.HitPoint = companionHero.HitPoint;
			this.AttackDamage = companionHero.AttackDamage;
			this.AbilityPower = companionHero.AbilityPower;
			this.Armor = companionHero.Armor; Resistance = companionHero.Resistance;
			this.CriticalChance = companionHero.CriticalChance;
			this.CriticalDamage = companionHero.CriticalDamage;
			this.ArmorPenetration = companionHero.ArmorPenetration;
			this.ResistReduction = companionHero.ResistReduction;
			this.HPRecovery = companionHero.HPRecovery;
			this.MPRecovery = companionHero.MPRecovery;
			this.HPSteal = companionHero.HPSteal;

			this.HPGrow = companionHero.HPGrow;
			this.Dodge = companionHero.Dodge;
			this.Hit = companionHero.Hit;

			this.HeroSkill = companionHero.HeroSkill;
		}

		public virtual String getLog()
		{
			// Reports Id, HeroId and the next nine values in declaration order; the stats from
			// CriticalChance on and the skills are left out.
			return String.Format("{0}-HeroId:{1},{2} {3} {4} {5} {6} {7} {8} {9} {10}",
				Id, HeroId, HeroGrade, HeroUpGrade, HeroLevel, BattlePower, HitPoint, AttackDamage, AbilityPower, Armor, Resistance);
		}
	}
}
