/*
 * A character that breaks into the field. When a battle manager exists, basic attacks hit
 * directly, and the final skill gives itself a damage-nullifying buff, may restore mana through
 * its passive and then hits. AUTO1 only casts a timed self buff, and other skills hit normally.
 * EffectSkillProcess runs for every non-null skill, even outside a battle. Start gives non-summon
 * allies a party armor buff and gives itself a legend buff that heals it for part of its
 * basic-attack damage. The landing point for the break-in is fixed in dragon battles; otherwise it
 * is searched near AUTO1's first target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoloObj : BreakIntoCharObj {
    public override void Start()
    {
        // Outside a battle, the leader buff and legend buff are not cast.
        base.Start();
        if (BattleMgr.s_Instance == null)
            return;
        SetLeaderBuff();
        SetLegendBuff();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null) return;

        bool isFindBullatShooter = true;
        if (BattleMgr.s_Instance != null)
        {
            BulletShooter bshooter = null;
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out bshooter))
            {
                isFindBullatShooter = false;
            }

            // The hit code gets its own copy of the skill's target list rather than the skill's
            // list itself.
            List<CharObj> list = new List<CharObj>(skill.objList);

            if (skill.m_eSkillType == eSkillType.ATTACK) SetAttackHit(list, skill);
            else if (skill.m_eSkillType == eSkillType.FINAL)
            {
                // The nullifying self buff is cast before the final skill's hits are applied.
                PoloFinalBuff.CastBuffTo(skill, this, this);

                if (skillSideEffectsToken.IsExecute())
                {
                    ProtoSkill passive1Skill = baseObj.GetSkill(eSkillType.PASSIVE);

                    if (passive1Skill.learnSkill)
                    {
                        float recoverCashPoint = 0;
                        // Mana gained is val[0] percent of MaxManaPoint. For example, 300 max mana
                        // and val[0] 20 give 60.
                        recoverCashPoint = MaxManaPoint * (passive1Skill.skillinfo.val[0] / 100f);
                        AddMana(recoverCashPoint, true);
                    }
                }

                SetSkillHit(list, skill);
            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                // AUTO1 only buffs the caster and calls no hit method.
                PoloAuto1Buff.CastBuffTo(skill, this, this);
            }
            else SetSkillHit(list, skill);
        }

        // Also runs when there is no battle manager, because it sits outside that branch.
        if (skill == null) return;
        EffectSkillProcess(skill, iEffectIdx);
    }

    #region Passive

    /// <summary>
    /// Needs the PARTY skill to be learned. It skips allies that are null, dead or summons.
    /// </summary>
    void SetLeaderBuff()
    {
        List<CharObj> AllyPlayerList = GetAllyPlayerList();
        ProtoSkill passive_1Skill = baseObj.GetSkill(eSkillType.PARTY);

        if (passive_1Skill == null || !passive_1Skill.learnSkill) return;
        for (int i = 0; i < AllyPlayerList.Count; i++)
        {
            CharObj allyPlayer = AllyPlayerList[i];
            if (allyPlayer == null || allyPlayer.IsDead() || allyPlayer.IsSummon()) continue;
            PoloPartyBuff.CastBuffTo(passive_1Skill, this, allyPlayer);
        }
    }

    /// <summary>
    /// The PASSIVE2 skill drives a buff that the character casts on itself.
    /// </summary>
    void SetLegendBuff()
    {
        ProtoSkill auto1Skill = baseObj.GetSkill(eSkillType.PASSIVE2);

        if (auto1Skill == null || !auto1Skill.learnSkill) return;
        PoloLegendBuff.CastBuffTo(auto1Skill, this, this);
    }
    #endregion

    #region Transform
    /// <summary>
    /// In a dragon battle it returns a fixed point. Otherwise it faces AUTO1's first target, makes
    /// it the main target and searches a 3-wide, 6.5-tall rectangle centred on that target's x
    /// against the enemy list. A target at x 4 gives a rectangle from x 2.5 to 5.5. Vector3.one is
    /// the fallback when there is no target.
    /// </summary>
    protected override Vector3 GetLandingPosition(int index)
    {
        if (BattleMgr.IsDragonBattle())
        {
            return new Vector3(3.5f, 0f, 2.28f);
        }
        else
        {
            ProtoSkill auto1 = baseObj.GetSkill(eSkillType.AUTO1);

            if (auto1.objList.Count > 0 && auto1.objList[0] != null)
            {
                gameObject.transform.LookAt(auto1.objList[0].transform);
                m_MainTarget = auto1.objList[0];

                Rect sectorRect = new Rect(auto1.objList[0].transform.position.x - 1.5f, -0.75f, 3f, 6.5f);
                return RecurvFindingSector(sectorRect, GetEnemyCharList());
            }

            return Vector3.one;
        }
    }

    protected override void OnAfterBreakInto(int idx)
    {
        // Clears the break-in flag once the break-in has finished.
        isBreakIntoOn = false;
    }
    #endregion

    /// <summary>
    /// Party buff that CompareAfterApply checks against the ally's fArmorByParty field. It returns
    /// null when the comparison rejects it.
    /// </summary>
    [Serializable]
    class PoloPartyBuff : BeastTypePartyBuff
    {
        PoloPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget) { }

        public static PoloPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            PoloPartyBuff newBuff = new PoloPartyBuff(skill, buffCaster, effectedTarget);
            if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fArmorByParty))
                return null;
            return newBuff;
        }
    }

    /// <summary>
    /// Timed self buff. Its lifetime comes from mf_Value2, falling back to 10 seconds when that is
    /// zero, and the VFX lasts as long as the buff.
    /// </summary>
    [Serializable]
    public class PoloAuto1Buff : VFXBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy, iBuff {
        int _index = 1;
        public int BuffIndex { get { return _index; } }
        protected PoloAuto1Buff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
        {
            isPermanent = false;
            infinite = false;
            lifeTime = buffData.mf_Value2;
            if (lifeTime == 0f)
                lifeTime = 10f;
            vfxLifeTime = lifeTime;
        }

        public static PoloAuto1Buff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;

            PoloAuto1Buff newBuff = new PoloAuto1Buff(skill, buffCaster, effectedTarget);
            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
            {
                return null;
            }

            // The buff is attached before its VFX is drawn, and the buff manager injections follow
            // only when the target has a manager.
            effectedTarget.AddBuffAttr(newBuff);
            newBuff.OnDrawBuff();

            BuffMgr buffMgr = effectedTarget.myBuff;
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff(newBuff as iAttackCalculate, newBuff.isDebuff);
                buffMgr.InjectNewBuff(newBuff as iArmorCalculate, newBuff.isDebuff);
            }
            return newBuff;
        }

        public float CalcAttack(CharObj hitTarget, float attack)
        {
            // Scales attack by mf_Value1 percent: attack 200 with mf_Value1 30 gives 60.
            return attack * (buffData.mf_Value1 / 100f);
        }

        public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
        {
            // Damage taken is cut by mf_Value1 percent: 1000 physical with mf_Value1 30 becomes
            // 700.
            return physicalDmg * (1f - buffData.mf_Value1 / 100f);
        }

        public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
        {
            // Magic damage uses the same cut as physical.
            return magicDmg * (1f - buffData.mf_Value1 / 100f);
        }
    }

    [Serializable]
    public class PoloFinalBuff : VFXBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy, iBuff
    {
        int _index = 0;
        public int BuffIndex { get { return _index; } }

        protected PoloFinalBuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
        {
            isPermanent = true;
            lifeTime = 0.7f;
        }

        /// <summary>
        /// Returns null when BuffCastChecker denies the buff or when CompareAfterApply finds a
        /// stronger buff of this kind already on the target.
        /// </summary>
        public static PoloFinalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            PoloFinalBuff newBuff = new PoloFinalBuff(skill, buffCaster, effectedTarget);

            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
            {
                return null;
            }
            if (!newBuff.CompareAfterApply(skill, effectedTarget))
            {
                return null;
            }

            effectedTarget.AddBuffAttr(newBuff);
            newBuff.OnDrawBuff();
            return newBuff;
        }

        public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
        {
            physicalDmg = physicalDmg * (0f / 100f);
            return physicalDmg;
        }

        public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
        {
            magicDmg = magicDmg * (0f / 100f);
            return magicDmg;
        }

        /// <summary>
        /// Rejects the buff when any existing buff of this kind has mf_Value1 above the skill's
        /// val[0]. An equal or lower value passes, and the buff is added before true is returned.
        /// </summary>
        public bool CompareAfterApply(ProtoSkill skill, CharObj effectedChar)
        {
            for (int i = 0; i < effectedChar.buffAttrList.Count; i++)
            {
                if (effectedChar.buffAttrList[i] is PoloFinalBuff)
                {
                    PoloFinalBuff poloFinalBuff = effectedChar.buffAttrList[i] as PoloFinalBuff;
                    if (poloFinalBuff.buffData.mf_Value1 > skill.skillinfo.val[0])
                        return false;
                }
            }

            effectedChar.AddBuffAttr(this);
            return true;
        }

        public override void DeleteBuff()
        {
            // The live VFX object is destroyed after the base deletion.
            base.DeleteBuff();
            UnityEngine.Object.Destroy(liveVfx);
        }
    }

    /// <summary>
    /// Permanent self buff that returns 0 from CalcPureDamage, so it adds no damage. It records
    /// mf_Value1 percent of the pure damage from basic attacks made by the buffed character, and
    /// heals the total on the next update.
    /// </summary>
    public class PoloLegendBuff : iBuffAttribute, iPureDamageBuff, iBuff {
        protected PoloLegendBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
        {
            isPermanent = true;
        }

        public static PoloLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            PoloLegendBuff newBuff = new PoloLegendBuff(skill, buffCaster, effectedTarget);
            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget)) return null;

            effectedTarget.AddBuffAttr(newBuff);
            return newBuff;
        }

        bool needDrainCalc;
        Queue<float> totDrains = new Queue<float>();

        public float CalcPureDamage(CharObj attacker, float pureDamage, eSkillType atkType)
        {
            // Only basic attacks whose attacker is the buffed character itself count. For example,
            // 500 pure damage with mf_Value1 10 queues 50.
            if (attacker != effectedTarget || atkType != eSkillType.ATTACK) return 0f;
            float currentDrain = pureDamage * (buffData.mf_Value1 / 100f);
            totDrains.Enqueue(currentDrain);

            if (currentDrain > 0f)
            {
                DBG.Log(currentDrain);
                // Only a positive drain sets the flag. A zero entry stays queued and adds nothing
                // when the queue is next emptied.
                needDrainCalc = true;
            }

            return 0f;
        }

        /// <summary>
        /// When flagged, it empties the queue into one sum and heals once. Two hits draining 50 and
        /// 30 give a single heal of 80, and then the flag is cleared.
        /// </summary>
        public override void UpdateTimeDelta(float timeDelta)
        {
            base.UpdateTimeDelta(timeDelta);
            if (needDrainCalc)
            {
            float recoverValue = 0f;
                DBG.Log("Queue count: " + totDrains.Count);
                while (totDrains.Count != 0f)
                {
                    recoverValue += totDrains.Dequeue();
            }

            effectedTarget.SetHeal(effectedTarget, recoverValue, 0);
                DBG.Log("tot Drain: " + recoverValue);
                needDrainCalc = false;
        }
        }

        const int _index = 1; // 단일 버프라면 따로 인덱스 사용안함.
        public int BuffIndex { get { return _index; } }
    }
}
