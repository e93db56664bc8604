using System;
using UnityEngine;

/// <summary>
/// Gives a fighter's basic attack a crowd-control rider: each basic hit has percent chance to put
/// ccType on the target for durationTime seconds, at the attacker's hero level. It registers
/// itself with the CharObj on the same object (SetBasicAttackCC), which calls SetEffect on hits.
/// </summary>
public class OnAttackController : MonoBehaviour
{
	public BasicCCType ccType = BasicCCType.None;

	/// <summary>
	/// Seconds the control lasts.
	/// </summary>
	public float durationTime = 5f;

	/// <summary>
	/// Chance per basic hit, in percent.
	/// </summary>
	public float percent = 50f;

	private void Start()
	{
		SendMessage("SetBasicAttackCC", this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Rolls the chance and puts the control on hitTarget.
	/// </summary>
	public void SetEffect(CharObj attacker, CharObj hitTarget)
	{
		if (ccType == BasicCCType.None || attacker == null || !CharObj.IsActiveChar(hitTarget))
		{
			return;
		}
		if (percent < UnityEngine.Random.Range(0f, 100f))
		{
			return;
		}
		ProtoSkill skill = attacker.baseObj.attackSlot;
		float level = attacker.baseObj.m_iHeroLevel;
		switch (ccType)
		{
		case BasicCCType.Stun:
			Cast(new BasicStun(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Paralyze:
			Cast(new BasicParalyze(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Freeze:
			Cast(new BasicFreeze(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Silence:
			Cast(new BasicSilence(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Captivate:
			Cast(new BasicCaptivate(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Deportation:
			Cast(new BasicDeportation(skill, attacker, hitTarget), level);
			break;
		case BasicCCType.Bleeding:
			BasicBleeding.CastBuffTo(skill, attacker, hitTarget, attacker.baseObj.heroStatus.AttackDamage, durationTime, level);
			break;
		}
	}

	private void Cast(CrowdControlAttr control, float level)
	{
		control.SetBuffLv(null, level);
		control.lifeTime = durationTime;
		control.vfxLifeTime = durationTime;
		if (control.CheckCrowdControlApply() && control.CheckDispel())
		{
			control.effectedTarget.AddBuffAttr(control);
			IBasicControl basic = control as IBasicControl;
			basic.Draw();
		}
	}

	private interface IBasicControl
	{
		void Draw();
	}

	[Serializable]
	private class BasicStun : StunAttr, IBasicControl
	{
		public BasicStun(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	[Serializable]
	private class BasicParalyze : ParalyzeAttr, IBasicControl
	{
		public BasicParalyze(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	[Serializable]
	private class BasicFreeze : FreezeAttr, IBasicControl
	{
		public BasicFreeze(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	[Serializable]
	private class BasicSilence : SilenceAttr, IBasicControl
	{
		public BasicSilence(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	[Serializable]
	private class BasicCaptivate : CaptivateAttr, IBasicControl
	{
		public BasicCaptivate(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	[Serializable]
	private class BasicDeportation : DeportationAttr, IBasicControl
	{
		public BasicDeportation(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target) { }

		public void Draw() { OnDrawBuff(); }
	}

	/// <summary>
	/// Bleeding from a basic hit: the attacker's attack damage spread over the duration.
	/// </summary>
	[Serializable]
	private class BasicBleeding : DoTAttr, iRemoveAbleBuff
	{
		private BasicBleeding(ProtoSkill skill, CharObj caster, CharObj target) : base(skill, caster, target)
		{
			VFXPath = "Common/Fx_Bleeding";
			vfxLifeTime = 1f;
			isNeedRotation = false;
		}

		public static BasicBleeding CastBuffTo(ProtoSkill skill, CharObj caster, CharObj target, float damage, float time, float level)
		{
			BasicBleeding bleeding = new BasicBleeding(skill, caster, target);
			bleeding.SetDotDamageInfo(skill, damage, time, level);
			if (!bleeding.CheckDispel())
			{
				return null;
			}
			bleeding.OnDrawBuff();
			target.AddBuffAttr(bleeding);
			return bleeding;
		}

		public void RemoveBuff()
		{
			ReleaseBuff();
		}
	}
}
