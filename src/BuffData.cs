using System;

/// <summary>
/// The values a buff takes from the skill that cast it: mf_Value1..5 are the skill's val[0..4],
/// time is the skill's buff time, buffType and clearType its buff kind and whether a clear may
/// remove it, attackerLevel the caster's hero level (weighed against a clear's level).
/// </summary>
[Serializable]
public class BuffData
{
	public float mf_Value1;

	public float mf_Value2;

	public float mf_Value3;

	public float mf_Value4;

	public float mf_Value5;

	/// <summary>
	/// A permanent buff survives the end of a round.
	/// </summary>
	public bool mb_Permanent;

	public eBuffType buffType;

	public float time;

	public bool clearType;

	public float attackerLevel;

	public BuffData()
	{
	}

	public BuffData(ProtoSkill skill, CharObj caster)
	{
		if (skill != null && skill.skillinfo != null)
		{
			ProtoSkillInfo info = skill.skillinfo;
			if (info.val != null)
			{
				mf_Value1 = GetVal(info.val, 0);
				mf_Value2 = GetVal(info.val, 1);
				mf_Value3 = GetVal(info.val, 2);
				mf_Value4 = GetVal(info.val, 3);
				mf_Value5 = GetVal(info.val, 4);
			}
			time = info.time;
			buffType = info.buffType;
			clearType = info.clear;
		}
		if (caster != null && caster.baseObj != null)
		{
			attackerLevel = caster.baseObj.m_iHeroLevel;
		}
	}

	/// <summary>
	/// True for a harmful buff (buffType Bad).
	/// </summary>
	public bool mb_IsDeBuff
	{
		get
		{
			return buffType == eBuffType.Bad;
		}
	}

	private static float GetVal(System.Collections.Generic.IList<float> values, int index)
	{
		if (index < values.Count)
		{
			return values[index];
		}
		return 0f;
	}
}
