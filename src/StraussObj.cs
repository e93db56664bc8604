/*
 * Battle behaviour for one character. In battle, Start casts a party HP-recovery buff on each
 * living ally, a personal HP buff on itself, and a PASSIVE2 legend buff. Update then runs a
 * 3-second heal tick that draws from straussHp. SkillProcess uses a bullet shooter when one exists
 * for the skill: ATTACK and FINAL fire bullets whose hit callbacks are SetAttackHit and
 * StraussFinal. Otherwise hits are resolved at once, and outside battle the shooter only plays in
 * viewer mode. StraussFinal records the captivated enemies, which ReleaseCaptivate later frees and
 * hits with the final's base damage. OnMove and OnReturn save and restore the position around the
 * AUTO1 approach.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StraussObj : CharObj
{
	/// <summary>
	/// Position saved before the AUTO1 approach and restored by OnReturn or SetTempAuto1Pos.
	/// </summary>
	private Vector3 tempAuto1Pos = Vector3.zero;
	public List<CharObj> bindingList = new List<CharObj> ();
	List<CharObj> captivatedList = new List<CharObj> ();
	/// <summary>
	/// Level passed to every captivate cast. It is set from PASSIVE val[1], and stays 0 when that
	/// passive is not learned.
	/// </summary>
	private float addEffectLv;
	private float healTime;

	// Use this for initialization
	override public void Start ()
	{
		base.Start ();

		if (BattleMgr.s_Instance == null) {
			return;
		}

		StraussLeader ();
		StraussPassive ();
		SetLegendBuff ();
	}

	override public void Update ()
	{
		if (BattleMgr.s_Instance != null) {
			StraussHeal ();
		}
		
		base.Update ();
	}

	#region abstract

	public override void SkillProcess (ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null) {
			return;
		}

		bool status = true;

		if (BattleMgr.s_Instance != null) {
			BulletShooter shooter = null;
			// The shooter is looked up by the type GetShooterTypeBySkill returns. With no shooter,
			// status turns false, which selects immediate hits and lets EffectSkillProcess run at
			// the end.
			if (!shooterDic.TryGetValue (GetShooterTypeBySkill (skill), out shooter)) {
				status = false;
			}
				
			List<CharObj> enemyList = new List<CharObj> (skill.objList);
			if (status) {

				// With a shooter, skill types other than ATTACK and FINAL do nothing here.
				// EffectSkillProcess is also skipped for them, because status stays true.
				switch (skill.m_eSkillType) {
				case eSkillType.ATTACK:
					shooter.ShootBullet (this, skill.targetPos, enemyList, skill, SetAttackHit);
					break;
				case eSkillType.FINAL:
					Vector3 finalTargetPOS = skill.targetPos;
					// A nonzero targetPos on this object takes priority over the skill's own
					// target position.
					if (targetPos != Vector3.zero) {
						finalTargetPOS = targetPos;
					}
					shooter.ShootBulletByPOS (this, finalTargetPOS, enemyList, skill, StraussFinal);
					break;
				}

			} else {
				switch (skill.m_eSkillType) {
				case eSkillType.ATTACK:
					SetAttackHit (enemyList, skill);
					break;
				case eSkillType.AUTO1:
					StraussAuto1 (enemyList, skill);
					break;
				case eSkillType.ACTIVE:
					// ACTIVE hits the characters collected in bindingList instead of the skill's
					// targets. The list is then emptied so the next cast starts fresh.
					SetSkillHit (bindingList, skill);
					bindingList.Clear ();
					break;
				default:
					SetSkillHit (enemyList, skill);
					break;
				}
			}
		} else {
			// In viewer mode only ATTACK and FINAL map to a shooter. Other types look up
			// eShooterType.None, and without a match they fall back to EffectSkillProcess.
			eShooterType shooterType = eShooterType.None;
			switch (skill.m_eSkillType) {
			case eSkillType.ATTACK:
				shooterType = eShooterType.Attack;
				break;
			case eSkillType.FINAL:
				shooterType = eShooterType.Final;
				break;
			}
			BulletShooter shooter = null;
			if (shooterDic.TryGetValue (shooterType, out shooter)) {
				shooter.ShootBulletInViewer (this, null);
			} else {
				status = false;
			}
		}

		if (!status) {
			if (skill == null) {
				return;
			}
			EffectSkillProcess (skill, iEffectIdx);
		}
	}

	void StraussAuto1 (List<CharObj> enemyList, ProtoSkill skill)
	{
		// The steal rate adds skill val[0], the hero's HPSteal and fAddHpSteal; for example, 10 +
		// 5 + 0 gives 15. The amount StealHp actually drains is healed back onto this character.
		float steal = skill.skillinfo.val [0] + baseObj.heroStatus.HPSteal + fAddHpSteal;
		float trueSteal = StealHp (enemyList, skill, steal);
		AddHp (this, trueSteal, 0);
	}

	bool StraussFinal (List<CharObj> enemyList, ProtoSkill skill)
	{
		// Cleared on every final, so ReleaseCaptivate only affects the latest targets.
		captivatedList.Clear ();

		// In a dragon battle the passed list itself is replaced by the first enemy only.
		if (BattleMgr.IsDragonBattle ()) {
			enemyList.Clear();
			enemyList.Add (BattleMgr.s_Instance.m_EnemyCharList [0]);
		}
			
		for (int i = 0; i < enemyList.Count; i++) {
			if (enemyList [i] == null || enemyList [i].IsDead ()) {
				continue;
			}
			if (StraussCaptivateDebuff.CastBuffTo (skill, this, enemyList[i], addEffectLv) != null) {
				captivatedList.Add (enemyList [i]);
			} else if (enemyList [i].bAbyssBoss) {
				captivatedList.Add (enemyList [i]);
			}
		}

		return true;
	}

	/// <summary>
	/// Hits from AUTO1 also try to captivate the target they land on.
	/// </summary>
	public override void SetEffectApply (ProtoSkill hitSkill, CharObj hitTarget)
	{
		if (hitSkill.m_eSkillType == eSkillType.AUTO1) {
			StraussCaptivateDebuff.CastBuffTo (hitSkill, this, hitTarget, addEffectLv);
		}
	}

	/// <summary>
	/// Removes every captivate debuff found on the recorded targets. It then sets the final skill's
	/// tempDamage to val[0] and hits those same targets.
	/// </summary>
	void ReleaseCaptivate ()
	{
		for (int i = 0; i < captivatedList.Count; i++) {
			for (int j = 0; j < captivatedList[i].buffAttrList.Count; j++) {
				if (captivatedList [i].buffAttrList [j] is StraussCaptivateDebuff) {
					StraussCaptivateDebuff straussCaptivateDebuff = captivatedList [i].buffAttrList [j] as StraussCaptivateDebuff;
					straussCaptivateDebuff.RemoveBuff ();
				}
			}
		}
		ProtoSkill skill = baseObj.GetSkill (eSkillType.FINAL);
		skill.skillinfo.tempDamage = skill.skillinfo.val [0];
		SetSkillHit (captivatedList, skill);
	}


	protected override bool OnMove (int idx)
	{
		if (BattleMgr.s_Instance == null) {
			return false;
		}

		// Only move index 0 is changed here, and only after the base move succeeds. It needs the
		// AUTO1 skill to have at least one target.
		if (idx == 0) {
			if (!base.OnMove (idx)) {
				return false;
			}

			ProtoSkill autoSkill = baseObj.GetSkill (eSkillType.AUTO1);
			tempAuto1Pos = gameObject.transform.position;
			float distance = Vector3.Distance (transform.position, autoSkill.objList [0].transform.position);
			if (distance > 1f) {
				// A target more than 1 unit away is closed in on. The character is placed 1 unit
				// back from the target along its own current facing, then turned toward the
				// target.
				gameObject.transform.position = autoSkill.objList [0].transform.position - (gameObject.transform.forward * 1f);
			}
			gameObject.transform.LookAt (autoSkill.objList [0].transform);
			m_MainTarget = autoSkill.objList [0];
		}
		return true;
	}
	protected override void OnReturn (int idx)
	{
		if (BattleMgr.s_Instance == null) {
			return;
		}

		// Undoes the index-0 move by returning to the saved position and facing the main target,
		// if there is one.
		if (idx == 0) {
			gameObject.transform.position = tempAuto1Pos;
			if (m_MainTarget != null) {
				gameObject.transform.LookAt (m_MainTarget.transform);
			}
		}
	}

	/// <summary>
	/// Delayed form of the same position restore.
	/// </summary>
	IEnumerator SetTempAuto1Pos (float time)
	{
		yield return new WaitForSeconds (time);
		gameObject.transform.position = tempAuto1Pos;
	}

	void StraussHeal ()
	{
		// Outside active play, or while a revive target, the timer resets to 0, so the next tick
		// starts a full cycle.
		if (BattleMgr.s_Instance.IsPlaying () == false || IsReviveTarget == true) {
			healTime = 0;
			return;
		}

		bool heal = false;
		// A zero timer restarts at 3 seconds minus this frame. Heal fires on the frame the
		// countdown reaches 0, so a heal comes about every 3 seconds.
		if (healTime > 0) {
			healTime -= Time.deltaTime;
			if (healTime <= 0) {
				heal = true;
				healTime = 0;
			}
		} else {
			healTime = 3;
			healTime -= Time.deltaTime;
		}

		if (heal == true) {
			// Heals the smaller of straussHp and the missing HP. With MaxHp 1000, Hp 700 and a
			// pool of 200, it heals 200 and the pool becomes 0. With a pool of 500, it heals 300
			// and 200 remains.
			if (straussHp > 0 && Hp < MaxHp) {
				float r = MaxHp - Hp;

				if (straussHp - r < 0) {
					SetHeal (this, straussHp, 0);
					straussHp = 0;
				} else {
					SetHeal (this, r, 0);
					straussHp -= r;
				}

				// The HUD tag shows the remaining pool and is removed once the pool is empty.
				if (straussHp <= 0) {
					myHud.RemoveTagText ("straussBlood");
				} else {
					myHud.SetTagText ("straussBlood", straussHp.ToString ());
				}
			}

			// A pool below half of MaxHp sets Heroinfo.bActiveSkill to false. This is checked on
			// every heal tick, even when no HP was restored.
			if (straussHp < MaxHp / 2f) {
				Heroinfo.bActiveSkill = false;
			}
		}
	}

	public void StraussPassive ()
	{
		ProtoSkill passive = baseObj.GetSkill (eSkillType.PASSIVE);
		if (passive == null || !passive.learnSkill) {
			return;
		}

		addEffectLv = passive.skillinfo.val [1];

		StraussPersonalBuff.CastBuffTo (passive, this, this);
	}

	void StraussLeader ()
	{
		ProtoSkill partySkill = baseObj.GetSkill (eSkillType.PARTY);
		if (partySkill == null || !partySkill.learnSkill) {
			return;
		}

		List<CharObj> allyPlayerList = GetAllyPlayerList ();
		for (int i = 0; i < allyPlayerList.Count; ++i) {
			CharObj allyChar = allyPlayerList [i];
			if (allyChar == null || allyChar.IsDead ()) {
				continue;
			}
			StraussPartyBuff.CastBuffTo (partySkill, this, allyChar);
		}
	}

	void SetLegendBuff ()
	{
		ProtoSkill passive2Skill = baseObj.GetSkill (eSkillType.PASSIVE2);
		if (passive2Skill == null || !passive2Skill.learnSkill) {
			return;
		}
		StraussLegendBuff.CastBuffTo (passive2Skill, this, this);
	}

	#endregion
}

/// <summary>
/// Party buff that adds to fIncHpRecoverByParty through CompareAfterApply. It returns null when
/// that comparison does not apply it.
/// </summary>
[System.Serializable]
class StraussPartyBuff : AllTypePartyBuff
{

	private StraussPartyBuff (ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base (_skill, _caster, _effectTarget)
	{
	}

	public static StraussPartyBuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		StraussPartyBuff skillBuff = new StraussPartyBuff (skill, buffCaster, effectedTarget);

		if (!skillBuff.CompareAfterApply (skill, effectedTarget, ref effectedTarget.fIncHpRecoverByParty)) {
			return null;
		}
		return skillBuff;
	}
}

/// <summary>
/// The personal buff's constructor adds mf_Value1 to both MaxHp and Hp, so the missing amount is
/// unchanged: 800/1000 with 200 becomes 1000/1200.
/// </summary>
[System.Serializable]
public class StraussPersonalBuff: iBuffAttribute,
	iBuff {

	private int _index = 1;

	public int BuffIndex {
		get {
			return _index;
		}
	}

	protected StraussPersonalBuff (ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base (_skill, _Caster, _attacedChar)
	{
		effectedTarget.MaxHp += buffData.mf_Value1;
		effectedTarget.Hp += buffData.mf_Value1;
		isPermanent = false;
	}

	public static StraussPersonalBuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if (effectedTarget == null || effectedTarget.IsDead ()) {
			return null;
		}

		StraussPersonalBuff skillBuff = new StraussPersonalBuff (skill, buffCaster, effectedTarget);

		if (BuffCastChecker.IsDeniedCastBuff (skillBuff, effectedTarget)) {
			return null;
		}

		effectedTarget.AddBuffAttr (skillBuff);
		return skillBuff;
	}
}
