using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects of one skill of a fighter (it sits on the fighter's model, one per skill type):
/// the start effect, the effects of each animation event (eventEffGroup, by event index), the hit
/// effect and the effects its buffs show (BuffEffGroup0). CharObj broadcasts FindEffectPlayer
/// with each skill, and the player of that skill's type hands itself to the skill.
/// </summary>
public class EventEffectPlayer : MonoBehaviour
{
	/// <summary>
	/// The skill type whose effects these are.
	/// </summary>
	public eSkillType skillType = eSkillType.ATTACK;

	public EffectAndPos[] startEffGroup = new EffectAndPos[0];

	/// <summary>
	/// Effects per animation event index.
	/// </summary>
	public EffectAndPos[][] eventEffGroup = new EffectAndPos[0][];

	public EffectAndPos[] hitEffGroup = new EffectAndPos[0];

	/// <summary>
	/// Effects the skill's buffs show on their carriers.
	/// </summary>
	public EffectAndPos[] BuffEffGroup0 = new EffectAndPos[0];

	/// <summary>
	/// The skill that claimed this player (named in the battle log when it starts).
	/// </summary>
	private ProtoSkill claimedSkill;

	/// <summary>
	/// Broadcast by CharObj.InitSkillEffectPlayer: claims the skill when it is of this player's
	/// type.
	/// </summary>
	private void FindEffectPlayer(ProtoSkill skill)
	{
		if (skill != null && skill.m_eSkillType == skillType)
		{
			skill.effectPlayer = this;
			claimedSkill = skill;
		}
	}

	/// <summary>
	/// Effects that start with the skill, on the caster; a skill other than the basic attack is
	/// also written to the battle log.
	/// </summary>
	public void PlayStartEffect(CharObj caster)
	{
		if (skillType != eSkillType.ATTACK && caster != null && claimedSkill != null)
		{
			DBG.Log(string.Format("[Battle] {0} uses {1} ({2})", caster.name, claimedSkill.m_sSkillName, skillType));
		}
		Play(startEffGroup, caster);
	}

	/// <summary>
	/// Effects of animation event idx, on the caster.
	/// </summary>
	public void PlayEventEffect(CharObj caster, int idx)
	{
		if (idx >= 0 && idx < eventEffGroup.Length)
		{
			Play(eventEffGroup[idx], caster);
		}
	}

	/// <summary>
	/// Effects of the skill's strike (animation event idx), on the caster.
	/// </summary>
	public void PlayAttackEffect(CharObj caster, int idx)
	{
		PlayEventEffect(caster, idx);
	}

	/// <summary>
	/// The hit effect, on the target that was hit.
	/// </summary>
	public void PlayHitEffect(CharObj target)
	{
		Play(hitEffGroup, target);
	}

	private static void Play(EffectAndPos[] effects, CharObj target)
	{
		if (effects == null || target == null)
		{
			return;
		}
		for (int i = 0; i < effects.Length; i++)
		{
			EffectAndPos effect = effects[i];
			if (effect == null)
			{
				continue;
			}
			GameObject prefab = effect.preResource;
			if (prefab != null)
			{
				target.CreateVFX(prefab, effect.GetPosition(target), effect.playTime, true);
			}
		}
	}
}
