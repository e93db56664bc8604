using System;

/// <summary>
/// The plain fighter AI (a fighter whose object name gives an "..._AI" class uses that instead).
/// OnAttack picks the next skill: the final skill when the fighter fights on its own and its
/// mana is full, the active skill when it is wanted and ready, else the first ready auto skill;
/// with nothing ready it orders nothing and the fighter keeps to basic attacks.
/// </summary>
public class Base_AI
{
	/// <summary>
	/// A new round: the order is cleared.
	/// </summary>
	public virtual sHeroInfo OnRoundInit(sHeroInfo info)
	{
		info.state = AnimState.none;
		info.bActiveSkill = false;
		return info;
	}

	/// <summary>
	/// The fighter was hit; the plain AI keeps its order.
	/// </summary>
	public virtual sHeroInfo OnHit(sHeroInfo info)
	{
		return info;
	}

	/// <summary>
	/// Chooses the next skill for info.heroObj.
	/// </summary>
	public virtual sHeroInfo OnAttack(sHeroInfo info)
	{
		info.state = AnimState.none;
		CharObj hero = info.heroObj;
		if (hero == null || hero.baseObj == null || hero.IsDead())
		{
			return info;
		}
		if (info.autoBattle && IsReady(hero, eSkillType.FINAL) && hero.IsMaxMana())
		{
			info.state = AnimState.skill_final;
			return info;
		}
		if (info.bActiveSkill && IsReady(hero, eSkillType.ACTIVE))
		{
			info.state = AnimState.skill_active;
			return info;
		}
		if (IsReady(hero, eSkillType.AUTO1))
		{
			info.state = AnimState.skill_auto1;
		}
		else if (IsReady(hero, eSkillType.AUTO2))
		{
			info.state = AnimState.skill_auto2;
		}
		else if (IsReady(hero, eSkillType.AUTO3))
		{
			info.state = AnimState.skill_auto3;
		}
		return info;
	}

	/// <summary>
	/// Whether the fighter has learned the skill and its cooldown is over.
	/// </summary>
	protected static bool IsReady(CharObj hero, eSkillType skillType)
	{
		ProtoSkill skill = hero.baseObj.GetSkill(skillType);
		if (skill == null || !skill.learnSkill)
		{
			return false;
		}
		int index = hero.baseObj.GetSkillIndex(skillType);
		if (index < 0 || hero.skillCoolTime == null || index >= hero.skillCoolTime.Length)
		{
			return false;
		}
		return hero.skillCoolTime[index] <= 0f;
	}
}
