/*
 * A character whose AUTO1 skill makes each target bleed before the hits land, and whose final
 * skill hits and then stuns every target. SetEffectApply also stuns targets hit by the final
 * skill. In a battle, Start gives the character a self buff that scales with the number of
 * Beast-race allies. It also gives each living ally a max-HP party buff, plus a second party buff
 * when PARTY2 is learned. EffectSkillProcess runs after any non-null skill, except when AUTO1 has
 * no targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RipudanObj : CharObj
{
    public override void Start()
    {
        base.Start();
        // Outside a battle, no passive buffs are cast.
        if (BattleMgr.s_Instance == null) return;

        RipudanPersonalBuffCast();
        RipudanPartyBuffCast();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null) return;
        if (BattleMgr.s_Instance != null)
        {
            List<CharObj> list = new List<CharObj>(skill.objList);
            if (skill.m_eSkillType == eSkillType.ATTACK) SetAttackHit(list, skill);
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                // An AUTO1 with no targets returns here, skipping both the hits and
                // EffectSkillProcess.
                if (list.Count == 0) return;

                for (int i = 0; i < list.Count; i++)
                {
                    // skillSideEffectsToken is checked separately for each target before bleeding
                    // is cast on it.
                    if (list[i] != null && skillSideEffectsToken.IsExecute())
                    {
                        RipudanAuto1Bleeding.CastBuffTo(skill, this, list[i]);
                    }
                }

                SetSkillHit(list, skill);
            }
            else if (skill.m_eSkillType == eSkillType.FINAL)
            {
                // Hits are applied first, and then a stun is tried on every target in the copied
                // list.
                SetSkillHit(list, skill);

                for (int i = 0; i < list.Count; i++)
                {
                    RipudanStunDebuff.CastBuffTo(skill, this, list[i]);
                }
            }
            else SetSkillHit(list, skill);
        }
        EffectSkillProcess(skill, iEffectIdx);
    }


    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Only final-skill hits lead to a stun attempt.
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            RipudanStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
    }
    #region Passive

    void RipudanPersonalBuffCast()
    {

        // The PASSIVE skill drives a buff that the character casts on itself when learned.
        ProtoSkill personalSkill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (!personalSkill.learnSkill) return;
        RipudanPersonalBuff.CastBuffTo(personalSkill, this, this);
    }

    void RipudanPartyBuffCast()
    {
        //Passive1
        ProtoSkill passive1Skill = baseObj.GetSkill(eSkillType.PARTY);
        // The PARTY skill gates both buffs. When it is not learned, the PARTY2 buff is not cast
        // either.
        if (passive1Skill == null || !passive1Skill.learnSkill) return;

        //Passive3
        ProtoSkill passive3Skill = baseObj.GetSkill(eSkillType.PARTY2);


        List<CharObj> AllyPlayerList = GetAllyPlayerList();
        for (int i = 0; i < AllyPlayerList.Count; i++)
        {
            CharObj allyObject = AllyPlayerList[i];
            if (allyObject == null || allyObject.IsDead()) continue;
            RipudanPartyBuff.CastBuffTo(passive1Skill, this, allyObject);

            // The legend party buff goes only to allies that already passed the same null and dead
            // checks.
            if (passive3Skill != null && passive3Skill.learnSkill)
            {
                RipudanLegendPartyBuff.CastBuffTo(passive3Skill, this, allyObject);
            }


        }
    }
    #endregion
}
#region buffs

/// <summary>
/// Bleeding damage-over-time whose damage info comes from mf_Value1, mf_Value4 and mf_Value2. It
/// uses the skill's first buff effect resource, or a default path.
/// </summary>
[Serializable]
public class RipudanAuto1Bleeding : DoTAttr, iRemoveAbleBuff
{
    RipudanAuto1Bleeding(ProtoSkill skill, CharObj _caster, CharObj _attachedChar) : base(skill, _caster, _attachedChar)
    {
        buffData.mb_Permanent = false;
        SetDotDamageInfo(skill, buffData.mf_Value1, buffData.mf_Value4, buffData.mf_Value2);
        if(skill.effectPlayer.BuffEffGroup0.Length>0) VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
        else VFXPath = "Common/Fx_Bleeding";
        vfxLifeTime = 1f;
        liveVfxBone = _attachedChar.headBone; isNeedRotation = false;
        isShowOnWorldPos = true;
    }

    public static new RipudanAuto1Bleeding CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        // Returns null for a missing or dead target, or when CheckDispel rejects the bleeding.
        // Otherwise it draws the effect before attaching it.
        if (effectedTarget == null || effectedTarget.IsDead()) return null;

        RipudanAuto1Bleeding newBuff = new RipudanAuto1Bleeding(skill, buffCaster, effectedTarget);

        if (newBuff.CheckDispel())
        {
            newBuff.OnDrawBuff();
            effectedTarget.AddBuffAttr(newBuff);
            return newBuff;
        }

        return null;
    }

    // Property
    public int buffIndex { get { return BuffIndex; } }

    /// <summary>
    /// Only marks the state as Release rather than releasing at once.
    /// </summary>
    public void RemoveBuff()
    {
        stateSign = iBuffAttribute.eBuffState.Release;
    }

    public override void ReleaseBuff()
    {
        // Turns the target's bleeding skin off before the base release.
        effectedTarget.SetBleedingSkin(false);
        base.ReleaseBuff();
    }

    protected override GameObject OnDrawBuff()
    {
        // Turns the bleeding skin on whenever the buff is drawn.
        effectedTarget.SetBleedingSkin(true);
        return base.OnDrawBuff();
    }
}

/// <summary>
/// Permanent self buff. Resist is a flat mf_Value1, and attack and armor scale with the count of
/// Beast-race allies, taken once when the buff is built.
/// </summary>
[Serializable]
class RipudanPersonalBuff : iBuffAttribute, iArmorCalculate, iResistCalculate, iAttackCalculate, iBuff
{
    float incAttackDmg;
    float incArmor;
    float incResist;

    RipudanPersonalBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget) : base(_skill, _caster, _effectedTarget)
    {
        incResist = buffData.mf_Value1;

        List<CharObj> AllyPlayerList = _caster.GetAllyPlayerList();
        int MilkPieceCount = 0;
        for (int i = 0; i < AllyPlayerList.Count; i++)
        {
            if (AllyPlayerList[i].baseObj.m_eHeroRace == eHeroRace.Beast) MilkPieceCount += 1;
        }
        // The count is capped at 6. With 4 Beast allies and mf_Value2 15, the attack bonus is 60;
        // with 8 allies it is treated as 6, giving 90.
        MilkPieceCount = Mathf.Clamp(MilkPieceCount, 0, 6);

        incAttackDmg = MilkPieceCount * buffData.mf_Value2;
        incArmor = MilkPieceCount * buffData.mf_Value3;
    }

    public static RipudanPersonalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        RipudanPersonalBuff newBuff = new RipudanPersonalBuff(skill, buffCaster, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget)) return null;

        effectedTarget.AddBuffAttr(newBuff);
        return newBuff;
    }

    /// <summary>
    /// All three hooks ignore the incoming value and return the fixed bonus computed in the
    /// constructor.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        return incAttackDmg;

    }

    public float CalcArmor(CharObj attacker, float armorVal)
    {
        return incArmor;
    }

    public float CalcResist(CharObj attacker, float resistVal)
    {
        return incResist;
    }

    const int _index = 0;
    public int BuffIndex { get { return _index; } }
}
[Serializable]
class RipudanStunDebuff : StunAttr
{
    /// <summary>
    /// The stun level comes from mf_Value2 and its duration from mf_Value3.
    /// </summary>
    protected RipudanStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
    {
        SetBuffLv(_skill, buffData.mf_Value2);
        lifeTime = buffData.mf_Value3;
    }

    public static new RipudanStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null || effectedChar.IsDead()) return null;

        RipudanStunDebuff newBuff = new RipudanStunDebuff(skill, buffCaster, effectedChar);
        // The stun must pass the crowd-control check and then CheckDispel before it is drawn and
        // attached.
        if (newBuff.CheckCrowdControlApply())
        {
            if (newBuff.CheckDispel())
            {
                newBuff.OnDrawBuff();
                effectedChar.AddBuffAttr(newBuff);
                return newBuff;
            }
        }
        return null;
    }
}


/// <summary>
/// Party buff that CompareAfterApply checks against the ally's fIncMaxHpByParty field. It returns
/// null when the comparison rejects it.
/// </summary>
[Serializable]
public class RipudanPartyBuff : BeastTypePartyBuff
{
    RipudanPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget) : base(_skill, _caster, _effectedTarget) { }

    public static new RipudanPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        RipudanPartyBuff newBuff = new RipudanPartyBuff(skill, buffCaster, effectedTarget);
        if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncMaxHpByParty))
            return newBuff;

        return null;
    }
}
#endregion
