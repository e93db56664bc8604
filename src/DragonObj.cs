using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss dragon for abyss and raid stages. Its health lives in bossHp/bossMaxHp as long values,
/// apart from the base Hp, so IsDead and AddHp read and write the long pool.
/// </summary>
public class DragonObj : CharObj
{
	private OnAttackController onAttackCon;
	private int propensity;
	public long bossHp;
	public long bossMaxHp;
	public long bossStartHp;
	public List<int> breathEffectId = new List<int>();
	private List<int> dragonMastery = new List<int>();
	private bool cancledBreath;
	public CharObj attackTarget;

	private enum DragonMasteryType
	{
		ContactWeak = 1,
		Vision,
		RuneBreaker,
		InforceScale,
		Rage
	}

	/// <summary>
	/// The stage table row is chosen by stage type. Any other stage type leaves the row null, and
	/// the dragon then gets no hit effect at all.
	/// </summary>
	public override void Start()
	{
		base.Start();
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		onAttackCon = GetComponent<OnAttackController>();
		AbyssAttrElement abyssAttrElement = null;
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
			// Event raids always read the first entry of eventBossRaidList, indexed only by stage
			// number.
			abyssAttrElement = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum];
		}
		SetDragonAttrByStage(abyssAttrElement);
		// bossHp and bossMaxHp fall back to the base Hp and MaxHp only while they are still zero
		// or below. Any value assigned before Start is kept.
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
	/// Applies one stage row: propensity picks the targeting mode, breathEff lists the breath
	/// debuffs, mastery lists the mastery ids, attackEff picks the crowd-control type and weakness
	/// picks the weakness buff.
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
		int num = abyssRound.attackEff;
		// attackEff 1 to 7 map to a crowd-control type that lasts 5 seconds. Any code other than 0
		// to 7 leaves the previous ccType in place.
		if (onAttackCon != null)
		{
			switch (num)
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
		// This line runs even when onAttackCon is null, so the OnAttackController component has to
		// be present.
		onAttackCon.percent = 50f;
		// Weakness 2 and any code above 9 match no case and add nothing. Codes 4 to 9 pass the raw
		// code on so the buff can tell the variants apart.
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
		// Mastery ids follow DragonMasteryType: 1 ContactWeak, 2 Vision, 3 RuneBreaker, 4
		// InforceScale, 5 Rage.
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
	/// With no matching shooter, ATTACK hits at once. A FINAL breath that a death blow cancelled
	/// while the touch gauge is zero or below is dropped once, and the flag is cleared.
	/// </summary>
	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null)
		{
			return;
		}
		bool flag = true;
		if (BattleMgr.s_Instance != null)
		{
			BulletShooter value = null;
			if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out value))
			{
				flag = false;
			}
			List<CharObj> objList = new List<CharObj>(skill.objList);
			if (flag)
			{
				switch (skill.m_eSkillType)
				{
				case eSkillType.ATTACK:
					// The abyss attack counter goes up even when there is no main target and no
					// bullet is fired.
					iAbyssAtkCnt++;
					if (m_MainTarget != null)
					{
						value.freeAimPos = true;
						value.ShootBullet(this, skill.targetPos, objList, skill, SetAttackHit);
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
					// Returning here also skips EffectSkillProcess for the cancelled breath.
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
			eShooterType eShooterType = eShooterType.None;
			switch (skill.m_eSkillType)
			{
			case eSkillType.FINAL:
				eShooterType = eShooterType.Final;
				break;
			case eSkillType.AUTO1:
				eShooterType = eShooterType.Auto1;
				break;
			case eSkillType.AUTO2:
				eShooterType = eShooterType.Auto2;
				break;
			case eSkillType.AUTO3:
				eShooterType = eShooterType.Auto3;
				break;
			case eSkillType.ATTACK:
				eShooterType = eShooterType.Attack;
				break;
			}
			BulletShooter bulletShooter = null;
			if (shooterDic.TryGetValue(eShooterType, out bulletShooter))
			{
				bulletShooter.ShootBulletInViewer(this);
			}
			else
			{
				flag = false;
			}
		}
		if (skill != null)
		{
			EffectSkillProcess(skill, iEffectIdx);
		}
	}

	/// <summary>
	/// Vision mastery stops the dragon's own attacks from ever being dodged.
	/// </summary>
	protected override bool CheckDodge(float dodgeValue, float hitValue)
	{
		if (dragonMastery.Contains(2))
		{
			return false;
		}
		return base.CheckDodge(dodgeValue, hitValue);
	}

	/// <summary>
	/// ContactWeak mastery ignores the critical chance passed in and crits unless a 50% resist roll
	/// succeeds.
	/// </summary>
	protected override bool CheckCritical(CharObj hitTarget, float criticalPer)
	{
		if (dragonMastery.Contains(1))
		{
			return !IsEffectResist(50f);
		}
		return base.CheckCritical(hitTarget, criticalPer);
	}

	/// <summary>
	/// Death blows are ignored while the touch gauge is positive. With RuneBreaker, a failed 50%
	/// resist roll plays the rune break instead of the death blow.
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

	/// <summary>
	/// Breath (FINAL) hits on an active target apply every id in breathEffectId in list order.
	/// ATTACK hits fall through to the base handling. Any other skill applies nothing.
	/// </summary>
	public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
	{
		if (IsActiveChar(hitTarget) && hitSkill.m_eSkillType == eSkillType.FINAL)
		{
			int num = 0;
			while (num < breathEffectId.Count)
			{
				switch (breathEffectId[num])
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
					// Breath effect 5 empties the target's mana outright, with no buff.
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
					// Strips only removable non-debuff buffs. The index keeps moving forward, so
					// if RemoveBuff takes an entry out of the list, the entry that slides into its
					// place is skipped.
					for (int i = 0; i < hitTarget.buffAttrList.Count; i++)
					{
						if (hitTarget.buffAttrList[i] as iRemoveAbleBuff == null || hitTarget.buffAttrList[i] as iDebuff != null || hitTarget.buffAttrList[i].buffData.mb_IsDeBuff)
						{
							continue;
						}
						iRemoveAbleBuff iRemoveAbleBuff = hitTarget.buffAttrList[i] as iRemoveAbleBuff;
						iRemoveAbleBuff.RemoveBuff();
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
								shieldAttr.effectedTarget.myHud.AddText(Translation.GetStr(2025), Color.white);
							}
						}
						break;
					}
				}
				num++;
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
	/// Positive mana gain is doubled under bGStar and then clamped to 1%..20% of max mana, so with
	/// max 100 a gain of 50 becomes 20. The tutorial then cuts it to a tenth.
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
			manaVal = Mathf.Clamp(manaVal, MaxManaPoint * 0.01f, MaxManaPoint * 0.2f);
			if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
			{
				manaVal *= 0.1f;
			}
		}
		float num = 0f;
		num = manaVal;
		float num2 = manaVal;
		ManaPoint += num2;
		if (ManaPoint > MaxManaPoint)
		{
			// Returns only the amount actually applied. For example, with 90/100 mana a gain of 20
			// gives back 10.
			num = MaxManaPoint - (ManaPoint - num2);
			ManaPoint = MaxManaPoint;
		}
		if (ManaPoint < 0f)
		{
			num -= ManaPoint;
			ManaPoint = 0f;
		}
		if (show)
		{
			if (num < 0f || num > 0f)
			{
				if ((bool)myHud)
				{
					myHud.AddManaText(num, Color.blue);
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Starts from 999, so a character 999 or more units away is never chosen, and null is
	/// returned.
	/// </summary>
	private CharObj FindNearCharacter(List<CharObj> alignCharList)
	{
		CharObj result = null;
		float num = 999f;
		for (int i = 0; i < alignCharList.Count; i++)
		{
			float num2 = Vector3.Distance(base.transform.position, alignCharList[i].transform.position);
			if (num2 < num && !alignCharList[i].IsDead() && !alignCharList[i].IsDeportation)
			{
				num = num2;
				result = alignCharList[i];
			}
		}
		return result;
	}

	private CharObj FindFarCharacter(List<CharObj> alignCharList)
	{
		CharObj result = null;
		float num = 0f;
		for (int i = 0; i < alignCharList.Count; i++)
		{
			float num2 = Vector3.Distance(base.transform.position, alignCharList[i].transform.position);
			if (num2 > num)
			{
				num = num2;
				result = alignCharList[i];
			}
		}
		return result;
	}

	protected override int GetAbyssAttack()
	{
		attackTarget = null;
		int result = 0;
		List<CharObj> enemies = GetEnemies();
		switch (propensity)
		{
		case 1:
		{
			List<List<CharObj>> list = new List<List<CharObj>>();
			List<CharObj> item = new List<CharObj>();
			List<CharObj> item2 = new List<CharObj>();
			List<CharObj> item3 = new List<CharObj>();
			list.Add(item);
			list.Add(item2);
			list.Add(item3);
			for (int i = 0; i < enemies.Count; i++)
			{
				list[GetShootLineNumber(i, enemies[i])].Add(enemies[i]);
			}
			// Picks a random lane until one holds a living, non-deported target. If no lane has
			// one, this loop never ends.
			while (true)
			{
				int index = UnityEngine.Random.Range(0, list.Count);
				if (list[index].Count != 0)
				{
					attackTarget = FindNearCharacter(list[index]);
					if (!(attackTarget == null) && !attackTarget.IsDead() && !attackTarget.IsDeportation)
					{
						result = index;
						break;
					}
				}
			}
			break;
		}
		case 2:
		{
			List<List<CharObj>> list2 = new List<List<CharObj>>();
			List<CharObj> list = new List<CharObj>();
			List<CharObj> item4 = new List<CharObj>();
			List<CharObj> item5 = new List<CharObj>();
			list2.Add(list);
			list2.Add(item4);
			list2.Add(item5);
			for (int j = 0; j < enemies.Count; j++)
			{
				list2[GetShootLineNumber(j, enemies[j])].Add(enemies[j]);
			}
			int num = 0;
			for (int k = 0; k < item4.Count; k++)
			{
				if (item4[k] != null && !item4[k].IsDead() && !item4[k].IsDeportation)
				{
					num++;
				}
			}
			// When lane 1 holds a living target, it is chosen with an 8 in 10 chance, since
			// Range(0,10) >= 2 covers 2..9.
			int num2 = UnityEngine.Random.Range(0, 10);
			if (0 < num && num2 >= 2)
			{
				attackTarget = FindNearCharacter(item4);
				result = GetShootLineNumber(0, attackTarget);
				break;
			}
			while (true)
			{
				int index2 = UnityEngine.Random.Range(0, list2.Count);
				if (list2[index2].Count != 0)
				{
					attackTarget = FindNearCharacter(list2[index2]);
					if (!(attackTarget == null) && !attackTarget.IsDead() && !attackTarget.IsDeportation)
					{
						result = index2;
						break;
					}
				}
			}
			break;
		}
		case 3:
			attackTarget = FindNearCharacter(enemies);
			result = GetShootLineNumber(0, attackTarget);
			break;
		case 4:
		{
			// Targets the lowest-Hp living enemy. Summons are skipped unless bLongTarget is set.
			float num3 = 999999f;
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
				if (enemies[l].Hp < num3)
				{
					num3 = enemies[l].Hp;
					attackTarget = enemies[l];
					lineIndex = l;
				}
			}
			result = GetShootLineNumber(lineIndex, attackTarget);
			break;
		}
		case 5:
		{
			float num6 = 999f;
			int num7 = -1;
			// Range(0,10) <= 8 gives a 9 in 10 chance to prefer the nearest Human. Otherwise, or
			// when none qualifies, the nearest living enemy is taken.
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int num8 = 0; num8 < enemies.Count; num8++)
				{
					if (enemies[num8].IsDead() || enemies[num8] == null || enemies[num8].IsDeportation)
					{
						continue;
					}
					if (enemies[num8].baseObj.m_eHeroRace != eHeroRace.Human)
					{
						continue;
					}
					if (enemies[num8].IsSummon() && !enemies[num8].summonData.bLongTarget)
					{
						continue;
					}
					float num9 = Vector3.Distance(base.transform.position, enemies[num8].transform.position);
					if (num9 < num6)
					{
						num6 = num9;
						attackTarget = enemies[num8];
						num7 = num8;
					}
				}
			}
			if (num7 == -1)
			{
				for (int num4 = 0; num4 < enemies.Count; num4++)
				{
					if (enemies[num4].IsDead() || enemies[num4] == null || enemies[num4].IsDeportation)
					{
						continue;
					}
					float num5 = Vector3.Distance(base.transform.position, enemies[num4].transform.position);
					if (num5 < num6)
					{
						num6 = num5;
						attackTarget = enemies[num4];
						num7 = num4;
					}
				}
			}
			result = GetShootLineNumber(num7, attackTarget);
			break;
		}
		case 6:
		{
			float num10 = 999f;
			int num11 = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int num12 = 0; num12 < enemies.Count; num12++)
				{
					if (enemies[num12].IsDead() || enemies[num12] == null || enemies[num12].IsDeportation)
					{
						continue;
					}
					if (enemies[num12].baseObj.m_eHeroRace != eHeroRace.Spirit)
					{
						continue;
					}
					if (enemies[num12].IsSummon() && !enemies[num12].summonData.bLongTarget)
					{
						continue;
					}
					float num13 = Vector3.Distance(base.transform.position, enemies[num12].transform.position);
					if (num13 < num10)
					{
						num10 = num13;
						attackTarget = enemies[num12];
						num11 = num12;
					}
				}
			}
			if (num11 == -1)
			{
				for (int num28 = 0; num28 < enemies.Count; num28++)
				{
					if (enemies[num28].IsDead() || enemies[num28] == null || enemies[num28].IsDeportation)
					{
						continue;
					}
					float num29 = Vector3.Distance(base.transform.position, enemies[num28].transform.position);
					if (num29 < num10)
					{
						num10 = num29;
						attackTarget = enemies[num28];
						num11 = num28;
					}
				}
			}
			result = GetShootLineNumber(num11, attackTarget);
			break;
		}
		case 7:
		{
			float num14 = 999f;
			int num15 = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int num16 = 0; num16 < enemies.Count; num16++)
				{
					if (enemies[num16].IsDead() || enemies[num16] == null || enemies[num16].IsDeportation)
					{
						continue;
					}
					if (enemies[num16].baseObj.m_eHeroRace != eHeroRace.Beast)
					{
						continue;
					}
					if (enemies[num16].IsSummon() && !enemies[num16].summonData.bLongTarget)
					{
						continue;
					}
					float num17 = Vector3.Distance(base.transform.position, enemies[num16].transform.position);
					if (num17 < num14)
					{
						num14 = num17;
						attackTarget = enemies[num16];
						num15 = num16;
					}
				}
			}
			if (num15 == -1)
			{
				for (int num30 = 0; num30 < enemies.Count; num30++)
				{
					if (enemies[num30].IsDead() || enemies[num30] == null || enemies[num30].IsDeportation)
					{
						continue;
					}
					float num31 = Vector3.Distance(base.transform.position, enemies[num30].transform.position);
					if (num31 < num14)
					{
						num14 = num31;
						attackTarget = enemies[num30];
						num15 = num30;
					}
				}
			}
			result = GetShootLineNumber(num15, attackTarget);
			break;
		}
		case 8:
		{
			float num18 = 999f;
			int num19 = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int num20 = 0; num20 < enemies.Count; num20++)
				{
					if (enemies[num20].IsDead() || enemies[num20] == null || enemies[num20].IsDeportation)
					{
						continue;
					}
					if (enemies[num20].baseObj.m_eHeroRace != eHeroRace.Devil)
					{
						continue;
					}
					if (enemies[num20].IsSummon() && !enemies[num20].summonData.bLongTarget)
					{
						continue;
					}
					float num21 = Vector3.Distance(base.transform.position, enemies[num20].transform.position);
					if (num21 < num18)
					{
						num18 = num21;
						attackTarget = enemies[num20];
						num19 = num20;
					}
				}
			}
			if (num19 == -1)
			{
				for (int num32 = 0; num32 < enemies.Count; num32++)
				{
					// This fallback pass does not skip deported enemies, unlike the race-based
					// passes.
					if (enemies[num32].IsDead() || enemies[num32] == null)
					{
						continue;
					}
					float num33 = Vector3.Distance(base.transform.position, enemies[num32].transform.position);
					if (num33 < num18)
					{
						num18 = num33;
						attackTarget = enemies[num32];
						num19 = num32;
					}
				}
			}
			result = GetShootLineNumber(num19, attackTarget);
			break;
		}
		case 9:
		{
			float num22 = 999f;
			int num23 = -1;
			if (UnityEngine.Random.Range(0, 10) <= 8)
			{
				for (int num24 = 0; num24 < enemies.Count; num24++)
				{
					if (enemies[num24].IsDead() || enemies[num24] == null || enemies[num24].IsDeportation)
					{
						continue;
					}
					if (enemies[num24].baseObj.m_eHeroClass != eHeroClass.Support)
					{
						continue;
					}
					if (enemies[num24].IsSummon() && !enemies[num24].summonData.bLongTarget)
					{
						continue;
					}
					float num25 = Vector3.Distance(base.transform.position, enemies[num24].transform.position);
					if (num25 < num22)
					{
						num22 = num25;
						attackTarget = enemies[num24];
						num23 = num24;
					}
				}
			}
			if (num23 == -1)
			{
				for (int num26 = 0; num26 < enemies.Count; num26++)
				{
					if (enemies[num26].IsDead() || enemies[num26] == null)
					{
						continue;
					}
					float num27 = Vector3.Distance(base.transform.position, enemies[num26].transform.position);
					if (num27 < num22)
					{
						num22 = num27;
						attackTarget = enemies[num26];
						num23 = num26;
					}
				}
			}
			result = GetShootLineNumber(num23, attackTarget);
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
	/// else is lane 1. targetIndex is not used.
	/// </summary>
	private int GetShootLineNumber(int targetIndex, CharObj target)
	{
		int result = 0;
		if (target.transform.position.z > 1f)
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
		List<CharObj> list = GetEnemyPlayerList();
		List<CharObj> enemyCharList = GetEnemyCharList();
		for (int i = 0; i < enemyCharList.Count; i++)
		{
			if (!enemyCharList[i].IsSummon())
			{
				continue;
			}
			if (!list.Contains(enemyCharList[i]))
			{
				// Adds enemy summons that are not already listed, but only when they can be hit at
				// both range and short distance.
				if (enemyCharList[i].bSummon && (!enemyCharList[i].summonData.bRangeTarget || !enemyCharList[i].summonData.bShortTarget))
				{
					continue;
				}
				list.Add(enemyCharList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Damage goes into bossHp, rounded to whole units. bDamageMinimun caps each hit at 1, and the
	/// tutorial and bGStar both cut damage to a tenth.
	/// </summary>
	public override float AddHp(CharObj attacker, float hpVal, float subHpVal = 0f)
	{
		if (IsDead())
		{
			return 0f;
		}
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
		float num = 0f;
		num = hpVal + subHpVal;
		int num2 = Mathf.RoundToInt(num);
		bossHp += num2;
		if (num2 < 0)
		{
			// attacker must not be null whenever the rounded damage is negative. Summon damage is
			// credited to the summon's owner.
			if (attacker.IsSummon() && attacker.ownerObj != null)
			{
				attacker.ownerObj.activityRecord.HitDamage = num2;
			}
			else
			{
				attacker.activityRecord.HitDamage = num2;
			}
		}
		if (hpVal > 0f)
		{
			if (bossHp > bossMaxHp)
			{
				// Returns only the heal that was applied. For example, at 990/1000 a heal of 30
				// gives back 10.
				num = bossMaxHp - (bossHp - num);
				if (num < 0.01f)
				{
					num = 0f;
				}
				bossHp = bossMaxHp;
			}
			DrawHud(true, hpVal, subHpVal);
		}
		else
		{
			if (bossHp < 0)
			{
				num -= Hp;
				bossHp = 0L;
			}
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
		return num;
	}

	public override bool IsDead()
	{
		if (bossHp <= 0.001f)
		{
			return true;
		}
		return false;
	}

	public override bool IsDeadHp()
	{
		if (bossHp <= 0.001f)
		{
			return true;
		}
		return false;
	}
}
