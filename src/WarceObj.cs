/*
 * Sets up a character whose skills apply buffs and debuffs declared inside its class.
 * SetEffectApply maps each hit to a debuff by skill type: the final skill lowers armor and resist,
 * AUTO1 sets the heal-disturb flag for a time, and AUTO2 applies bleeding damage over time. Start
 * casts a party buff that raises allies' maximum HP. AddHp casts a flat armor-and-attack passive
 * on this character the first time a change would bring its health to half or below. Each buff
 * builds itself through a static CastBuffTo that runs the deny or resist checks and registers it
 * on the target.
 */
#region using
using Locus.NetMessage;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#endregion

public class WarceObj : CharObj
{
    #region WarcePassiveBuff
    [System.Serializable]
    public class WarcePassiveBuff : VFXBuffAttribute, iArmorCalculate, iAttackCalculate, iRemoveAbleBuff
    {
        int _index = 1;

        protected WarcePassiveBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
            : base(_skill, _Caster, _attacedChar)
        {
            infinite = true;
            if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            vfxLifeTime = 0;
            isPermanent = true;
            isNeedRotation = false;
            Caster = _Caster;
            buffData.buffType = eBuffType.Good;
        }

        public int BuffIndex
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Draws the visual, then injects the buff into the BuffMgr once under each of its armor
        /// and attack interfaces before adding it to the target's buff list.
        /// </summary>
        public static WarcePassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new WarcePassiveBuff(skill, buffCaster, effectedTarget);
            if (BuffCastChecker.IsDeniedCastBuff(buff, effectedTarget)) return null;
            buff.OnDrawBuff();
            var buffMgr = effectedTarget.myBuff;
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff(buff as iArmorCalculate, buff.isDebuff);
                buffMgr.InjectNewBuff(buff as iAttackCalculate, buff.isDebuff);
            }
            effectedTarget.AddBuffAttr(buff);

            return buff;
        }

        #region iBuff implementation
        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }
        #endregion

        public float CalcArmor(CharObj attacker, float armorVal)
        {
            return buffData.mf_Value1;
        }

        public float CalcAttack(CharObj attacker, float resistVal)
        {
            return buffData.mf_Value2;
        }
    }
    #endregion

    #region WarceHealDistubDeBuff
    [System.Serializable]
    public class WarceHealDistubDeBuff : VFXBuffAttribute, iRemoveAbleBuff, iCheckEffectLv, iDebuff
    {
        float vfxDuration;
        float effectLv;
        int _index = 1;
        protected WarceHealDistubDeBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget) : base(_skill, _caster, _effectedTarget)
        {
            isPermanent = false;
            VFXPath = "Common/FX_Hit_Poision";
            SetBuffLv(_skill, buffData.mf_Value2);
            lifeTime = buffData.mf_Value3;
            vfxLifeTime = 1.5f;
        }

        public static WarceHealDistubDeBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new WarceHealDistubDeBuff(skill, buffCaster, effectedTarget);
            if (buff.CheckDispel())
            {
                effectedTarget.AddBuffAttr(buff);
                buff.OnDrawBuff();
                return buff;
            }
            return null;
        }

        #region iBuff implementation

        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }


        /// <summary>
        /// While lifeTime is positive or forceDestroy is set, sets isOnHealDisturb again on every
        /// update. It also redraws the visual each time vfxDuration reaches vfxLifeTime (1.5), then
        /// resets the counter to 0.
        /// </summary>
        public override void UpdateTimeDelta(float timeDelta)
        {
            base.UpdateTimeDelta(timeDelta);

            vfxDuration += timeDelta;
            if (lifeTime > 0 || forceDestroy)
            {
                effectedTarget.isOnHealDisturb = true;
                if (vfxDuration >= vfxLifeTime)
                {
                    this.OnDrawBuff();
                    vfxDuration = 0;
                }
            }
        }

        /// <summary>
        /// Clears isOnHealDisturb when the debuff is removed.
        /// </summary>
        public override void DeleteBuff()
        {
            effectedTarget.isOnHealDisturb = false;
            base.DeleteBuff();
        }

        #endregion

        /// <summary>
        /// Returns true only when a new debuff should be added; it fails on a lost effect-level
        /// roll or a deny check. If an existing one has less lifeTime left, it takes over the new
        /// lifeTime, caster and effectLv, and false is returned so nothing is added. An existing
        /// one with equal or longer lifeTime does not stop the loop.
        /// </summary>
        public bool CheckDispel()
        {
            if (this.CheckCrowdControlApply() == false) return false;

            if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget)) return false;
            for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
            {
                if (effectedTarget.buffAttrList[i] is WarceHealDistubDeBuff)
                {
                    WarceHealDistubDeBuff oldBuff = effectedTarget.buffAttrList[i] as WarceHealDistubDeBuff;
                    if (oldBuff.lifeTime < this.lifeTime)
                    {
                        oldBuff.lifeTime = this.lifeTime;
                        oldBuff.Caster = Caster;
                        oldBuff.effectLv = this.effectLv;
                        return false;
                    }
                }
            }
            return true;
        }

        public void SetBuffLv(ProtoSkill skillInfo, float lvVal)
        {
            effectLv = lvVal;
        }

        #region iCheckEffectLv implementation

        /// <summary>
        /// Compares the target's effectResistLevel with this debuff's effectLv through
        /// CharObj.IsSkillActivate.
        /// </summary>
        public bool CheckCrowdControlApply()
        {
            float effectedLv = this.effectedTarget.effectResistLevel;
            float effectLv = this.effectLv;
            return CharObj.IsSkillActivate(effectedLv, effectLv);
        }

        public int BuffIndex
        {
            get
            {
                return _index;
            }
        }

        public float EffectLv
        {
            get
            {
                return this.effectLv;
            }
        }

        public int GroupNum
        {
            get
            {
                return 204;
            }
        }

        #endregion
    }
    #endregion
    #region WarceFinalBuff
    [System.Serializable]
    public class WarceFinalDeBuff : iBuffAttribute, iArmorCalculate, iResistCalculate, iRemoveAbleBuff, iDebuff
    {
        int _index = 1;

        protected WarceFinalDeBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
            : base(_skill, _Caster, _attacedChar)
        {
            isPermanent = false;
            lifeTime = buffData.mf_Value4;
        }

        public int BuffIndex
        {
            get
            {
                return _index;
            }
        }

        public static WarceFinalDeBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new WarceFinalDeBuff(skill, buffCaster, effectedTarget);
            // Only the deny check applies, with no effect-level roll. On success the debuff is
            // registered under both its armor and resist interfaces, and no visual is drawn here.
            if (buff.CheckDispel())
            {
                effectedTarget.AddBuffAttr(buff);
                BuffMgr buffMgr = effectedTarget.myBuff;
                buffMgr.InjectNewBuff(buff as iArmorCalculate, buff.isDebuff);
                buffMgr.InjectNewBuff(buff as iResistCalculate, buff.isDebuff);
                return buff;
            }
            return null;
        }

        #region iBuff implementation

        public float CalcArmor(CharObj attacker, float armorVal)
        {
            return -buffData.mf_Value2;
        }

        public float CalcResist(CharObj attacker, float resistVal)
        {
            return -buffData.mf_Value3;
        }

        public bool CheckDispel()
        {
            if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget)) return false;
            return true;
        }

        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }
        #endregion
    }
    #endregion
    #region WarceAuto2Bleeding
    [System.Serializable]
    public class WarceAuto2Bleeding : DoTAttr, iRemoveAbleBuff
    {
        private WarceAuto2Bleeding(ProtoSkill skill, CharObj _caster, CharObj _attachedChar) : base(skill, _caster, _attachedChar)
        {
            buffData.mb_Permanent = false;
            SetDotDamageInfo(skill, buffData.mf_Value3, buffData.mf_Value4, buffData.mf_Value2);
            if (skill.effectPlayer.BuffEffGroup0.Length > 0)
            {
                VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
            }
            else
            {
                VFXPath = "Common/Fx_Bleeding";
            }
            vfxLifeTime = 1;
            liveVfxBone = _attachedChar.headBone;
            isNeedRotation = false;
            isShowOnWorldPos = true;
        }

        public static WarceAuto2Bleeding CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new WarceAuto2Bleeding(skill, buffCaster, effectedTarget);
            if (buff.CheckDispel())
            {
                buff.OnDrawBuff();
                effectedTarget.AddBuffAttr(buff);
                return buff;
            }
            return null;
        }

        public int buffIndex
        {
            get
            {
                return BuffIndex;
            }
        }

        #region iBuff implementation

        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }

        #endregion

        /// <summary>
        /// Turns the bleeding skin off before the base removal; OnDrawBuff turns it on, so every
        /// redraw sets it again.
        /// </summary>
        public override void DeleteBuff()
        {
            effectedTarget.SetBleedingSkin(false);
            base.DeleteBuff();
        }

        protected override GameObject OnDrawBuff()
        {
            effectedTarget.SetBleedingSkin(true);
            return base.OnDrawBuff();
        }
    }
    #endregion

    public WarceObj() : base()
    {
    }

    public override void Start()
    {
        base.Start();
        if (BattleMgr.s_Instance == null) return;
        SetPartyBuffCast();
    }

    /// <summary>
    /// An idx of 0 turns the rim outline on; any other value turns it off, with the same colour and
    /// width.
    /// </summary>
    public void RimEffect(float idx)
    {
        if (idx == 0)
        {
            CharRimOutline(true, new Color(1, 132f / 255, 0, 1), 0.0146f);
        }
        else
        {
            CharRimOutline(false, new Color(1, 132f / 255, 0, 1), 0.0146f);
        }
    }

    /// <summary>
    /// Applies one debuff per hit according to skill type; inactive targets and other skill types
    /// get nothing.
    /// </summary>
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                WarceFinalDeBuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                WarceHealDistubDeBuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO2)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                WarceAuto2Bleeding.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }

    /// <summary>
    /// Projects the health after this change as Hp plus the rounded sum of hpVal and addHpVal,
    /// before base.AddHp applies it. If the passive is learned and not yet fired, and the
    /// projection is at or below half of MaxHp, SetPassive runs first. For example, MaxHp 1000, Hp
    /// 600 and hpVal -150.4 round to 450, which triggers it.
    /// </summary>
    public override float AddHp(CharObj attacker, float hpVal, float addHpVal = 0)
    {
        if (IsDead()) return 0;

        float retVal = 0;

        retVal = hpVal + addHpVal;

        int iHpVal = Mathf.RoundToInt(retVal);
        float iHp = this.Hp;
        iHp = iHp + (float)iHpVal;

        var skillInfo = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skillInfo != null && skillInfo.learnSkill == true)
        {
            if (iHp <= (MaxHp / 2) && this.bSelfPassive == false)
            {
                this.SetPassive();
            }
        }

        retVal = base.AddHp(attacker, hpVal, addHpVal);

        return retVal;
    }

    ///////////////////////////////////Skill

    void SetPartyBuffCast()
    {
        // Casts the party buff on each living ally from GetAllyPlayerList, skipping null entries.
        ProtoSkill skillInfo = this.baseObj.GetSkill(eSkillType.PARTY);
        if (skillInfo == null || skillInfo.learnSkill == false) return;
        List<CharObj> targetList = GetAllyPlayerList();
        for (int i = 0; i < targetList.Count; i++)
        {
            CharObj target = targetList[i];
            if (target == null) continue;
            if (target.IsDead()) continue;

            WarcePartyBuff.CastBuffTo(skillInfo, this, target);
        }
    }

    /// <summary>
    /// Sets bSelfPassive before casting, so AddHp will not call this again even if the cast is
    /// refused.
    /// </summary>
    void SetPassive()
    {
        ProtoSkill skill = this.baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false) return;
        this.bSelfPassive = true;
        WarcePassiveBuff.CastBuffTo(skill, this, this);
    }

    #region WarcePartyBuff

    [System.Serializable]
    class WarcePartyBuff : BeastTypePartyBuff
    {
        private WarcePartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
        {
        }

        /// <summary>
        /// Passes the target's fIncMaxHpByParty by reference to CompareAfterApply and returns null
        /// when that reports false.
        /// </summary>
        public static WarcePartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            var buff = new WarcePartyBuff(skill, buffCaster, effectedTarget);
            if (!buff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncMaxHpByParty))
                return null;
            return buff;
        }
    }
    #endregion
}
