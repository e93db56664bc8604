/*
 * Character logic for Zerunadia. On Start in a battle it casts a damage-reducing passive on itself
 * and a party HP-recovery buff on each living ally player. Her FINAL heals every allied target
 * and, with PASSIVE2 learned, shields each one. AUTO1 trades a tenth of her own max HP to heal one
 * ally. Other skill types, and every skill outside a battle, fall through to the base
 * SkillProcess.
 */
using System.Collections.Generic;
using System;

public class ZerunadiaObj : CharObj
{
    float criticalRate;

    public ZerunadiaObj()
    {

    }

    public override void Start()
    {
        base.Start();

        // SkillProcess Call을 위한 BM이 없으므로 Return.
        if (BattleMgr.s_Instance == null)
            return;

        SetPassiveBuff();
        SetLeaderBuff();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;



        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;
            var ifCanShooter = true;

            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                ifCanShooter = false;

            var hitTarget = new List<CharObj>(skill.objList);
            switch (skill.m_eSkillType)
            {
                case eSkillType.FINAL:
                    // maxRatio is stored before ZerunadiaFinish reads it. FINAL then plays its
                    // event effects and returns without calling the base handler.
                    criticalRate = maxRatio;
                    ZerunadiaFinish(hitTarget, skill);
                    EffectSkillProcess(skill, iEffectIdx);
                    return;

                case eSkillType.AUTO1:
                    // Only the first allied target is handled. Zerunadia loses 10 percent of her
                    // max HP (MaxHp 8000 costs 800 through a negative SetHeal), the ally is healed
                    // by the skill, and the method returns. With no ally in the list the loop
                    // breaks out to the base handler.
                    for (int i = 0; i < hitTarget.Count; ++i)
                    {
                        var originObj = hitTarget[i];

                        if (!IsAllyCharacter(originObj))
                            continue;

                        var damage = MaxHp * 0.1f;
                        SetHeal(this, -damage, 0);
                        originObj.SetHeal(this, skill, 0);

                        SetEffectApply(skill, originObj);
                        return;
                    }
                    break;
            }
        }

        base.SkillProcess(skill, iEffectIdx);
    }

    protected bool ZerunadiaFinish(List<CharObj> hitTarget, ProtoSkill skillArg)
    {
        // A positive critical rate first casts FinalCriticalHealPowerInc on Zerunadia herself,
        // before any ally is healed.
        if (criticalRate > 0)
            FinalCriticalHealPowerInc.CastBuffTo(criticalRate, this, this);
        
        for (int a = 0; a < hitTarget.Count; ++a)
        {
            var targetObj = hitTarget[a];

            // Non-allies in the hit list are skipped; each ally is healed and then gets
            // SetEffectApply.
            if (!IsAllyCharacter(targetObj))
                continue;

            targetObj.SetHeal(this, skillArg, 0);
            SetEffectApply(skillArg, targetObj);
        }

        return true;
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Only FINAL hits have an effect here: a learned PASSIVE2 casts ZerunadiaShield on the
        // target.
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            var zerunadiaPassive = baseObj.GetSkill(eSkillType.PASSIVE2);

            if (zerunadiaPassive != null && zerunadiaPassive.learnSkill == true)
            {
                ZerunadiaShield.CastBuffTo(zerunadiaPassive, this, hitTarget);
            }
        }
    }

    void SetLeaderBuff()
    {
        var partySkill = baseObj.GetSkill(eSkillType.PARTY);

        if (partySkill == null || partySkill.learnSkill == false)
            return;

        // Requires a learned PARTY skill; each non-null, living ally player then gets a
        // ZerunadiaPartyBuff.
        var originalPlayers = GetAllyPlayerList();

        for (int i = 0; i < originalPlayers.Count; ++i)
        {
            var targetObj = originalPlayers[i];

            if (targetObj == null || targetObj.IsDead())
                continue;

            ZerunadiaPartyBuff.CastBuffTo(partySkill, this, targetObj);
        }
    }

    void SetPassiveBuff()
    {
        var passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (passiveSkill == null || passiveSkill.learnSkill == false)
            return;
			
        ZerunandiaPassiveBuff.CastBuffTo(passiveSkill, this);
    }

    /// <summary>
    /// Self-only passive with infinite set. Magic damage from Region-type skills is cut by
    /// mf_Value1 percent, and damage over time by mf_Value2 percent.
    /// </summary>
    [Serializable]
    class ZerunandiaPassiveBuff : iBuffAttribute, iMagicAttackedBy, iDotAttackBy
    {
        ZerunandiaPassiveBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attachedChar)
            : base(_skill, _Caster, _attachedChar)
        {
            isPermanent = false;
            infinite = true;
        }

        public static ZerunandiaPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
        {
            if (buffCaster == null || buffCaster.IsDead())
                return null;

            ZerunandiaPassiveBuff newBuff = new ZerunandiaPassiveBuff(skill, buffCaster, buffCaster);
            buffCaster.AddBuffAttr(newBuff);

            return newBuff;
        }

        public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
        {
            if (skill.skillinfo.buffType == eBuffType.Region)
            {
                // Example: mf_Value1 of 30 turns 1000 region magic damage into 700; magic from
                // other skills passes through unchanged.
                return magicDmg * (1 - buffData.mf_Value1 / 100);
            }

            return magicDmg;
        }

        public float CalcDotAttackBy(CharObj attacker, float dotDmg)
        {
            // An mf_Value2 of 100 or more brings the result to zero or below.
            return dotDmg * (1 - buffData.mf_Value2 / 100);
        }

        public int BuffIndex
        {
            get { return 0; }
        }
    }


    [Serializable]
    class ZerunadiaPartyBuff : AllTypePartyBuff
    {
        ZerunadiaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
        }

        public new static ZerunadiaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            ZerunadiaPartyBuff newBuff = new ZerunadiaPartyBuff(skill, buffCaster, effectedTarget);

            // Returns null when CompareAfterApply on fIncHpRecoverByParty reports false.
            if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncHpRecoverByParty) == false)
            {
                return null;
            }

            return newBuff;
        }
    }

    /// <summary>
    /// Shield with an amount of mf_Value1 and a damage reduction ratio of mf_Value2, shown at its
    /// world position and set infinite.
    /// </summary>
    [Serializable]
    class ZerunadiaShield : ShieldAttr
    {
        ZerunadiaShield(ProtoSkill _skill, CharObj _caster , CharObj _effectTarget) : 
            base(_skill , _caster ,_effectTarget)
        {
            VFXPath = "FX_010_Periel_Skill_final_Tigon";
            isNeedRotation = false;
            shieldAmount = buffData.mf_Value1;
            infinite = true;
            isShowOnWorldPos = true;
            DamageDecRatio = buffData.mf_Value2;
            _index = 1;
        }

        public new static ZerunadiaShield CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            ZerunadiaShield newBuff = new ZerunadiaShield(skill, buffCaster, effectedTarget);

            // Attached and drawn only when CheckOverwrite allows a new shield.
            if (newBuff.CheckOverwrite())
            {
                newBuff.OnDrawBuff();
                effectedTarget.AddBuffAttr(newBuff);
            }

            return newBuff;
        }

        public bool CheckOverwrite()
        {
            // Dummy monsters never get this shield. If a ZerunadiaShield already exists, its
            // shieldAmount is reset to mf_Value1 and no second one is added.
            if (effectedTarget.bDummyMon)
                return false;

            for (int i = 0; i < effectedTarget.buffAttrList.Count; ++i)
            {
                var buffAttr = effectedTarget.buffAttrList[i];

                if (buffAttr != null && buffAttr is ZerunadiaShield)
                {
                    var prevBuff = buffAttr as ZerunadiaShield;
                    prevBuff.shieldAmount = buffData.mf_Value1;
                    return false;
                }
            }
            return true;
        }


    }
}
