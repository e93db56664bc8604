/*
 * Sets up a character unit whose Start, in battle, casts a permanent riposte buff on itself, a
 * passive bonus against Beast targets, and party buffs for its allies. The riposte buff counts
 * each physical or magic hit taken. When the count reaches needRispoteCount it zeroes that hit,
 * plays the AUTO1 animation and adds a sub-attack bonus until it is cleared. SkillProcess resets
 * the count and clears the riposte state around ATTACK skills, switches a stun flag with FINAL's
 * effect index, and casts a timed AUTO2 buff. SetEffectApply stuns FINAL targets while the flag is
 * on, and GetSkillDamage adds a Beast-only magic bonus to FINAL for one calculation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IlliaObj : CharObj
{
    /// <summary>
    /// Hits counted by IlliaRiposteBuff since the last reset. SkillProcess sets it back to zero
    /// after an ATTACK once it has reached needRispoteCount.
    /// </summary>
    [HideInInspector] public int riposteCurrentCnt;
    /// <summary>
    /// Set in IlliaAuto1 from the AUTO1 skill's first value, truncated to an int: 3.7 becomes 3.
    /// </summary>
    [HideInInspector] public int needRispoteCount;

	IlliaRiposteBuff auto1Buff;
	/// <summary>
	/// Turned on by FINAL effect index 0 and off by any other index. SetEffectApply reads it to
	/// decide whether to cast the stun.
	/// </summary>
	bool stunActive;

	#region BUFF_DATA
	/// <summary>
	/// Permanent self-buff. addDmg marks that the threshold hit happened and the bonus is pending,
	/// and active marks that the animation for it has already played.
	/// </summary>
	[Serializable]
    public class IlliaRiposteBuff : TextBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy, iSubAttackCalculate
    {	// 스킬 월선의 가호
        public bool active;
        private IlliaObj illia;
        private const int _index = 1;
        bool addDmg;//반격하고있다는 표시

        protected IlliaRiposteBuff(ProtoSkill _skill, IlliaObj _illia):base(_skill, _illia, _illia)
        {
            illia = _illia;

            isPermanent = true;
        }
        public int BuffIndex
        {
            get
            {
                return _index;
            }
        }

        public static IlliaRiposteBuff CastBuffTo(ProtoSkill skill, IlliaObj ilia)
        {
            if (ilia == null || ilia.IsDead())
                return null;

            IlliaRiposteBuff buff = new IlliaRiposteBuff(skill, ilia);

            ilia.AddBuffAttr(buff);

            return buff;
        }

        /// <summary>
        /// The first draw after the threshold plays the animation and sets active, without showing
        /// text. Any other draw shows how many hits are left: need 5 and current 3 shows 2.
        /// </summary>
        protected override GameObject OnDrawBuff()
        {
            if (active == false && addDmg == true)
            {
                illia.PlayAuto1Anim();
                active = true;
                return null;
            }
            string text = string.Format(Translation.GetStr(2322), illia.needRispoteCount - illia.riposteCurrentCnt);

			myHud.AddText(text, Color.white, 0f, 0f, 0f);
			
            return null;
        }

        /// <summary>
        /// Trace with need 3: hits 1 and 2 show 2 and 1 left. Hit 3 is zeroed, sets addDmg and
        /// plays the animation. Hit 4 and later pass through at full damage with no text until
        /// SkillProcess resets the count.
        /// </summary>
        public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
        {
            illia.riposteCurrentCnt++;

            if (illia.riposteCurrentCnt >= illia.needRispoteCount)
            {
                if (active == true)
                {
                    return physicalDmg;
                }
                addDmg = true;
                physicalDmg = 0;
			}

            OnDrawBuff();
            return physicalDmg;
        }

        /// <summary>
        /// Same counting and zeroing as the physical case, so physical and magic hits share one
        /// count.
        /// </summary>
        public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
        {
            illia.riposteCurrentCnt++;

            if (illia.riposteCurrentCnt >= illia.needRispoteCount)
            {
                if (active == true)
                {
                    return magicDmg;
                }
                addDmg = true;
                magicDmg = 0;
			}

            OnDrawBuff();
            return  magicDmg;
        }

        //iSubAttackCalculate
        public float CalcAttack(CharObj hitTarget, float attack)
        {
            if (addDmg)
            {
                return buffData.mf_Value2;
            }
            return 0;
        }

        /// <summary>
        /// Called from SkillProcess after an ATTACK while the count is zero, so the bonus only
        /// reaches the attack that used up the threshold.
        /// </summary>
        public void Clear()
        {
            addDmg = false;
            active = false;
        }
    }

	/// <summary>
	/// Short-lived self-buff created and force-deleted inside GetSkillDamage, so its bonus only
	/// counts in that one damage calculation.
	/// </summary>
	[Serializable]
    public class IlliaFinalBeastSubDmgBuff : iBuffAttribute, iSubMagicDmgCalculate
	{//스킬 우월상성 검증 궁극
		const int _index = 1;
		protected IlliaFinalBeastSubDmgBuff(ProtoSkill _skill, CharObj _Caster)
			: base(_skill, _Caster, _Caster)
		{
			isPermanent = false;
		}
		public int BuffIndex
		{
			get
			{
				return _index;
			}
		}

		public static IlliaFinalBeastSubDmgBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
		{
			if (buffCaster == null || buffCaster.IsDead())
				return null;

			IlliaFinalBeastSubDmgBuff buff = new IlliaFinalBeastSubDmgBuff(skill, buffCaster);

			buffCaster.AddBuffAttr(buff);

			return buff;
		}
		public float CalcMagicDamage(CharObj hitTarget, float attack)
		{//공격력 추가 용
			if(hitTarget.baseObj.m_eHeroRace == eHeroRace.Beast)
				return buffData.mf_Value3; //공격력을 퍼센트로 합산한다
			return 0f;
		}
	}
	/// <summary>
	/// Permanent buff that adds mf_Value2 to both the attack and the magic damage calculation, but
	/// only against Beast targets.
	/// </summary>
	[Serializable]
    public class IlliaPassiveBuff : iBuffAttribute, iSubAttackCalculate, iSubMagicDmgCalculate
	{
		const int _index = 1;
		protected IlliaPassiveBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
			: base(_skill, _Caster, _attacedChar)
		{
			isPermanent = true;    //영구버프 사용
		}
		public int BuffIndex
		{
			get
			{
				return _index;
			}
		}

		public static IlliaPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if (effectedTarget == null || effectedTarget.IsDead())
				return null;

            IlliaPassiveBuff buff = new IlliaPassiveBuff(skill, buffCaster, effectedTarget);

            // A buff refused by BuffCastChecker is dropped before it is attached, and the caller
            // gets null.
            if (BuffCastChecker.IsDeniedCastBuff(buff, effectedTarget))
                return null;

            effectedTarget.AddBuffAttr(buff);

			return buff;
		}
		public float CalcAttack(CharObj hitTarget, float attack)
		{
			if (hitTarget.baseObj.m_eHeroRace == eHeroRace.Beast)
				return buffData.mf_Value2; //공격력을 퍼센트로 합산한다
			return 0f;
		}
		public float CalcMagicDamage(CharObj hitTarget, float attack)
		{
			if (hitTarget.baseObj.m_eHeroRace == eHeroRace.Beast)
				return buffData.mf_Value2; //환수형에게 추가피해
			return 0f;
		}
	}

	[Serializable]
    private class IlliaPartyBuff : SpiritTypePartyBuff
    {
        IlliaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget) {}

        public static IlliaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            IlliaPartyBuff buff = new IlliaPartyBuff(skill, buffCaster, effectedTarget);
            // The buff is kept only if CompareAfterApply succeeds; the target's fAttackByParty is
            // passed by reference so that call can change it.
            if (buff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAttackByParty) == false)
                return null;

            return buff;
        }
    }

    [Serializable]
    private class IlliaStunDebuff : StunAttr
    {
        protected IlliaStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
        {
            //StunAttr is Value1 : lifeTime, Value2 : probability
            SetBuffLv(_skill, buffData.mf_Value2);
            lifeTime = buffData.mf_Value4;
        }

        public static IlliaStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
        {
            if (effectedChar == null || effectedChar.IsDead())
                return null;

            IlliaStunDebuff buff = new IlliaStunDebuff(skill, buffCaster, effectedChar);

            // Both checks must pass before anything is drawn or attached; because of the
            // short-circuit, CheckDispel only runs when the crowd-control check passes.
            if ((buff.CheckCrowdControlApply() == true) /*CC 디버프 적용확률*/
                && buff.CheckDispel() == true/*강화 시너지*/)
            {
                buff.OnDrawBuff();
                effectedChar.AddBuffAttr(buff);

                return buff;
            }

            return null;
        }
    }
    #endregion

    #region AUTO_2
    /// <summary>
    /// Timed buff that sets attacks to mf_Value1 and lowers fAddAttackSpeed while it lasts. Its
    /// release has two phases: a visual wind-down, then a delay of DeadDelay seconds before the
    /// base release.
    /// </summary>
    [Serializable]
    public class IlliaAuto2Buff : VFXBuffAttribute, iAttackCalculate, iRemoveAbleBuff
    {
        private const float DeadDelay = 1.5f;

        private float incAttackSpeed;
        private List<float> beforeDurationTime = new List<float>();

        private const int _index = 0;
        private float deadDelay;
        private bool deadFlag;
        private List<ParticleSystem> particleSys = new List<ParticleSystem>();
        public IlliaAuto2Buff(ProtoSkill _skill, CharObj _Caster, CharObj _attachedChar) : base(_skill, _Caster, _attachedChar)
        {
            isPermanent = false;
            lifeTime = buffData.mf_Value3;
            if (buffData.mf_Value2 >= 0.0f)
            {
                // The value is a percentage of base attack speed. Attack speed 2.0 with mf_Value2
                // = 20 gives 0.4, which is taken off fAddAttackSpeed and added back on release. A
                // negative value leaves incAttackSpeed at zero, so release adds nothing back.
                float percentAttackSpeed = buffData.mf_Value2 / 100.0f;
                incAttackSpeed = effectedTarget.baseObj.m_fAttackSpeed * percentAttackSpeed;
                effectedTarget.fAddAttackSpeed -= incAttackSpeed;
                effectedTarget.ClearAttackDelay();
            }

            VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            vfxLifeTime = -1;
            liveVfxBone = _attachedChar.transform;
            isNeedRotation = false;
            deadDelay = DeadDelay;
        }
        public float CalcAttack(CharObj hitTarget, float attack)
        {
            // After the buff starts releasing, attacks pass through unchanged instead of being
            // replaced by mf_Value1.
            if (deadFlag == true)
            {
                return attack;
            }
            float angerDmg = buffData.mf_Value1;

            return angerDmg;
        }

        #region Cast
        public static IlliaAuto2Buff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead())
                return null;

            IlliaAuto2Buff buff = new IlliaAuto2Buff(skill, buffCaster, effectedTarget);

            // The buff is also registered with the buff manager as an iAttackCalculate when one
            // exists, and is drawn last so its VFX exists.
            effectedTarget.AddBuffAttr(buff);
            var buffMgr = effectedTarget.myBuff;
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff((iAttackCalculate)buff, buff.isDebuff);
            }
            buff.OnDrawBuff();

            return buff;
        }

        #endregion

        //Override Func
        protected override GameObject OnDrawBuff()
        {
            base.OnDrawBuff();
            // Particle systems and their durations are recorded only on the first draw, so the two
            // lists stay the same length and in the same order for ReleaseBuff.
            if (beforeDurationTime.Count == 0)
            {
                GetChildObjList(liveVfx.transform, ref particleSys);
                for (int i = 0; i < particleSys.Count; i++)
                {
                    beforeDurationTime.Add(particleSys[i].duration);
                }
            }

            return liveVfx;
        }

        public override void ReleaseBuff()
        {
            // First call: the attack speed is restored and each particle system is moved to one
            // second before its end and played. With duration 5 and current time 2, it is
            // simulated 5 - 2 - 1 = 2 seconds forward.
            if (this.deadFlag == false)
            {//버프시간이 끝났을경우
                effectedTarget.fAddAttackSpeed += incAttackSpeed;
                for (int i = 0; i < particleSys.Count; i++)
                {
                    particleSys[i].Simulate(beforeDurationTime[i] - particleSys[i].time - 1, true, false, false);
                    particleSys[i].Play();
                }
                this.deadFlag = true;
            }
            else if (this.deadFlag == true)
            {//시스템상 불릴 경우
                // Later calls count down by frame time, and the base release happens once about
                // 1.5 seconds have passed.
                deadDelay -= Time.deltaTime;
                if (deadDelay < 0.0f)
                {
                    base.ReleaseBuff();
                }

            }
        }

        public int BuffIndex
        {
            get
            {
                return _index;
            }
        }

        public void RemoveBuff()
        {
            ReleaseBuff();
        }

        /// <summary>
        /// Depth-first walk that adds the component of T found on the given transform and then on
        /// each of its descendants.
        /// </summary>
        protected void GetChildObjList<T>(Transform child, ref List<T> list) where T : UnityEngine.Object
        {
            if (child.childCount == 0)
            {
                T comp = child.GetComponent(typeof(T)) as T;
                if (comp != null)
                    list.Add(comp);
                return;
            }

            T comp2 = child.GetComponent(typeof(T)) as T;
            if (comp2 != null)
                list.Add(comp2);

            for (int i = 0; i < child.childCount; i++)
                GetChildObjList(child: child.GetChild(i), list: ref list);
        }
    }

    #endregion

    //Unity Life Cycle Func
    public IlliaObj() : base()
	{
	}

    public override void Start()
    {
        base.Start();
        
        if (BattleMgr.s_Instance == null)
            return;

        // Order of setup: riposte buff and its threshold first, then the passive, then the party
        // buffs for allies.
        IlliaAuto1();
        IlliaPassive();

        IlliaPartyBuffCast();       //조우 : 일리아
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (BattleMgr.s_Instance != null)
        {
            if (skill.m_eSkillType == eSkillType.ATTACK)
            { //반격 발동불능
                // The count goes back to zero only once the threshold was reached and the riposte
                // buff exists.
                if (riposteCurrentCnt >= needRispoteCount)
                {
                    if (auto1Buff != null)
                        riposteCurrentCnt = 0;
                }
            }
            else if (skill.m_eSkillType == eSkillType.FINAL)
            { //기절 체크
                if (iEffectIdx == 0)
                { //기절 ON
                    stunActive = true;
                }
                else
                { //기절 OFF
                    stunActive = false;
                }
            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            { //보조액티브 : 월선의 가호
              //보조1을 사용하면 보조2의 쿨타임이 0으로 됨
                skillCoolTime[2] = baseObj.skillSlot[2].m_fSkillCooltime;
            }
            else if (skill.m_eSkillType == eSkillType.AUTO2)
            { //보조2액티브 : 차원의 운무
              // Auto2 스킬(차원의 운무) 버프 생성용
                IlliaAuto2Buff.CastBuffTo(skill, this, this);
            }
        }
		// The base runs for every skill type, both in battle and outside it, after the checks
		// above.
		base.SkillProcess(skill, iEffectIdx);
        //공격한 후 버프 초기화
        if (BattleMgr.s_Instance != null)
        {
            // A zero count here means the threshold was just used up or never reached, and in both
            // cases the riposte flags are cleared.
            if (skill.m_eSkillType == eSkillType.ATTACK && riposteCurrentCnt == 0)
            {
                auto1Buff.Clear();
            }
        }
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // The stun is tried only for FINAL hits on an active target while stunActive is on.
        if (CharObj.IsActiveChar(hitTarget) && hitSkill.m_eSkillType == eSkillType.FINAL && stunActive)
        {
            IlliaStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
    }
	#region enhance function
	void IlliaPartyBuffCast()
	{//조우 : 일리아
	    ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || skill.learnSkill == false)
            return;

        List<CharObj> teamMembers = GetAllyPlayerList();
		for (int i = 0; i < teamMembers.Count; ++i)
		{
			CharObj target = teamMembers[i];
			if (target == null || target.IsDead() == true)
				continue;

            IlliaPartyBuff.CastBuffTo(skill, this, target);
		}
	}

	void IlliaPassive()
	{//고유 활성화 : 녹슨 파편
	    ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;

        IlliaPassiveBuff.CastBuffTo(skill, this, this);
	}

	void IlliaAuto1()
	{//보조 활성화 : 월선의 가호
	    // There is no learnSkill check here, so the riposte buff is cast whenever the character is
	    // alive.
	    ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);
        auto1Buff = IlliaRiposteBuff.CastBuffTo(skill, this);
        needRispoteCount = (int)skill.skillinfo.val[0];
	}

	public void PlayAuto1Anim()
	{
		PlayForceAuto1Anim();
	}

	public override float GetSkillDamage(CharObj hitTarget, ProtoSkill skill, float fSkillDamage, float skillDmgDiv, out float subMagicDmgRatio, out bool hasCriticalHit)
	{
		IlliaFinalBeastSubDmgBuff temp = null;
		// For FINAL against a Beast, the bonus buff is attached before the base calculation so
		// that calculation includes it, and it is force-deleted right after.
		if (skill.m_eSkillType == eSkillType.FINAL && hitTarget.baseObj.m_eHeroRace == eHeroRace.Beast)
		{
			temp = IlliaFinalBeastSubDmgBuff.CastBuffTo(skill, this);
		}
		float amount = base.GetSkillDamage(hitTarget, skill, fSkillDamage, skillDmgDiv, out subMagicDmgRatio, out hasCriticalHit);
		if (temp != null)
		{
			temp.ForceDeleteBuff();
		}
		return amount;
	}

	#endregion
}
