using System;
using UnityEngine;

/// <summary>
/// A party (leader) buff for allies of every race: CompareAfterApply puts the party skill's
/// value (val[0]) into one of the ally's ...ByParty stats when it is larger than what the stat
/// already holds, so the strongest party buff on a stat wins and they do not add up. The race
/// party buffs derive from it and only reach allies of their race.
/// </summary>
[Serializable]
public class AllTypePartyBuff : iBuffAttribute, iPartyBuffAttr
{
	public AllTypePartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		isPermanent = true;
	}

	/// <summary>
	/// The race the buff reaches; All reaches every ally.
	/// </summary>
	protected virtual eHeroRace TargetRace
	{
		get
		{
			return eHeroRace.All;
		}
	}

	public bool isPartyBuff
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Whether attachedChar is of the race the buff reaches.
	/// </summary>
	protected bool IsTargetRace(CharObj attachedChar)
	{
		if (attachedChar == null || attachedChar.baseObj == null)
		{
			return false;
		}
		return TargetRace == eHeroRace.All || attachedChar.baseObj.m_eHeroRace == TargetRace;
	}

	/// <summary>
	/// Puts the party skill's value into effectStatus when attachedChar is of the buff's race and
	/// the value is larger than effectStatus; returns whether it did.
	/// </summary>
	public bool CompareAfterApply(ProtoSkill skill, CharObj attachedChar, ref float effectStatus)
	{
		if (skill == null || skill.skillinfo == null || !IsTargetRace(attachedChar))
		{
			return false;
		}
		return Apply(attachedChar, new BuffData(skill, null).mf_Value1, ref effectStatus);
	}

	/// <summary>
	/// Puts ratio percent of baseValue into effectStatus when that is above zero and larger than
	/// effectStatus; returns whether it did.
	/// </summary>
	public bool CompareAfterApply(float ratio, CharObj attachedChar, float baseValue, ref float effectStatus)
	{
		if (!IsTargetRace(attachedChar))
		{
			return false;
		}
		return Apply(attachedChar, baseValue * (ratio / 100f), ref effectStatus);
	}

	private bool Apply(CharObj attachedChar, float value, ref float effectStatus)
	{
		if (value <= 0f || value <= effectStatus)
		{
			return false;
		}
		effectStatus = value;
		DBG.Log(string.Format("[Battle] party buff {0} gives {1} +{2:0.##}", GetType().Name, attachedChar.name, value));
		return true;
	}
}
