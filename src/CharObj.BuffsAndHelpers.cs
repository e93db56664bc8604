/*
 * Gives a battle character its buff clean-up, crowd-control checks, revive handling, side lookups,
 * summon and totem routines, chance rolls, effect spawning and skin visuals. Side membership is
 * decided by IsPlayer and IsMonster, and lists are read from BattleMgr.s_Instance: arrPlayerList
 * and arrMonsterList hold the live characters, while m_HeroCharList and m_EnemyCharList are slot
 * arrays that may hold null. The helper routines are coroutines that move the character with
 * myTransform, hold m_bUsingAttack while they run, and pause their timers while m_bStateStop is
 * set. Effects are spawned from prefabs and tied to this character through Fx_ParentDummy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CharObj : MonoBehaviour
{
	/// <summary>
	/// Collects the indices of removable debuffs first, then walks them from the highest index
	/// down, so the lower saved indices still point at the same entries if RemoveBuff shrinks
	/// buffAttrList. Only debuffs that also implement iCheckEffectLv can be removed, and each one
	/// rolls IsSkillActivate with its EffectLv as the resistance. For example, EffectLv 10 against
	/// buffLevel 8 succeeds 10/(10+2*5) = 50% of the time. myBuff.ClearAttr runs only when at least
	/// one debuff was removed.
	/// </summary>
	public void DeleteAllBadBuff(float buffLevel)
	{
		List<int> indexList = new List<int>();
		for (int i = 0; i < buffAttrList.Count; i++)
		{
			if (buffAttrList[i] is iRemoveAbleBuff && buffAttrList[i].isDebuff)
			{
				indexList.Add(i);
			}
		}
		if (indexList.Count <= 0)
		{
			return;
		}
		int removeCount = 0;
		for (int k = indexList.Count - 1; k >= 0; k--)
		{
			float checkCCLevel = 0f;
			iCheckEffectLv iCheckEffect = buffAttrList[indexList[k]] as iCheckEffectLv;
			if (iCheckEffect != null)
			{
				checkCCLevel = iCheckEffect.EffectLv;
				if (IsSkillActivate(checkCCLevel, buffLevel))
				{
					iRemoveAbleBuff removeBuff = buffAttrList[indexList[k]] as iRemoveAbleBuff;
					removeBuff.RemoveBuff();
					removeCount++;
				}
			}
		}
		if (removeCount > 0 && myBuff != null)
		{
			myBuff.ClearAttr(true);
		}
	}

	/// <summary>
	/// Uses the same filter as the first pass of DeleteAllBadBuff, but it also counts debuffs
	/// without iCheckEffectLv, so the count can exceed what DeleteAllBadBuff is able to remove.
	/// </summary>
	public int GetBadBuffCount()
	{
		int result = 0;
		for (int i = 0; i < buffAttrList.Count; i++)
		{
			if (buffAttrList[i] is iRemoveAbleBuff && buffAttrList[i].isDebuff)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Puts the character back into its side's live list; the add does not look for an existing
	/// entry, so a character already in the list is listed twice.
	/// </summary>
	public virtual void ReviveStatus()
	{
		IsReviveTarget = false;
		baseAnimState = AnimState.stand;
		if (IsPlayer())
		{
			BattleMgr.s_Instance.arrPlayerList.Add(this);
		}
		else if (IsMonster())
		{
			BattleMgr.s_Instance.arrMonsterList.Add(this);
		}
	}

	/// <summary>
	/// Resets every animation layer to die, clears attack and skill flags and targets, and restarts
	/// the attack delay at AttackDelay + fAddAttackSpeed before buffs are reinitialised.
	/// CoReviveDeSpawn then runs with IsReviveTarget set, which makes IsActiveChar report this
	/// character as inactive.
	/// </summary>
	public void ReviveDead()
	{
		IsReviveTarget = true;
		topAnimState = AnimState.none;
		skillAnimState = AnimState.none;
		tempAnimState = AnimState.none;
		baseAnimState = AnimState.die;
		m_bAttackCancel = false;
		m_bUsingAttack = false;
		m_bUsingSkill = false;
		m_bUsingUserSkill = false;
		m_MainTarget = null;
		m_MarkTarget = null;
		m_fAttackRandomDelayTime = AttackDelay + fAddAttackSpeed;
		InitBuff();
		if (!bStopMotion)
		{
			anim.AnimationSpeed(1f);
		}
		reviveCount++;
		StartCoroutine(CoReviveDeSpawn());
	}

	protected virtual void OnCrowdControlledState(eBuffLevelType ccType)
	{
	}

	/// <summary>
	/// This is the widest of the four state checks: it also counts an unspawned character and a
	/// pending fCcRecoverTime. AskUsingSkill drops those two, hasCoolTimePausingCC also drops
	/// silence, and IsGlaurungFinalStop also drops captivation.
	/// </summary>
	public bool IsOnCC
	{
		get
		{
			return !isSpawn || bStopMotion || bStunMotion || bSleepMotion || isTornado || fSilenceTime > 0f || isDeportation || isCaptivate || fCcRecoverTime > 0f;
		}
	}

	public bool AskUsingSkill
	{
		get
		{
			return bStopMotion || bStunMotion || bSleepMotion || isTornado || fSilenceTime > 0f || isDeportation || isCaptivate;
		}
	}

	private bool hasCoolTimePausingCC
	{
		get
		{
			return bStopMotion || bStunMotion || bSleepMotion || isTornado || isDeportation || isCaptivate;
		}
	}

	public bool IsGlaurungFinalStop
	{
		get
		{
			return bStopMotion || bStunMotion || bSleepMotion || isTornado || isDeportation;
		}
	}

	/// <summary>
	/// ORs the clear flag over every entry of m_MyStateSkillDic; an empty dictionary gives false.
	/// The keys are copied into a list before the loop.
	/// </summary>
	public bool IsOnRemovedCC
	{
		get
		{
			bool val = false;
			List<int> listInt = new List<int>(m_MyStateSkillDic.Keys);
			for (int i = 0; i < listInt.Count; i++)
			{
				val |= m_MyStateSkillDic[listInt[i]].clear;
			}
			return val;
		}
	}

	/// <summary>
	/// Compares the name of the playing clip with the names of both run states.
	/// </summary>
	public bool IsRun()
	{
		return anim.currentAnimation == EnumNames.GetName(AnimState.run) || anim.currentAnimation == EnumNames.GetName(AnimState.run_active);
	}

	/// <summary>
	/// Fires one bullet that hits only this character. It starts from the shaken local position and
	/// aims 1.5 units above this character's root. Because IsHitAction is off, the hit is applied
	/// by the OnDestroy delegate through attacker.SetSkillHit. The Target of the returned delegate
	/// must be a BulletBase; it is parented to this character so the bullet follows it.
	/// </summary>
	public void ShotXiaotianPassive(CharObj attacker, ProtoSkill skill, BulletShooter shooter, Vector3 startPos)
	{
		List<CharObj> hitList = new List<CharObj>();
		hitList.Add(this);
		Vector3 pos = ShakeTransByLocalPos(startPos);
		shooter.freeAimPos = true;
		shooter.startWorldPosition = pos;
		Vector3 basePos = base.transform.position;
		basePos.y += 1.5f;
		shooter.IsHitAction = false;
		shooter.OnDestroy = delegate
		{
			attacker.SetSkillHit(hitList, skill);
		};
		BulletBase.removeAction normalBullet2 = shooter.ShootBullet(attacker, basePos, hitList, skill, attacker.SetSkillHit);
		BulletBase currentBullet2 = normalBullet2.Target as BulletBase;
		currentBullet2.transform.SetParent(base.transform);
	}

	/// <summary>
	/// Returns a copy of this character's side's live list, so callers can edit it without changing
	/// BattleMgr's list. Returns null when the character is neither a player nor a monster.
	/// </summary>
	public List<CharObj> GetAllyCharList()
	{
		List<CharObj> AllyList = null;
		if (IsPlayer())
		{
			AllyList = new List<CharObj>(BattleMgr.s_Instance.arrPlayerList);
		}
		else if (IsMonster())
		{
			AllyList = new List<CharObj>(BattleMgr.s_Instance.arrMonsterList);
		}
		return AllyList;
	}

	/// <summary>
	/// Returns a copy of the opposing side's live list. Returns null when the character is neither
	/// a player nor a monster.
	/// </summary>
	public List<CharObj> GetEnemyCharList()
	{
		List<CharObj> EnemyList = null;
		if (IsPlayer())
		{
			EnemyList = new List<CharObj>(BattleMgr.s_Instance.arrMonsterList);
		}
		else if (IsMonster())
		{
			EnemyList = new List<CharObj>(BattleMgr.s_Instance.arrPlayerList);
		}
		return EnemyList;
	}

	/// <summary>
	/// Reads the fixed slot arrays instead of the live lists and skips empty slots; dead characters
	/// are not filtered out. The result is never null, and it is empty when the character is
	/// neither a player nor a monster.
	/// </summary>
	public List<CharObj> GetAllyPlayerList()
	{
		List<CharObj> AllyList = new List<CharObj>();
		if (IsPlayer())
		{
			for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; i++)
			{
				if (BattleMgr.s_Instance.m_HeroCharList[i] != null)
				{
					AllyList.Add(BattleMgr.s_Instance.m_HeroCharList[i]);
				}
			}
		}
		else if (IsMonster())
		{
			for (int j = 0; j < BattleMgr.s_Instance.m_EnemyCharList.Length; j++)
			{
				if (BattleMgr.s_Instance.m_EnemyCharList[j] != null)
				{
					AllyList.Add(BattleMgr.s_Instance.m_EnemyCharList[j]);
				}
			}
		}
		return AllyList;
	}

	/// <summary>
	/// Mirror of GetAllyPlayerList: a monster gets the hero slots and a player gets the enemy
	/// slots.
	/// </summary>
	public List<CharObj> GetEnemyPlayerList()
	{
		List<CharObj> EnemyList = new List<CharObj>();
		if (IsMonster())
		{
			for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; i++)
			{
				if (BattleMgr.s_Instance.m_HeroCharList[i] != null)
				{
					EnemyList.Add(BattleMgr.s_Instance.m_HeroCharList[i]);
				}
			}
		}
		else if (IsPlayer())
		{
			for (int j = 0; j < BattleMgr.s_Instance.m_EnemyCharList.Length; j++)
			{
				if (BattleMgr.s_Instance.m_EnemyCharList[j] != null)
				{
					EnemyList.Add(BattleMgr.s_Instance.m_EnemyCharList[j]);
				}
			}
		}
		return EnemyList;
	}

	public void ClearAttackDelay()
	{
		m_fAttackRandomDelayTime = 0f;
	}

	/// <summary>
	/// A captivated character using its basic attack has its sides swapped: the opposing list is
	/// treated as its allies, and its own side, minus itself, becomes its targets. Any other skill
	/// type, or no captivation, gives the normal lists.
	/// </summary>
	public void GetCaptivateList(ref List<CharObj> ally, ref List<CharObj> enemy, eSkillType skillType)
	{
		if (isCaptivate && skillType == eSkillType.ATTACK)
		{
			ally = GetEnemyCharList();
			enemy = GetAllyCharList();
			enemy.Remove(this);
		}
		else
		{
			ally = GetAllyCharList();
			enemy = GetEnemyCharList();
		}
	}

	/// <summary>
	/// The run lasts time + 0.2 seconds and heals once every full second. For example, time 5 gives
	/// 5.2 seconds and heals at about 1, 2, 3, 4 and 5 seconds. If the character dies, the
	/// coroutine stops at once without calling SetDead. fTotemHealTime is a field, so other code
	/// can read or shorten the remaining time.
	/// </summary>
	public IEnumerator CoTotemHeal(float time, float maxRatio)
	{
		fTotemHealTime = time + 0.2f;
		float fHealTick = 1f;
		while (fTotemHealTime > 0f)
		{
			if (IsDead())
			{
				yield break;
			}
			fTotemHealTime -= Time.deltaTime;
			fHealTick -= Time.deltaTime;
			if (fHealTick <= 0f)
			{
				fHealTick = 1f;
				TotemHealStart(maxRatio);
			}
				
			yield return null;
		}
		SetDead(false);
	}

	/// <summary>
	/// Targets are own-side live characters within the splash range of attackSlot. The heal-power
	/// buff goes on ownerObj before any heal, so each heal in this tick sees it. Dead targets are
	/// skipped, and so are summons whose bHeal is off. Each heal credits ownerObj as the healer.
	/// </summary>
	public void TotemHealStart(float maxRatio)
	{
		List<CharObj> allyList = new List<CharObj>();
		ProtoSkill skill = baseObj.attackSlot;
		if (IsPlayer())
		{
			allyList = RangeUtility.GetRangeContains(skill.m_fSplashRange, this, BattleMgr.s_Instance.arrPlayerList);
		}
		else if (IsMonster())
		{
			allyList = RangeUtility.GetRangeContains(skill.m_fSplashRange, this, BattleMgr.s_Instance.arrMonsterList);
		}
		if (maxRatio > 0f)
		{
			FinalCriticalHealPowerInc.CastBuffTo(maxRatio, ownerObj, ownerObj);
		}
		for (int i = 0; i < allyList.Count; i++)
		{
			CharObj item = allyList[i];
			if (!(item == null) && !item.IsDead())
			{
				if (item.IsSummon() && !item.summonData.bHeal)
				{
					continue;
				}
				item.SetHeal(ownerObj, skill, 0f);
			}
		}
	}

	/// <summary>
	/// Every second it queries own-side characters in range again and casts a new
	/// TotemOfDefenceBuff on each one, keeping every buff in totemBuff. The loop ends when the
	/// character dies or the time runs out; on timeout it kills itself.
	/// </summary>
	public IEnumerator CoTotemDefence(float time, float addDef, float addReg)
	{
		List<CharObj> arrAllyList = new List<CharObj>();
		ProtoSkill skill = baseObj.attackSlot;
		List<TotemOfDefenceBuff> totemBuff = new List<TotemOfDefenceBuff>();
		float fNowTime = time;
		float tickTime = 1f;
		while (!IsDead())
		{
			fNowTime -= Time.deltaTime;
			tickTime -= Time.deltaTime;
			if (fNowTime <= 0f)
			{
				if (!IsDead())
				{
					SetDead(false);
				}
				break;
			}
			if (tickTime <= 0f)
			{
				if (IsPlayer())
				{
					arrAllyList = RangeUtility.GetRangeContains(skill.m_fSplashRange, this, BattleMgr.s_Instance.arrPlayerList);
				}
				else if (IsMonster())
				{
					arrAllyList = RangeUtility.GetRangeContains(skill.m_fSplashRange, this, BattleMgr.s_Instance.arrMonsterList);
				}
				for (int i = 0; i < arrAllyList.Count; i++)
				{
					CharObj c = arrAllyList[i];
					if (c == null || c.IsDead())
					{
						continue;
					}
					if (c.IsSummon() && !c.summonData.bHeal)
					{
						continue;
					}
					totemBuff.Add(TotemOfDefenceBuff.CastBuffTo(skill, this, c, addDef, addReg));
				}
				tickTime = 1f;
			}
			yield return null;
		}
		// Clean-up visits only the targets from the most recent tick's query. It filters summons
		// by bGoodEffect, while casting filtered them by bHeal. It force-deletes every stored buff
		// whose effectedTarget matches the target.
		for (int i = 0; i < arrAllyList.Count; i++)
		{
			CharObj tar = arrAllyList[i];
			if (tar == null || tar.IsDead())
			{
				continue;
			}
			if (tar.IsSummon() && !tar.summonData.bGoodEffect)
			{
				continue;
			}
			for (int j = 0; j < totemBuff.Count; j++)
			{
				if (totemBuff[j].effectedTarget == tar)
				{
					totemBuff[j].ForceDeleteBuff();
				}
			}
		}
		totemBuff.Clear();
	}

	/// <summary>
	/// Picks one own-side live character below full HP, uniformly at random, and skips dead
	/// characters and summons whose bHeal is off. arrChar refers to BattleMgr's list itself, and
	/// this method only reads it. Nothing starts when no one is injured.
	/// </summary>
	public void NuluHealStart()
	{
		if (!IsActiveChar(this))
		{
			return;
		}
		CharObj tempObj = null;
		List<CharObj> arrChar = new List<CharObj>();
		List<CharObj> arrHittableChar = new List<CharObj>();
		if (IsPlayer())
		{
			arrChar = BattleMgr.s_Instance.arrPlayerList;
		}
		else if (IsMonster())
		{
			arrChar = BattleMgr.s_Instance.arrMonsterList;
		}
		for (int i = 0; i < arrChar.Count; i++)
		{
			tempObj = arrChar[i];
			if (tempObj == null || tempObj.IsDead())
			{
				continue;
			}
			if (tempObj.IsSummon() && !tempObj.summonData.bHeal)
			{
				continue;
			}
			if (tempObj.Hp / tempObj.MaxHp < 1f)
			{
				arrHittableChar.Add(tempObj);
			}
		}
		if (arrHittableChar.Count > 0)
		{
			tempObj = arrHittableChar[Random.Range(0, arrHittableChar.Count)];
			StartCoroutine(CoNuluHealStart(tempObj));
		}
	}

	/// <summary>
	/// Runs in three phases: move to the target, play the attack clip, then return to
	/// ownerObj.chasePoint1. Each move lerps from the current position with t = elapsed/0.5, and
	/// Vector3.Lerp clamps t to 1, so the move ends on the destination. m_bUsingAttack stays set
	/// for the whole run.
	/// </summary>
	private IEnumerator CoNuluHealStart(CharObj obj)
	{
		if (obj.IsDead())
		{
			yield break;
		}
		float fTime = 0.5f;
		float fNowTime = 0f;
		Vector3 targetPos = obj.transform.position;
		if (obj.NuluHealPoint != null)
		{
			targetPos = obj.NuluHealPoint.position;
		}
		else
		{
			// With no NuluHealPoint, it stands 0.5 units behind the target along the target's
			// forward direction.
			targetPos = obj.transform.position + obj.transform.forward * -0.5f;
		}
		m_bUsingAttack = true;
		while (fNowTime < fTime)
		{
			if (!m_bStateStop)
			{
				fNowTime += Time.deltaTime;
				myTransform.position = Vector3.Lerp(myTransform.position, targetPos, fNowTime / fTime);
			}
			yield return null;
		}
		if (!obj.IsDead())
		{
			// This writes the owner's AUTO1 value and time into this character's own attackSlot
			// skillinfo. SetHeal then reads them, and later uses of attackSlot keep the copied
			// values.
			ProtoSkill ogongSkill = ownerObj.baseObj.GetSkill(eSkillType.AUTO1);
			ProtoSkill skill = baseObj.attackSlot;
			skill.skillinfo.val[0] = ogongSkill.skillinfo.val[0];
			skill.skillinfo.time = ogongSkill.skillinfo.time;
			obj.SetHeal(ownerObj, skill, 0f);
		}
		tempAnimState = AnimState.attack;
		bAttack = true;
		float attackTime2 = anim.GetClipPlayTime(EnumNames.GetName(AnimState.attack));
		// Waits for the clip's full length; the loop exits once the remaining time drops below
		// zero.
		while (attackTime2 >= 0f)
		{
			if (!m_bStateStop)
			{
				attackTime2 -= Time.deltaTime;
			}
			yield return null;
		}
		tempAnimState = AnimState.none;
		fNowTime = 0f;
		while (fNowTime < fTime)
		{
			if (!m_bStateStop)
			{
				fNowTime += Time.deltaTime;
				myTransform.position = Vector3.Lerp(myTransform.position, ownerObj.chasePoint1.transform.position, fNowTime / fTime);
			}
			yield return null;
		}
		m_bUsingAttack = false;
		// Snaps to the point after the lerp, in case frame timing left it short.
		myTransform.position = ownerObj.chasePoint1.transform.position;
	}

	/// <summary>
	/// Returns true only when the owner is alive and has at least one removable debuff, and a true
	/// result means only that the coroutine started. The removal roll inside may still remove
	/// nothing.
	/// </summary>
	public bool NutoBadBuffDelStart()
	{
		CharObj tempObj = ownerObj;
		if (tempObj == null || tempObj.IsDead())
		{
			return false;
		}
		if (tempObj.GetBadBuffCount() > 0)
		{
			StartCoroutine(CoNutoBadBuffDelStart(tempObj));
			return true;
		}
		return false;
	}

	public virtual void OnRelease()
	{
	}

	/// <summary>
	/// Same move, clip and return pattern as CoNuluHealStart, but it ends at chasePoint2. The
	/// owner's PASSIVE val[0] is the buffLevel passed to DeleteAllBadBuff, and the hit effect of
	/// attackSlot plays on the target afterwards.
	/// </summary>
	private IEnumerator CoNutoBadBuffDelStart(CharObj obj)
	{
		if (obj.IsDead())
		{
			yield break;
		}
		float fTime = 0.5f;
		float fNowTime = 0f;
		Vector3 targetPos = obj.transform.position;
		if (obj.NuluHealPoint != null)
		{
			targetPos = obj.NuluHealPoint.position;
		}
		else
		{
			targetPos = obj.transform.position + obj.transform.forward * -0.5f;
		}
		m_bUsingAttack = true;
		while (fNowTime < fTime)
		{
			if (!m_bStateStop)
			{
				fNowTime += Time.deltaTime;
				myTransform.position = Vector3.Lerp(myTransform.position, targetPos, fNowTime / fTime);
			}
			yield return null;
		}
		if (!obj.IsDead())
		{
			ProtoSkill passiveSkill = ownerObj.baseObj.GetSkill(eSkillType.PASSIVE);
			ProtoSkill skill = baseObj.attackSlot;
			obj.DeleteAllBadBuff(passiveSkill.skillinfo.val[0]);
			obj.EffectHitProcess(obj, skill);
		}
		tempAnimState = AnimState.attack;
		bAttack = true;
		float attackTime2 = anim.GetClipPlayTime(EnumNames.GetName(AnimState.attack));
		while (attackTime2 >= 0f)
		{
			if (!m_bStateStop)
			{
				attackTime2 -= Time.deltaTime;
			}
			yield return null;
		}
		tempAnimState = AnimState.none;
		fNowTime = 0f;
		while (fNowTime < fTime)
		{
			if (!m_bStateStop)
			{
				fNowTime += Time.deltaTime;
				myTransform.position = Vector3.Lerp(myTransform.position, ownerObj.chasePoint2.transform.position, fNowTime / fTime);
			}
			yield return null;
		}
		m_bUsingAttack = false;
		myTransform.position = ownerObj.chasePoint2.transform.position;
	}

	/// <summary>
	/// A lifetime countdown that writes the remaining time to ogongLeftTime every frame. On expiry
	/// it kills itself; if the character dies earlier, it just stops.
	/// </summary>
	public IEnumerator CoOgongSmallDead(float time)
	{
		float fNowTime = time;
		while (!IsDead())
		{
			fNowTime -= Time.deltaTime;
			ogongLeftTime = fNowTime;
			if (fNowTime <= 0f)
			{
				if (!IsDead())
				{
					SetDead(false);
				}
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// A lifetime countdown that also starts path finding once, after one second has passed. For
	/// example, time 10 starts it when fNowTime reaches 9. With time under one second, the
	/// character dies before path finding starts.
	/// </summary>
	public IEnumerator CoHaldainSkeletonDead(float time)
	{
		float fNowTime = time;
		bool bStartPathFind = false;
		while (!IsDead())
		{
			fNowTime -= Time.deltaTime;
			if (fNowTime <= 0f)
			{
				if (!IsDead())
				{
					SetDead(false);
				}
				break;
			}
			if (time - fNowTime >= 1f && !bStartPathFind)
			{
				StartPathFinding();
				bStartPathFind = true;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns true when at least one living long-range character is in a slot array. Despite the
	/// counter's name, a player counts m_HeroCharList and a monster counts m_EnemyCharList, the
	/// same arrays GetAllyPlayerList reads.
	/// </summary>
	public bool UmbadiHumState()
	{
		int enemyLongRangeCount = 0;
		if (IsPlayer())
		{
			for (int j = 0; j < BattleMgr.s_Instance.m_HeroCharList.Length; j++)
			{
				CharObj TargetChar2 = BattleMgr.s_Instance.m_HeroCharList[j];
				if (!(TargetChar2 == null) && !TargetChar2.IsDead() && TargetChar2.baseObj.m_eBattleType == eBattleType.Long)
				{
					enemyLongRangeCount++;
				}
			}
		}
		else if (IsMonster())
		{
			for (int k = 0; k < BattleMgr.s_Instance.m_EnemyCharList.Length; k++)
			{
				CharObj TargetChar = BattleMgr.s_Instance.m_EnemyCharList[k];
				if (!(TargetChar == null) && !TargetChar.IsDead())
				{
					if (TargetChar.baseObj.m_eBattleType != eBattleType.Long)
					{
						continue;
					}
					enemyLongRangeCount++;
				}
			}
		}
		if (enemyLongRangeCount == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// With bAuto2, it first fails when already hidden or when the AUTO2 cooldown is running. It
	/// then needs at least one other living character in its own side's slot array.
	/// </summary>
	public bool YuiHideState(bool bAuto2 = true)
	{
		if (bAuto2)
		{
			if (yuiHide)
			{
				return false;
			}
			int skillIndex = baseObj.GetSkillIndex(eSkillType.AUTO2);
			if (skillCoolTime[skillIndex] > 0f)
			{
				return false;
			}
		}
		int equalPosCount = 0;
		if (IsPlayer())
		{
			for (int j = 0; j < BattleMgr.s_Instance.m_HeroCharList.Length; j++)
			{
				CharObj TargetChar2 = BattleMgr.s_Instance.m_HeroCharList[j];
				if (!(TargetChar2 == null) && !TargetChar2.IsDead() && !TargetChar2.Equals(this))
				{
					equalPosCount++;
				}
			}
		}
		else if (IsMonster())
		{
			for (int k = 0; k < BattleMgr.s_Instance.m_EnemyCharList.Length; k++)
			{
				CharObj TargetChar = BattleMgr.s_Instance.m_EnemyCharList[k];
				if (!(TargetChar == null) && !TargetChar.IsDead() && !TargetChar.Equals(this))
				{
					equalPosCount++;
				}
			}
		}
		if (equalPosCount == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Raises Hp by the same amount as MaxHp, so the current ratio is not lowered. Each call adds
	/// the amount again, and applyPartyBuffStatus records that it has run.
	/// </summary>
	private void ApplyPartyBuff()
	{
		MaxHp += fIncMaxHpByParty;
		Hp += fIncMaxHpByParty;
		applyPartyBuffStatus = true;
	}

	/// <summary>
	/// An effect at or above the resistance always lands. Otherwise the chance is r/(r+(r-e)*5)
	/// percent. For example, r=10 and e=8 give 50%, and r=10 and e=0 give 10/60, about 16.7%.
	/// </summary>
	public static bool IsSkillActivate(float resistArg, float effectArg)
	{
		if (effectArg >= resistArg)
		{
			return true;
		}
		float skillActPercent = resistArg / (resistArg + (resistArg - effectArg) * 5f) * 100f;
		if (Random.Range(0f, 100f) <= skillActPercent)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// resistArg is a percent chance: 30 resists about 30% of the time, 100 or more always resists,
	/// and 0 or less never does.
	/// </summary>
	public static bool IsEffectResist(float resistArg)
	{
		if (resistArg > 0f && resistArg >= Random.Range(0f, 100f))
		{
			return true;
		}
		return false;
	}

	public static bool IsActiveChar(CharObj checkCharObj)
	{
		if (checkCharObj == null || checkCharObj.IsDead() || checkCharObj.IsReviveTarget || !checkCharObj.gameObject.activeInHierarchy)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// fManaGainIncByTokko is a percent added to ratio, so 20 turns ratio 1 into 1.2. The base is
	/// attack speed × hero level × 2.5 plus MPRecovery, the party bonus and incManaGainVal.
	/// </summary>
	protected virtual float GainManaValue(float ratio = 1f)
	{
		ratio += fManaGainIncByTokko / 100f;
		return (_AttackSpeed * (float)baseObj.m_iHeroLevel * 2.5f + baseObj.heroStatus.MPRecovery + fIncManaRecoverByParty + incManaGainVal) * ratio;
	}

	/// <summary>
	/// Gives a fraction of the maximum mana; ratio 0.1 with 200 max gives 20.
	/// </summary>
	protected virtual float GainManaValueByToTMana(float ratio)
	{
		float fRet2 = MaxManaPoint * ratio;
		return fRet2;
	}

	/// <summary>
	/// The negated XOR is true when both characters are players or both are not. Any two non-player
	/// characters therefore count as allies.
	/// </summary>
	public bool IsAllyCharacter(CharObj checkTarget)
	{
		return !(IsPlayer() ^ checkTarget.IsPlayer());
	}

	/// <summary>
	/// The bool parameter hides the method name, so this.IsPlayer() is needed to call the method.
	/// </summary>
	public bool IsAllyCharacter(bool IsPlayer)
	{
		return !(this.IsPlayer() ^ IsPlayer);
	}

	/// <summary>
	/// Skill types not in the table map to eShooterType.None.
	/// </summary>
	protected eShooterType GetShooterTypeBySkill(ProtoSkill judgeSkill)
	{
		eShooterType result = eShooterType.Attack;
		switch (judgeSkill.m_eSkillType)
		{
		case eSkillType.ATTACK:
			result = eShooterType.Attack;
			break;
		case eSkillType.AUTO1:
			result = eShooterType.Auto1;
			break;
		case eSkillType.AUTO2:
			result = eShooterType.Auto2;
			break;
		case eSkillType.AUTO3:
			result = eShooterType.Auto3;
			break;
		case eSkillType.ACTIVE:
			result = eShooterType.Active;
			break;
		case eSkillType.FINAL:
			result = eShooterType.Final;
			break;
		case eSkillType.PARTY:
			result = eShooterType.Party;
			break;
		case eSkillType.PASSIVE:
			result = eShooterType.Passive;
			break;
		default:
			result = eShooterType.None;
			break;
		}
		return result;
	}

	/// <summary>
	/// The prefab is loaded once and cached in _reflectVfx; if it cannot be found, nothing is
	/// spawned. The effect spawns at headBone when there is one, otherwise at the root. It follows
	/// this character, is destroyed if the character dies, and lives for 1 second.
	/// </summary>
	public void PlayReflectHit()
	{
		if (null == _reflectVfx)
		{
			_reflectVfx = Resources.Load("Prefabs/Effect/Common/Fx_Reflect_Hit") as GameObject;
		}
		if (null == _reflectVfx)
		{
			return;
		}
		GameObject vfx = null;
		if (null != headBone)
		{
			vfx = Object.Instantiate(_reflectVfx, headBone.position, myTransform.rotation) as GameObject;
		}
		else
		{
			vfx = Object.Instantiate(_reflectVfx, myTransform.position, myTransform.rotation) as GameObject;
		}
		vfx.transform.localScale = ShakeTranScale;
		Fx_ParentDummy dummy = vfx.GetComponent<Fx_ParentDummy>();
		if (dummy == null)
		{
			dummy = vfx.AddComponent<Fx_ParentDummy>();
		}
		dummy.Reset();
		dummy.ParentDummy = myTransform;
		dummy.ParentObj = this;
		dummy.bDeadDestroy = true;
		dummy.needRotation = true;
		dummy.LifeTime = 1f;
	}

	/// <summary>
	/// Loads the prefab on every call without caching and returns null if it is missing. LifeTime
	/// is set only when time is positive; otherwise it keeps whatever Reset left.
	/// </summary>
	public GameObject CreateVFX(string vfxName, float time = 0f, bool bDeadDestroy = true)
	{
		GameObject vfx = null;
		GameObject originVfx = Resources.Load("Prefabs/Effect/" + vfxName) as GameObject;
		if (originVfx == null)
		{
			return null;
		}
		vfx = Object.Instantiate(originVfx, myTransform.position, myTransform.rotation) as GameObject;
		vfx.transform.localScale = ShakeTranScale;
		Fx_ParentDummy dummy = vfx.GetComponent<Fx_ParentDummy>();
		if (dummy == null)
		{
			dummy = vfx.AddComponent<Fx_ParentDummy>();
		}
		dummy.Reset();
		dummy.ParentDummy = myTransform;
		dummy.ParentObj = this;
		dummy.bDeadDestroy = bDeadDestroy;
		dummy.needRotation = true;
		if (time > 0f)
		{
			dummy.LifeTime = time;
		}
		return vfx;
	}

	/// <summary>
	/// Unlike the public overloads, ParentObj is the attacker, and bDeadDestroy and needRotation
	/// keep whatever Reset left.
	/// </summary>
	private GameObject CreateVFX(string vfxName, CharObj attacker, float time)
	{
		GameObject vfx = null;
		GameObject originVfx = Resources.Load("Prefabs/Effect/" + vfxName) as GameObject;
		if (originVfx == null)
		{
			return null;
		}
		vfx = Object.Instantiate(originVfx, myTransform.position, myTransform.rotation) as GameObject;
		vfx.transform.localScale = ShakeTranScale;
		Fx_ParentDummy dummy = vfx.GetComponent<Fx_ParentDummy>();
		if (dummy == null)
		{
			dummy = vfx.AddComponent<Fx_ParentDummy>();
		}
		dummy.Reset();
		dummy.ParentDummy = myTransform;
		dummy.ParentObj = attacker;
		if (time > 0f)
		{
			dummy.LifeTime = time;
		}
		return vfx;
	}

	/// <summary>
	/// Spawns at the given position but uses this character's rotation. It returns null for a null
	/// prefab.
	/// </summary>
	public GameObject CreateVFX(GameObject originVfx, Vector3 pos, float time = 0f, bool needRotation = true)
	{
		if (originVfx == null)
		{
			return null;
		}
		GameObject vfx = Object.Instantiate(originVfx, pos, myTransform.rotation) as GameObject;
		vfx.transform.localScale = ShakeTranScale;
		Fx_ParentDummy dummy = vfx.GetComponent<Fx_ParentDummy>();
		if (dummy == null)
		{
			dummy = vfx.AddComponent<Fx_ParentDummy>();
		}
		dummy.Reset();
		dummy.ParentDummy = myTransform;
		dummy.ParentObj = this;
		dummy.needRotation = needRotation;
		if (time > 0f)
		{
			dummy.LifeTime = time;
		}
		return vfx;
	}

	/// <summary>
	/// Uses plain parenting with no Fx_ParentDummy and schedules destruction after time. The
	/// default of 0 destroys the effect after the current frame.
	/// </summary>
	public GameObject CreateVFX(GameObject orivinVFX, float time = 0f)
	{
		GameObject vfx = Object.Instantiate(orivinVFX, myTransform.position, myTransform.rotation) as GameObject;
		vfx.transform.localScale = ShakeTranScale;
		vfx.transform.SetParent(myTransform);
		Object.DestroyObject(vfx, time);
		return vfx;
	}

	/// <summary>
	/// Caches every skinned mesh under this object; the heavy path of SetInvisibleSkin walks this
	/// array.
	/// </summary>
	protected virtual void GetMySkinRender()
	{
		mySkinnedMeshRenderer = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	public void shadowTransHide()
	{
		if (shadowTrans != null)
		{
			shadowTrans.gameObject.SetActive(false);
		}
		if (shadowTrans2 != null)
		{
			shadowTrans2.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The check is a box of ±0.15 on X and Z with inclusive edges; height is ignored.
	/// </summary>
	private bool IsOnVictoryPoint(Vector3 pos)
	{
		bool Flag = false;
		if (myTransform.position.x >= pos.x - 0.15f)
		{
			if (myTransform.position.x <= pos.x + 0.15f)
			{
				if (myTransform.position.z >= pos.z - 0.15f)
				{
					if (myTransform.position.z <= pos.z + 0.15f)
					{
						Flag = true;
					}
				}
			}
		}
		return Flag;
	}

	/// <summary>
	/// The local Animator hides the anim field. Setting it to AlwaysAnimate with unscaled time lets
	/// it keep playing while Time.timeScale is 0. The height is forced to fTutoYPoint.
	/// </summary>
	public void TutorialChar(string animState)
	{
		Animator anim = GetComponent<Animator>();
		anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		anim.updateMode = AnimatorUpdateMode.UnscaledTime;
		anim.Update(0f);
		myTransform.localPosition = new Vector3(myTransform.localPosition.x, fTutoYPoint, myTransform.localPosition.z);
		StartCoroutine(CoTutorialLayer(animState));
	}

	/// <summary>
	/// Waits one frame before playing the state. It fills myRenderer on first use, then moves every
	/// renderer's GameObject onto the Tutorial layer.
	/// </summary>
	private IEnumerator CoTutorialLayer(string animState)
	{
		yield return null;
		anim.PlayNow(animState, 0f);
		if (myRenderer == null || myRenderer.Length == 0)
		{
			myRenderer = base.gameObject.GetComponentsInChildren<Renderer>();
		}
		int TutorialLayer = LayerMask.NameToLayer("Tutorial");
		for (int j = 0; j < myRenderer.Length; j++)
		{
			if (!(myRenderer[j] == null))
			{
				myRenderer[j].gameObject.layer = TutorialLayer;
			}
		}
	}

	/// <summary>
	/// The heavy path hides each skinned mesh except shadow_Plane and any mesh whose name contains
	/// "line", and gives the outline materials the silhouette shader. Turning it off restores the
	/// outline shader and shows the same meshes again. Without heavy, the skin is tinted black
	/// through ChangeSkinColor.
	/// </summary>
	public virtual void SetInvisibleSkin(bool bInvisible, bool heavy = false)
	{
		if (heavy)
		{
			if (bInvisible)
			{
				for (int j = 0; j < mySkinnedMeshRenderer.Length; j++)
				{
					SkinnedMeshRenderer temp = mySkinnedMeshRenderer[j];
					if (temp.gameObject.name == "shadow_Plane")
					{
						continue;
					}
					if (temp.gameObject.name != "line" && !temp.gameObject.name.Contains("line"))
					{
						temp.gameObject.SetActive(false);
					}
				}
				for (int i = 0; i < outlineShadingMaterial.Count; i++)
				{
					outlineShadingMaterial[i].shader = Shader.Find("Toon/Toon_silhouette");
				}
				return;
			}
			for (int i = 0; i < outlineShadingMaterial.Count; i++)
			{
				outlineShadingMaterial[i].shader = Shader.Find("Toon/OutLine");
			}
			for (int j = 0; j < mySkinnedMeshRenderer.Length; j++)
			{
				SkinnedMeshRenderer temp2 = mySkinnedMeshRenderer[j];
				if (temp2.gameObject.name == "shadow_Plane")
				{
					continue;
				}
				if (temp2.gameObject.name != "line" && !temp2.gameObject.name.Contains("line"))
				{
					temp2.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			ChangeSkinColor(bInvisible, new Color(0f, 0f, 0f), 2f);
		}
	}

	/// <summary>
	/// Turns a fixed tint on or off through ChangeSkinColor.
	/// </summary>
	public void SetParalyzeSkin(bool active)
	{
		ChangeSkinColor(active, new Color(0.7647059f, 0.72156864f, 0.14509805f), 1f);
	}

	/// <summary>
	/// Turns a fixed tint on or off through ChangeSkinColor, with the same strength as the paralyze
	/// tint.
	/// </summary>
	public void SetSleepSkin(bool active)
	{
		ChangeSkinColor(active, new Color(0.3372549f, 0.22745098f, 0.3372549f), 1f);
	}
}
