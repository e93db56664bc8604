/*
 * A raid boss dragon whose stage data sets up, in Start, its on-hit crowd control, weakness buffs,
 * breath effects and masteries. Health lives in the long fields bossHp and bossMaxHp, which AddHp,
 * IsDead and IsDeadHp use in place of the base health. GetAbyssAttack chooses attackTarget by
 * propensity and returns a lane from 0 to 2 taken from its z position. GetAbyssAttackTarget only
 * returns that stored target, so it is meaningful only after GetAbyssAttack has run. OnDeathBlow
 * and SkillProcess share cancledBreath, which drops the next breath (FINAL) skill once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonObj : CharObj
{
	/// <summary>
	/// On-hit crowd-control component fetched in Start; SetDragonAttrByStage writes its type,
	/// duration and chance.
	/// </summary>
	private OnAttackController onAttackCon;
	/// <summary>
	/// Chooses the targeting rule in GetAbyssAttack: values 1 to 9 each have a rule. Any other
	/// value leaves attackTarget null and returns lane 0.
	/// </summary>
	private int propensity;
	/// <summary>
	/// Boss health kept as a long. Start seeds it from Hp only when it is not already positive, so
	/// a value set before Start is kept.
	/// </summary>
	public long bossHp;
	public long bossMaxHp;
	public long bossStartHp;
	/// <summary>
	/// Breath effect ids from stage data, applied in list order by SetEffectApply on FINAL hits. A
	/// repeated id is applied once per occurrence, so stacking debuffs gain one stack each time.
	/// </summary>
	public List<int> breathEffectId = new List<int>();
	/// <summary>
	/// Mastery ids are checked with Contains as integer literals matching DragonMasteryType: 1
	/// ContactWeak, 2 Vision, 3 RuneBreaker, 4 InforceScale, 5 Rage.
	/// </summary>
	private List<int> dragonMastery = new List<int>();
	/// <summary>
	/// Set by OnDeathBlow and cleared by SkillProcess when it drops a FINAL skill while
	/// iAbyssTouchGage is 0 or less.
	/// </summary>
	private bool cancledBreath;
	/// <summary>
	/// Cleared and reassigned on every GetAbyssAttack call.
	/// </summary>
	public CharObj attackTarget;

	private enum DragonMasteryType
	{
		ContactWeak = 1,
		Vision,
		RuneBreaker,
		InforceScale,
		Rage
	}

	public override void Start()
	{
		base.Start();
		// Without a BattleMgr the stage lookup is skipped, along with the Hp seeding and
		// onAttackCon.
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		onAttackCon = GetComponent<OnAttackController>();
		AbyssAttrElement abyssAttrElement = null;
		// Abyss and BossRaid index their tables by map index and then stage number, while
		// EventBossRaid always reads the first event entry. Any other stage type passes null,
		// which only clears ccType.
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
		{
			abyssAttrElement = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum];
		}
		else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
		{
			abyssAttrElement = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum];
		}
		else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
		{
			abyssAttrElement = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum];
		}
		SetDragonAttrByStage(abyssAttrElement);
		if (bossHp <= 0)
		{
			bossHp = (long)Hp;
		}
		if (bossMaxHp <= 0)
		{
			bossMaxHp = (long)MaxHp;
		}
	}

	/// <summary>
	/// Applies one stage row. attackEff 1 to 7 picks a crowd-control type with a 5 second duration,
	/// 0 clears it, and other values leave ccType as it was.
	/// </summary>
	private void SetDragonAttrByStage(AbyssAttrElement abyssRound)
	{
		if (abyssRound == null)
		{
			onAttackCon.ccType = BasicCCType.None;
			return;
		}
		propensity = abyssRound.propensity;
		breathEffectId = abyssRound.breathEff;
		dragonMastery = abyssRound.mastery;
		int attackEff = abyssRound.attackEff;
		if (onAttackCon != null)
		{
			switch (attackEff)
			{
			case 0:
				onAttackCon.ccType = BasicCCType.None;
				break;
			case 1:
				onAttackCon.ccType = BasicCCType.Bleeding;
				onAttackCon.durationTime = 5f;
				break;
			case 2:
				onAttackCon.ccType = BasicCCType.Paralyze;
				onAttackCon.durationTime = 5f;
				break;
			case 3:
				onAttackCon.ccType = BasicCCType.Freeze;
				onAttackCon.durationTime = 5f;
				break;
			case 4:
				onAttackCon.ccType = BasicCCType.Deportation;
				onAttackCon.durationTime = 5f;
				break;
			case 5:
				onAttackCon.ccType = BasicCCType.Captivate;
				onAttackCon.durationTime = 5f;
				break;
			case 6:
				onAttackCon.ccType = BasicCCType.Stun;
				onAttackCon.durationTime = 5f;
				break;
			case 7:
				onAttackCon.ccType = BasicCCType.Silence;
				onAttackCon.durationTime = 5f;
				break;
			}
		}
		onAttackCon.percent = 50f;
		// Weakness 1 sets dragonHabitRatio to 30, 3 casts the skill weakness buff, 4 to 7 cast the
		// race weakness and 8 to 9 the attack-type weakness, each passing the code on. Weakness 2
		// and unlisted codes do nothing.
		switch (abyssRound.weakness)
		{
		case 0:
			break;
		case 1:
			dragonHabitRatio = 30f;
			break;
		case 3:
			DragonWeakSkill.CastBuffTo(this);
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			DragonWeakRace.CastBuffTo(this, abyssRound.weakness);
			break;
		case 8:
		case 9:
			DragonWeakAttackType.CastBuffTo(this, abyssRound.weakness);
			break;
		}
		// Mastery 4 sets critical resistance to 90, and mastery 5 doubles the rage gauge's
		// increase ratio for the whole battle.
		if (dragonMastery.Contains(4))
		{
			criticalResistPer = 90f;
		}
		if (dragonMastery.Contains(5))
		{
			BattleMgr.s_Instance.abyssGage.rageIncRatio = 2f;
		}
	}

	/// <summary>
	/// In battle, the skill type selects a bullet shooter. With a shooter only ATTACK acts: it
	/// counts the attack and fires toward skill.targetPos with SetAttackHit as the hit callback,
	/// but only while m_MainTarget is set. Without a shooter, hits are applied at once. Outside
	/// battle, the skill only plays its shooter in the viewer.
	/// </summary>
	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null)
		{
			return;
		}
		bool hasShooter = true;
		if (BattleMgr.s_Instance != null)
		{
			BulletShooter shooter = null;
			if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter))
			{
				hasShooter = false;
			}
			// Works on a copy of the skill's target list, so later changes to skill.objList do not
			// alter the list handed to this hit.
			List<CharObj> objList = new List<CharObj>(skill.objList);
			if (hasShooter)
			{
				switch (skill.m_eSkillType)
				{
				case eSkillType.ATTACK:
					iAbyssAtkCnt++;
					if (m_MainTarget != null)
					{
						shooter.freeAimPos = true;
						shooter.ShootBullet(this, skill.targetPos, objList, skill, SetAttackHit);
					}
					break;
				}
			}
			else
			{
				switch (skill.m_eSkillType)
				{
				case eSkillType.ATTACK:
					SetAttackHit(objList, skill);
					break;
				case eSkillType.FINAL:
					// A breath cancelled by OnDeathBlow is dropped once here, returning before
					// EffectSkillProcess as well. The flag is then cleared so the following breath
					// goes through.
					if (cancledBreath && iAbyssTouchGage <= 0)
					{
						cancledBreath = false;
						return;
					}
					SetSkillHit(objList, skill);
					break;
				default:
					SetSkillHit(objList, skill);
					break;
				}
			}
		}
		else
		{
			eShooterType shooterType = eShooterType.None;
			switch (skill.m_eSkillType)
			{
			case eSkillType.FINAL:
				shooterType = eShooterType.Final;
				break;
			case eSkillType.AUTO1:
				shooterType = eShooterType.Auto1;
				break;
			case eSkillType.AUTO2:
				shooterType = eShooterType.Auto2;
				break;
			case eSkillType.AUTO3:
				shooterType = eShooterType.Auto3;
				break;
			case eSkillType.ATTACK:
				shooterType = eShooterType.Attack;
				break;
			}
			BulletShooter bulletShooter = null;
			if (shooterDic.TryGetValue(shooterType, out bulletShooter))
			{
				bulletShooter.ShootBulletInViewer(this);
			}
			else
			{
				hasShooter = false;
			}
		}
		// Reached on every path except the dropped breath, so effect processing runs even when
		// nothing was fired.
		if (skill != null)
		{
			EffectSkillProcess(skill, iEffectIdx);
		}
	}

	protected override bool CheckDodge(float dodgeValue, float hitValue)
	{
		// With mastery 2 this check always returns false and the base dodge roll is skipped.
		if (dragonMastery.Contains(2))
		{
			return false;
		}
		return base.CheckDodge(dodgeValue, hitValue);
	}

	protected override bool CheckCritical(CharObj hitTarget, float criticalPer)
	{
		// With mastery 1 the result comes only from the negated IsEffectResist(50f); criticalPer
		// and hitTarget are ignored.
		if (dragonMastery.Contains(1))
		{
			return !IsEffectResist(50f);
		}
		return base.CheckCritical(hitTarget, criticalPer);
	}

	/// <summary>
	/// Does nothing while iAbyssTouchGage is above 0. With mastery 3, a passed IsEffectResist(50f)
	/// check flags the breath as cancelled and runs the base death blow; a failed check plays the
	/// rune-break coroutine instead, without the base call or the flag. Without mastery 3 the base
	/// runs and the flag is set.
	/// </summary>
	protected override void OnDeathBlow(int idx)
	{
		if (iAbyssTouchGage > 0)
		{
			return;
		}
		if (dragonMastery.Contains(3))
		{
			if (IsEffectResist(50f))
			{
				cancledBreath = true;
				base.OnDeathBlow(idx);
			}
			else
			{
				StartCoroutine(BattleMgr.s_Instance.abyssGage.PlayRuneBreak());
			}
		}
		else
		{
			base.OnDeathBlow(idx);
			cancledBreath = true;
		}
	}

	/// <summary>
	/// Adds val[0] of the passive skill to one stat chosen by m_iVnum from 4001 to 4005; other
	/// numbers change nothing. 4001 raises MaxHp and Hp by the same amount, so missing health stays
	/// the same.
	/// </summary>
	private void SetDragonPassiveSkill()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null)
		{
			DBG.LogWarning("Not found dragon's passive skill");
			return;
		}
		switch (m_iVnum)
		{
		case 4001:
			MaxHp += skill.skillinfo.val[0];
			Hp += skill.skillinfo.val[0];
			break;
		case 4002:
			fAttackByParty = skill.skillinfo.val[0];
			break;
		case 4003:
			fArmorByParty = skill.skillinfo.val[0];
			break;
		case 4004:
			fResistByParty = skill.skillinfo.val[0];
			break;
		case 4005:
			fAbilityByParty = skill.skillinfo.val[0];
			break;
		}
	}

	public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
	{
		// Breath effects apply only to FINAL hits on an active target. A FINAL hit on an inactive
		// target, and any type other than ATTACK, applies nothing, because the else branch is
		// limited to ATTACK.
		if (IsActiveChar(hitTarget) && hitSkill.m_eSkillType == eSkillType.FINAL)
		{
			int effectIdx = 0;
			while (effectIdx < breathEffectId.Count)
			{
				switch (breathEffectId[effectIdx])
				{
				case 1:
					DragonDecAttackDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 2:
					DragonDecAbilityDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 3:
					DragonDecArmorDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 4:
					DragonDecResistDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 5:
					// Id 5 empties the target's mana instead of adding a buff.
					hitTarget.ManaPoint = 0f;
					break;
				case 6:
					DragonParalyzeDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 7:
					DragonSleepDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 8:
					DragonFreezeDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 9:
					DragonStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
					break;
				case 10:
					for (int i = 0; i < hitTarget.buffAttrList.Count; i++)
					{
						// Id 10 removes only buffs that can be removed and are neither iDebuff
						// instances nor flagged as debuffs in buffData.
						if (hitTarget.buffAttrList[i] as iRemoveAbleBuff == null || hitTarget.buffAttrList[i] as iDebuff != null || hitTarget.buffAttrList[i].buffData.mb_IsDeBuff)
						{
							continue;
						}
						iRemoveAbleBuff removable = hitTarget.buffAttrList[i] as iRemoveAbleBuff;
						removable.RemoveBuff();
					}
					break;
				case 11:
					{
						for (int j = 0; j < hitTarget.buffAttrList.Count; j++)
						{
							if (hitTarget.buffAttrList[j] as ShieldAttr == null)
							{
								continue;
							}
							ShieldAttr shieldAttr = hitTarget.buffAttrList[j] as ShieldAttr;
							if (shieldAttr != null)
							{
								shieldAttr.RemoveBuff();
								// Id 11 removes every shield and shows string 2025 on the shield
								// owner's HUD for each one.
								shieldAttr.effectedTarget.myHud.AddText(Translation.GetStr(2025), Color.white);
							}
						}
						break;
					}
				}
				effectIdx++;
			}
		}
		else if (hitSkill.m_eSkillType == eSkillType.ATTACK)
		{
			base.SetEffectApply(hitSkill, hitTarget);
		}
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Returns the mana actually gained or lost. A dead dragon or grade 0 returns 0 without change.
	/// GStar mode doubles gains.
	/// </summary>
	public override float AddMana(float manaVal, bool show)
	{
		if (IsDead())
		{
			return 0f;
		}
		if (baseObj.m_iGrade == 0)
		{
			return 0f;
		}
		if (BattleMgr.s_Instance.bGStar)
		{
			if (manaVal > 0f)
			{
				manaVal *= 2f;
			}
		}
		if (manaVal > 0f)
		{
			// Gains are clamped to 1% to 20% of max mana before the tutorial cut to a tenth. With
			// a max of 1000, a gain of 500 becomes 200 and a gain of 5 becomes 10.
			manaVal = Mathf.Clamp(manaVal, MaxManaPoint * 0.01f, MaxManaPoint * 0.2f);
			if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
			{
				manaVal *= 0.1f;
			}
		}
		float applied = manaVal;
		ManaPoint += manaVal;
		if (ManaPoint > MaxManaPoint)
		{
			// Overflow reports only the room that was left: with 900 of 1000 and a gain of 200,
			// applied is 1000 - 900 = 100.
			applied = MaxManaPoint - (ManaPoint - manaVal);
			ManaPoint = MaxManaPoint;
		}
		if (ManaPoint < 0f)
		{
			// Underflow reports only what was there: with 30 mana and a change of -50, the point
			// total goes to -20 and applied becomes -50 + 20 = -30.
			applied -= ManaPoint;
			ManaPoint = 0f;
		}
		if (show)
		{
			if (applied < 0f || applied > 0f)
			{
				if ((bool)myHud)
				{
					myHud.AddManaText(applied, Color.blue);
				}
			}
		}
		return applied;
	}

	/// <summary>
	/// Returns the nearest living, non-deported character strictly closer than 999 units, or null
	/// when there is none.
	/// </summary>
	private CharObj FindNearCharacter(List<CharObj> alignCharList)
	{
		CharObj result = null;
		float nearestDistance = 999f;
		for (int i = 0; i < alignCharList.Count; i++)
		{
			float distance = Vector3.Distance(base.transform.position, alignCharList[i].transform.position);
			if (distance < nearestDistance && !alignCharList[i].IsDead() && !alignCharList[i].IsDeportation)
			{
				nearestDistance = distance;
				result = alignCharList[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the character farthest away, with no alive or deportation filter. An empty list, or
	/// all distances at 0, gives null.
	/// </summary>
	private CharObj FindFarCharacter(List<CharObj> alignCharList)
	{
		CharObj result = null;
		float farthestDistance = 0f;
		for (int i = 0; i < alignCharList.Count; i++)
		{
			float distance = Vector3.Distance(base.transform.position, alignCharList[i].transform.position);
			if (distance > farthestDistance)
			{
				farthestDistance = distance;
				result = alignCharList[i];
			}
		}
		return result;
	}

	protected override int GetAbyssAttack()
	{
		attackTarget = null;
		int result = 0;
		// Each case below writes attackTarget and returns its lane, computed from its z position.
		List<CharObj> enemies = GetEnemies();
		switch (propensity)
		{
		case 1:
		{
			List<List<CharObj>> lanes = new List<List<CharObj>>();
			List<CharObj> lane0 = new List<CharObj>();
			List<CharObj> lane1 = new List<CharObj>();
			List<CharObj> lane2 = new List<CharObj>();
			lanes.Add(lane0);
			lanes.Add(lane1);
			lanes.Add(lane2);
			for (int i = 0; i < enemies.Count; i++)
			{
				lanes[GetShootLineNumber(i, enemies[i])].Add(enemies[i]);
			}
			// Picks a random lane until one holds a living, non-deported target; with none in any
			// lane there is no target and lane 0 is kept.
			while (FindNearCharacter(enemies) != null)
			{
				int lane = UnityEngine.Random.Range(0, lanes.Count);
				if (lanes[lane].Count != 0)
				{
					attackTarget = FindNearCharacter(lanes[lane]);
					if (!(attackTarget == null) && !attackTarget.IsDead() && !attackTarget.IsDeportation)
					{
						result = lane;
						break;
					}
				}
			}
			break;
		}
		case 2:
		{
			List<List<CharObj>> lanes = new List<List<CharObj>>();
			List<CharObj> lane0 = new List<CharObj>();
			List<CharObj> lane1 = new List<CharObj>();
			List<CharObj> lane2 = new List<CharObj>();
			lanes.Add(lane0);
			lanes.Add(lane1);
			lanes.Add(lane2);
			for (int j = 0; j < enemies.Count; j++)
			{
				lanes[GetShootLineNumber(j, enemies[j])].Add(enemies[j]);
			}
			// Propensity 2: when lane 1 has a living, non-deported character, a roll of 2 to 9 out
			// of 0 to 9 (80%) attacks the nearest one there. Otherwise it falls back to the
			// random-lane search used by propensity 1.
			int aliveInLane1 = 0;
			for (int k = 0; k < lane1.Count; k++)
			{
				if (lane1[k] != null && !lane1[k].IsDead() && !lane1[k].IsDeportation)
				{
					aliveInLane1++;
				}
			}
			int roll = UnityEngine.Random.Range(0, 10);
			if (0 < aliveInLane1 && roll >= 2)
			{
				// If every lane-1 candidate is 999 or more units away, this is null and lane 0 is
				// returned.
				attackTarget = FindNearCharacter(lane1);
				result = GetShootLineNumber(0, attackTarget);
				break;
			}
			while (FindNearCharacter(enemies) != null)
			{
				int lane = UnityEngine.Random.Range(0, lanes.Count);
				if (lanes[lane].Count != 0)
				{
					attackTarget = FindNearCharacter(lanes[lane]);
					if (!(attackTarget == null) && !attackTarget.IsDead() && !attackTarget.IsDeportation)
					{
						result = lane;
						break;
					}
				}
			}
			break;
		}
		case 3:
			// Propensity 3 attacks the nearest living, non-deported enemy, or returns lane 0 with
			// no target.
			attackTarget = FindNearCharacter(enemies);
			result = GetShootLineNumber(0, attackTarget);
			break;
		case 4:
		{
			// Propensity 4 attacks the living, non-deported enemy with the lowest Hp, skipping
			// summons without bLongTarget. Hp at or above 999999 is never chosen.
			float lowestHp = 999999f;
			int lineIndex = 0;
			for (int l = 0; l < enemies.Count; l++)
			{
				if (enemies[l].IsDead() || enemies[l] == null || enemies[l].IsDeportation)
				{
					continue;
				}
				if (enemies[l].IsSummon() && !enemies[l].summonData.bLongTarget)
				{
					continue;
				}
				if (enemies[l].Hp < lowestHp)
				{
					lowestHp = enemies[l].Hp;
					attackTarget = enemies[l];
					lineIndex = l;
				}
			}
			result = GetShootLineNumber(lineIndex, attackTarget);
			break;
		}
		case 5:
		{
			float nearestDistance = 999f;
			int nearestIndex = -1;
			// Propensities 5 to 9 use a roll of 0 to 8 out of 0 to 9 (90%) to prefer the nearest
			// Human (5), Spirit (6), Beast (7), Devil (8) or Support class (9). If the roll fails
			// or nothing matches, the nearest living, non-deported enemy of any kind is taken,
			// summons included.
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					if (enemies[i].baseObj.m_eHeroRace != eHeroRace.Human)
					{
						continue;
					}
					if (enemies[i].IsSummon() && !enemies[i].summonData.bLongTarget)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			if (nearestIndex == -1)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			result = GetShootLineNumber(nearestIndex, attackTarget);
			break;
		}
		case 6:
		{
			float nearestDistance = 999f;
			int nearestIndex = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					if (enemies[i].baseObj.m_eHeroRace != eHeroRace.Spirit)
					{
						continue;
					}
					if (enemies[i].IsSummon() && !enemies[i].summonData.bLongTarget)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			if (nearestIndex == -1)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			result = GetShootLineNumber(nearestIndex, attackTarget);
			break;
		}
		case 7:
		{
			float nearestDistance = 999f;
			int nearestIndex = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					if (enemies[i].baseObj.m_eHeroRace != eHeroRace.Beast)
					{
						continue;
					}
					if (enemies[i].IsSummon() && !enemies[i].summonData.bLongTarget)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			if (nearestIndex == -1)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			result = GetShootLineNumber(nearestIndex, attackTarget);
			break;
		}
		case 8:
		{
			float nearestDistance = 999f;
			int nearestIndex = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					if (enemies[i].baseObj.m_eHeroRace != eHeroRace.Devil)
					{
						continue;
					}
					if (enemies[i].IsSummon() && !enemies[i].summonData.bLongTarget)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			if (nearestIndex == -1)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					// Unlike propensities 5 to 7, this fallback does not skip deported characters;
					// case 9 below does the same.
					if (enemies[i].IsDead() || enemies[i] == null)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			result = GetShootLineNumber(nearestIndex, attackTarget);
			break;
		}
		case 9:
		{
			float nearestDistance = 999f;
			int nearestIndex = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null || enemies[i].IsDeportation)
					{
						continue;
					}
					if (enemies[i].baseObj.m_eHeroClass != eHeroClass.Support)
					{
						continue;
					}
					if (enemies[i].IsSummon() && !enemies[i].summonData.bLongTarget)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			if (nearestIndex == -1)
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].IsDead() || enemies[i] == null)
					{
						continue;
					}
					float distance = Vector3.Distance(base.transform.position, enemies[i].transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						attackTarget = enemies[i];
						nearestIndex = i;
					}
				}
			}
			result = GetShootLineNumber(nearestIndex, attackTarget);
			break;
		}
		}
		return result;
	}

	public override CharObj GetAbyssAttackTarget()
	{
		return attackTarget;
	}

	/// <summary>
	/// Lanes come from the world z position: z &gt; 1 is lane 0, z &lt; -3 is lane 2, everything
	/// else is lane 1; no target (none living and not deported) is lane 0. targetIndex is not used.
	/// </summary>
	private int GetShootLineNumber(int targetIndex, CharObj target)
	{
		int result = 0;
		if (target == null || target.transform.position.z > 1f)
		{
			result = 0;
		}
		else if (target.transform.position.z < -3f)
		{
			result = 2;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	private List<CharObj> GetEnemies()
	{
		// Starts from the enemy players, then adds summons from the enemy character list not
		// already present. A summon with bSummon set is added only when both bRangeTarget and
		// bShortTarget are true. Non-summons from the character list are not added.
		List<CharObj> enemies = GetEnemyPlayerList();
		List<CharObj> enemyCharList = GetEnemyCharList();
		for (int i = 0; i < enemyCharList.Count; i++)
		{
			if (!enemyCharList[i].IsSummon())
			{
				continue;
			}
			if (!enemies.Contains(enemyCharList[i]))
			{
				if (enemyCharList[i].bSummon && (!enemyCharList[i].summonData.bRangeTarget || !enemyCharList[i].summonData.bShortTarget))
				{
					continue;
				}
				enemies.Add(enemyCharList[i]);
			}
		}
		return enemies;
	}

	/// <summary>
	/// Changes bossHp and returns the amount applied. A dead dragon returns 0 without change.
	/// </summary>
	public override float AddHp(CharObj attacker, float hpVal, float subHpVal = 0f)
	{
		if (IsDead())
		{
			return 0f;
		}
		// With bDamageMinimun, each damage part is capped at 1 point, so -50 becomes -1.
		if (bDamageMinimun)
		{
			if (hpVal < -1f)
			{
				hpVal = -1f;
			}
		}
		if (bDamageMinimun)
		{
			if (subHpVal < -1f)
			{
				subHpVal = -1f;
			}
		}
		if (IsPlayer() && EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
		{
			if (hpVal < 0f)
			{
				hpVal *= 0.1f;
			}
			if (subHpVal < 0f)
			{
				subHpVal *= 0.1f;
			}
		}
		// GStar mode and tutorial players take a tenth of the damage on each part, for example -80
		// becomes -8.
		if (BattleMgr.s_Instance.bGStar && hpVal < 0f)
		{
			hpVal *= 0.1f;
		}
		if (BattleMgr.s_Instance.bGStar && subHpVal < 0f)
		{
			subHpVal *= 0.1f;
		}
		if (attacker != null && hpVal < 0f)
		{
			SetProtectHp(attacker, ref hpVal, ref subHpVal);
		}
		// Both parts are summed and rounded once before being added to bossHp, so -2.4 + -0.3
		// becomes -3.
		float applied = hpVal + subHpVal;
		int rounded = Mathf.RoundToInt(applied);
		bossHp += rounded;
		// A negative total dereferences attacker, so damage must arrive with an attacker. It is
		// recorded for a summon's owner when there is one, otherwise for the attacker.
		if (rounded < 0)
		{
			if (attacker.IsSummon() && attacker.ownerObj != null)
			{
				attacker.ownerObj.activityRecord.HitDamage = rounded;
			}
			else
			{
				attacker.activityRecord.HitDamage = rounded;
			}
		}
		if (hpVal > 0f)
		{
			if (bossHp > bossMaxHp)
			{
				// A heal past the maximum reports only the room left: with a maximum of 1000 and
				// 950 before, a heal of 100 reports 50.
				applied = bossMaxHp - (bossHp - applied);
				if (applied < 0.01f)
				{
					applied = 0f;
				}
				bossHp = bossMaxHp;
			}
			DrawHud(true, hpVal, subHpVal);
		}
		else
		{
			if (bossHp < 0)
			{
				applied -= Hp;
				bossHp = 0L;
			}
			// The critical damage text is chosen by attacker.hasOnCritical. A zero hpVal shows a
			// zero heal whatever subHpVal was.
			if (hpVal < 0f)
			{
				if (attacker.hasOnCritical)
				{
					DrawHud(false, hpVal, subHpVal, true);
				}
				else
				{
					DrawHud(false, hpVal, subHpVal);
				}
			}
			else if (hpVal == 0f)
			{
				DrawHud(true, 0f, 0f);
			}
		}
		return applied;
	}

	public override bool IsDead()
	{
		// bossHp is a long, so this holds for 0 or below. The base health values are not
		// consulted.
		if (bossHp <= 0.001f)
		{
			return true;
		}
		return false;
	}

	public override bool IsDeadHp()
	{
		// Uses the same bossHp test as IsDead.
		if (bossHp <= 0.001f)
		{
			return true;
		}
		return false;
	}
}
