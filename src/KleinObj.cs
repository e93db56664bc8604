/*
 * Sets up and runs a second character's skills in battle. Start casts a passive shield on itself
 * and a party armor buff on allies. The final skill puts a shield on itself that reflects part of
 * incoming damage back to the attacker and replays its hit animation. Auto-attack hits consume
 * targetList one entry per call, and each hit target gets an attack-lowering debuff. Auto2 adds an
 * exploding bullet aimed at all enemies on every third effect index. OnTargetSelect fills
 * targetList, or shortens the auto-attack animation when there are no targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class KleinObj : CharObj
{
    /// <summary>
    /// Competes through the target's fArmorByParty, which is passed by ref. A null result means
    /// CompareAfterApply rejected the buff.
    /// </summary>
    [System.Serializable]
    class ClainPartyBuff : HumanTypePartyBuff
    {
        private ClainPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
        }

        public static ClainPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            ClainPartyBuff newBuff = new ClainPartyBuff(skill, buffCaster, effectedTarget);
            if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fArmorByParty))
                return null;

            return newBuff;
        }
    }

    [System.Serializable]
    class ClainAuto1Debuff : iBuffAttribute, iAttackCalculate, iDebuff
    {
        public ClainAuto1Debuff(ProtoSkill _skill, CharObj _Caster, CharObj _attachedChar) : base(_skill, _Caster, _attachedChar)
        {
            lifeTime = buffData.mf_Value3;
        }

        public static ClainAuto1Debuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;

            ClainAuto1Debuff newDebuff = new ClainAuto1Debuff(skill, buffCaster, effectedTarget);

            BuffMgr buffMgr = effectedTarget.myBuff;
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff(newDebuff as iAttackCalculate, newDebuff.isDebuff);
            }
            effectedTarget.AddBuffAttr(newDebuff);

            return newDebuff;
        }


        public float CalcAttack(CharObj hitTarget, float attack)
        {
            // Negated, so the attack calculation gets a reduction, whatever the arguments.
            return -buffData.mf_Value2;
        }

        private int _index = 1;
        public int BuffIndex
        {
            get { return _index; }
        }

        public bool CheckDispel()
        {
            // Returns false when BuffCastChecker denies this debuff on the target.
            if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
                return false;

            return true;
        }
    }

    [System.Serializable]
    class ClainFinalShield : ShieldAttr, iPhysicalAttackedBy, iMagicAttackedBy
    {
        float criticalRate;

        private ClainFinalShield(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget, float _criticalRatio)
            : base(_skill, _caster, _effectTarget)
        {
            // Without an effect group, a fixed VFX path is used instead.
            if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
            {
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
                liveVfxBone = _skill.effectPlayer.BuffEffGroup0[0].bone;
                isShowOnWorldPos = true;
            }
            else
                VFXPath = "Skill/FX_208_Glaurung_Passive";

            infinite = true;
            isShowOnWorldPos = true;
            shieldAmount = buffData.mf_Value1;
            DamageDecRatio = 50f;
            _index = 1;
        }

        public static ClainFinalShield CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRatio)
        {
            ClainFinalShield newShield = new ClainFinalShield(skill, buffCaster, effectedTarget, criticalRatio);

            // IsEffected can reject the cast on this target, and then nothing is drawn or
            // attached.
            if (!newShield.IsEffected(effectedTarget))
                return null;

            newShield.OnDrawBuff();

            effectedTarget.AddBuffAttr(newShield);

            return newShield;
        }

        public List<Animator> animatorList = new List<Animator>();
        public List<Animation> animationList = new List<Animation>();
        protected override GameObject OnDrawBuff()
        {
            // when copy buff designated null. so redraw vfx.
            if (liveVfx == null)
                base.OnDrawBuff();

            // The child components are gathered only once, while each list is empty, so repeated
            // draws reuse them.
            if (animatorList.Count == 0)
                GetChildObjList<Animator>(liveVfx.transform, ref animatorList);

            if (animationList.Count == 0)
                GetChildObjList<Animation>(liveVfx.transform, ref animationList);
            for (int i = 0; i < animatorList.Count; ++i)
            {
                // Stopped animators are restarted before the hit trigger fires.
                if (animatorList[i].speed == 0f)
                    animatorList[i].speed = 1f;

                animatorList[i].SetTrigger("playHit");
            }

            return liveVfx;
        }

        public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
        {
            // No reflection while the target is in stun motion, unless guardUpBuff is on.
            if (effectedTarget.bStunMotion && !effectedTarget.guardUpBuff) return physicalDmg;
            float dmgVal = physicalDmg * (buffData.mf_Value2 / 100f);
            // Reflects buffData value 2 percent, capped at 20% of the shield owner's MaxHp. 1000
            // damage at 30% gives 300, and with a MaxHp of 1200 the cap cuts it to 240. The
            // incoming damage is returned unchanged.
            dmgVal = Mathf.Min(Mathf.Abs(dmgVal), effectedTarget.MaxHp * 0.2f);
            attacker.AddHp(effectedTarget, -dmgVal, 0);
            attacker.PlayReflectHit();

            OnDrawBuff();
            return physicalDmg;
        }

        public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
        {
            // Unlike the physical hook, stun motion blocks reflection here even when guardUpBuff
            // is on.
            if (effectedTarget.bStunMotion) return magicDmg;
            float dmgVal = magicDmg * (buffData.mf_Value2 / 100f);
            dmgVal = Mathf.Min(Mathf.Abs(dmgVal), effectedTarget.MaxHp * 0.2f);
            attacker.AddHp(effectedTarget, -dmgVal, 0);
            attacker.PlayReflectHit();

            OnDrawBuff();
            return magicDmg;
        }

        /// <summary>
        /// Depth-first walk that adds the T component of the given transform and of every
        /// descendant, when present, to the list.
        /// </summary>
        protected void GetChildObjList<T>(Transform child, ref List<T> list) where T : UnityEngine.Object
        {
            if (child.childCount == 0)
            {
                T buff = child.GetComponent(typeof(T)) as T;
                if (buff != null)
                    list.Add(buff);

                return;
            }

            {
                T buff = child.GetComponent(typeof(T)) as T;
                if (buff != null)
                    list.Add(buff);
            }

            for (int i = 0; i < child.childCount; ++i)
                GetChildObjList(child.GetChild(i), ref list);
        }
    }

    [System.Serializable]
    class ClainPassiveShield : ShieldAttr
    {

        /// <summary>
        /// The VFX follows the target's center bone only when the effect position type is SELF;
        /// otherwise it has no bone.
        /// </summary>
        private ClainPassiveShield(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
            if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
            {
                if (_skill.effectPlayer.BuffEffGroup0[0].posType == emEffectBoneType.SELF)
                {
                    liveVfxBone = _effectTarget.centerBone;
                    isShowOnWorldPos = true;
                }
                else
                    liveVfxBone = null;

            }
            shieldAmount = buffData.mf_Value1;
            DamageDecRatio = buffData.mf_Value2;
            _index = 1;
        }

        public static ClainPassiveShield CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            // Cast with no deny, dispel or effect check.
            ClainPassiveShield newShield = new ClainPassiveShield(skill, buffCaster, effectedTarget);

            newShield.OnDrawBuff();

            effectedTarget.AddBuffAttr(newShield);

            return newShield;
        }
    }

    #region other action

    public override void Start()
    {
        base.Start();

        // Outside a battle, only the base start runs.
        if (BattleMgr.s_Instance != null)
        {
            PassiveCast();

            PartyBuffCast();
        }
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        // 최종기
        if (skill.m_eSkillType == eSkillType.FINAL)
        {
            // The shield is cast on this character. There is no return, so base.SkillProcess still
            // runs for the final skill.
            ClainFinalShield.CastBuffTo(skill, this, this, maxRatio);
        }
        else if (skill.m_eSkillType == eSkillType.AUTO1)
        {
            List<CharObj> list = new List<CharObj>();

            // With no queued targets, the call returns without reaching base.
            if (targetList.Count == 0) return;

            // Hits only the front target, then drops it, so successive AUTO1 effect calls walk the
            // list in order. A null front entry is not removed and falls through to base.
            if (targetList[0] != null)
            {
                list.Add(targetList[0]);
                SetSkillHit(list, skill);
                EffectSkillProcess(skill, iEffectIdx);

                targetList.RemoveAt(0);
                return;
            }
        }
        else if (skill.m_eSkillType == eSkillType.AUTO2)
        {
            List<CharObj> objList = new List<CharObj>(skill.objList);

            BulletShooter shooter = null;
            // Fires for effect indices 2, 5, 8 and so on. The bullet explodes, is not limited to
            // one hit, targets every enemy, and reports its hits through Auto2BulletHit.
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) && (iEffectIdx + 1) % 3 == 0)
            {
                shooter.explosionAmount = 3f;
                shooter.hitAlone = false;
                List<CharObj> enemyCharList = GetEnemyCharList();
                shooter.ShootBullet(this, skill.targetPos, enemyCharList, skill, new BulletShooter.HitTheyEventAction(this.Auto2BulletHit));
            }

            // The direct hits on the skill's object list happen on every call, whether or not a
            // bullet fired.
            SetSkillHit(objList, skill);
            EffectSkillProcess(skill, iEffectIdx);
            return;
        }

        base.SkillProcess(skill, iEffectIdx);
    }

    
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
            }

        }
            // 2. normal attack
        else if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                // Each auto-attack hit on an active target adds a new attack debuff.
                ClainAuto1Debuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }

    public bool Auto2BulletHit(List<CharObj> enemyList, ProtoSkill skill)
    {
        SetSkillHit(enemyList, skill);
        return true;
    }

    protected override void OnTargetSelect(int idx)
    {
        if (BattleMgr.s_Instance == null)
            return;

        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);

        if (skill == null || !skill.learnSkill)
            return;


        // When the token executes, targetList is replaced with a copy of the skill's object list,
        // which SkillProcess then consumes.
        if (skillSideEffectsToken.IsExecute())
        {
            targetList.Clear();
            targetList = new List<CharObj>(skill.objList);
        }

        if (targetList.Count == 0)
        {
            float length = anim.GetClipPlayTime(EnumNames.GetName(AnimState.skill_auto1));
            float delay = anim.PlayJump(EnumNames.GetName(AnimState.skill_auto1), 0.85f);
            float delayTime = delay * length;
            // Reduces to 0.85*length - delay*length. For a 2 s clip with a delay of 0.1, 1.5 s is
            // removed from the play time.
            length = (length - (length - (length * 0.85f) + delayTime));

            m_fPlayAniTime -= length;
            return;
        }
        else
        {
            // Faces the first queued target and aims the skill at it, matching the target
            // SkillProcess hits next.
            RotateToTarget(this, targetList[0]);
            skill.targetPos = targetList[0].transform.position;
        }
    }

    public void PassiveCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (skill == null || !skill.learnSkill)
            return;

        ClainPassiveShield.CastBuffTo(skill, this, this);
    }

    public void PartyBuffCast()
    {
        // Like PassiveCast, the party skill is checked for null or learned before it is cast
        // on every ally.
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || !skill.learnSkill)
            return;

        List<CharObj> clist = GetAllyCharList();

        for (int i = 0; i < clist.Count; ++i)
        {
            CharObj csi = clist[i];
            // Allies are passed without null or death checks here, and the returned buff is not
            // kept.
            ClainPartyBuff.CastBuffTo(skill, this, csi);
        }
    }
    #endregion

}
