/*
 * Computes the damage one CharObj deals to a target and runs crowd-control and hit reactions on
 * the character. GetNormalDamage and GetSkillDamage follow the same pipeline: sum the attacker's
 * effected buff contributions, add party and enchant bonuses, let the target's "attacked by" buffs
 * rewrite the value in BuffIndex order, reduce it through CalcDamageValue against armor or
 * resistance, then add pure-damage buffs from both sides. SetNowKill reuses GetSkillDamage to
 * preview a hit before rolling an instant kill. The Set...Character methods start coroutines that
 * count down shared timer fields only while m_bStateStop is false, and on release clear flags such
 * as m_bAttackCancel and invoke releaseCCNotifyAction. The animation coroutines write
 * tempAnimState, topAnimState or skillAnimState, wait one clip length, and reset that state only
 * if nothing else has changed it meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CharObj : MonoBehaviour
{
    /// <summary>
    /// Builds basic-attack damage on hitTarget from fDamage. subDamageRatio is the share of flat
    /// sub damage in the total measured before the target's buffs, the critical roll and armor, so
    /// it describes the value at that stage only.
    /// </summary>
    public virtual float GetNormalDamage(CharObj hitTarget, float fDamage, out float subDamageRatio)
    {
        // Filled from both the attacker's and the target's buffs; these run last, on the value
        // after armor reduction.
        List<iPureDamageBuff> purebuffList = new List<iPureDamageBuff>();
        // Fires on every call, before any calculation, even when the hit later comes out as zero.
        if (realAttackNotifyAction != null)
        {
            //실제 공격 충돌 되었을때
            realAttackNotifyAction(this, hitTarget);
        }
        // Holds flat extra damage; it is added to the hit only when the sum is positive, though it
        // still feeds subDamageRatio.
        float fSubDamageVal = 0f;
        //<Weapon setting>
        if (m_iVnum == 10009 || m_iVnum == 12039 || m_iVnum == 14023)
        {
            // The mark bonus applies only while the marked target is alive and is the one being
            // hit, and it reads val[0] of this character's AUTO1 skill.
            if (m_MarkTarget != null && !m_MarkTarget.IsDead() && m_MarkTarget == hitTarget)
            {
                fSubDamageVal += baseObj.GetSkill(eSkillType.AUTO1).skillinfo.val[0];
            }
        }
        //원본 데미지
        float fNowDamage = fDamage;
        //<EnchantOption>
        float fEnchantDamage = fDamage * ((fAttackByTokko - fAttackDecByTokko) / 100);
        //타입 상성 및 버프에 따른 공격력 증감
        float fAttackBySubDamage = 0f;
        // Starts from the race relation result and then collects iAttackCalculate values, so it
        // can end up negative.
        float fTotalAttackValue = 0f;
        if (raceRelation != null)
        {
            fTotalAttackValue = raceRelation.CalcAttack(hitTarget, fDamage);
        }
        float fTotArmorPenetration = 0f;

        // Each buff is tested against every interface, so one buff can add to several sums.
        // fNowDamage still equals fDamage throughout this loop, so the buff results do not
        // compound.
        for (int i = 0; i < buffAttrList.Count; i++)
        {
            iBuffAttribute attr = buffAttrList[i];

            if (attr.IsEffected == false)
                continue;

            if (attr is iSubAttackCalculate)
            {
                float fAttackValue = 0f;
                var subInterface = attr as iSubAttackCalculate;
                if (subInterface != null)
                {
                    fAttackValue = subInterface.CalcAttack(hitTarget, fNowDamage);
                }
                fAttackBySubDamage += fAttackValue;
            }

            if (attr is iAttackCalculate)
            {
                float fAttackValue = 0f;
                var maininterface = attr as iAttackCalculate;
                if (maininterface != null)
                {
                    fAttackValue = maininterface.CalcAttack(hitTarget, fNowDamage);
                }
                fTotalAttackValue += fAttackValue;
            }

            if (attr is iArmorPenetration)
            {
                float fArmorPenetration = 0f;
                var mainInterface = attr as iArmorPenetration;
                if (mainInterface != null)
                {
                    // Armor penetration buffs receive the attacker's base ArmorPenetration stat,
                    // not a running total.
                    fArmorPenetration = mainInterface.CalcArmorPenetration(hitTarget, baseObj.heroStatus.ArmorPenetration);
                }
                fTotArmorPenetration += fArmorPenetration;
            }

            if (attr is iPureDamageBuff)
            {
                purebuffList.Add(attr as iPureDamageBuff);
            }
        }

        // Party sub attack joins the other flat sub damage.
        fSubDamageVal += fSubAttackByParty + fAttackBySubDamage;//파티버프

        // When the attack modifiers are negative and larger than base plus party plus enchant,
        // damage floors at 1. Example: fDamage 100, party 0, enchant 10, total -150 gives 110 <
        // 150, so the result is 1; with total -50 it becomes 60.
        if ((fNowDamage + fAttackByParty + fEnchantDamage) < Mathf.Abs(fTotalAttackValue) && fTotalAttackValue < 0f)
        {
            fNowDamage = 1f;
        }
        else
        {
            fNowDamage += fAttackByParty + fEnchantDamage + fTotalAttackValue;//몬스터버프 1차 적용
        }

        // A negative sub total is not subtracted here.
        if (fSubDamageVal > 0f)
        {
            fNowDamage += fSubDamageVal;
        }
        // Example: 80 after adding 20 sub damage gives a ratio of 0.25.
        subDamageRatio = 0f;

        if (fNowDamage > 0f)
        {
            subDamageRatio = fSubDamageVal / fNowDamage;
        }

        //물리공격
        List<iPhysicalAttackedBy> phsAtkList = new List<iPhysicalAttackedBy>();

        // Enchant armor is a percentage of the target's base armor, scaled by the target's
        // fArmorByTokko.
        float fArmor = hitTarget.baseObj.heroStatus.Armor;
        float fEnchantArmor = fArmor * (hitTarget.fArmorByTokko / 100);
        float fAddTotArmorValue = 0f;

        // Target-side pass: collects attacked-by hooks, armor buffs and more pure-damage buffs.
        for (int i = 0; i < hitTarget.buffAttrList.Count; i++)
        {
            iBuffAttribute attr = hitTarget.buffAttrList[i];

            if (attr.IsEffected == false)
                continue;

            if (attr is iPhysicalAttackedBy)
            {
                var maininterface = attr as iPhysicalAttackedBy;
                if (maininterface != null)
                {
                    phsAtkList.Add(maininterface);
                }
            }
            if (attr is iArmorCalculate)
            {
                float fArmorValue = 0f;
                var maininterface = attr as iArmorCalculate;
                if (maininterface != null)
                {
                    // Armor buffs receive the attacker and the target's base armor.
                    fArmorValue = maininterface.CalcArmor(this, fArmor);
                }
                fAddTotArmorValue += fArmorValue;
            }
            if (attr is iPureDamageBuff)
            {
                purebuffList.Add(attr as iPureDamageBuff);
            }
        }
        // The hooks run in ascending BuffIndex, each taking the previous hook's output, so their
        // order changes the result.
        if (phsAtkList.Count > 0)
        {
            phsAtkList.Sort((x, y) => x.BuffIndex.CompareTo(y.BuffIndex));

            for (int i = 0; i < phsAtkList.Count; i++)
            {
                iPhysicalAttackedBy phi = phsAtkList[i];

                fNowDamage = phi.CalcPhysicalAttackedkBy(this, fNowDamage);
            }
        }
        // A zero result returns before the critical roll, armor and pure-damage buffs run.
        if (fNowDamage == 0)
            return 0;

        //크리티컬 확률
        float fCriChance = baseObj.heroStatus.CriticalChance + fCriticalChanceByParty;
        // The chance is divided by the target's hero level and capped at 50. Example: 60 against
        // level 3 gives 20; against level 1 it is capped to 50.
        fCriChance = Mathf.Clamp(fCriChance / hitTarget.baseObj.m_iHeroLevel, 0f, 50f);

        if (CheckCritical(hitTarget, fCriChance))//크리티컬 여부
        {
            // A critical adds 50% plus flat CriticalDamage, and the next line scales that
            // increased value by both percentages. Example: 100 with CriticalDamage 20 gives 170;
            // 10% on the target and 0 on the attacker then gives 187.
            fNowDamage += (fNowDamage * 0.5f) + baseObj.heroStatus.CriticalDamage;
            fNowDamage += (fNowDamage * (hitTarget.fIncCriticalDmgPer / 100)) + (fNowDamage * (fIncCriticalDmgPer / 100));
            // The critical text and m_bCriticalMotion, which HitApply and FinalHitApply consume,
            // are set only when the target has a HUD.
            if (hitTarget.myHud)
            {
                hitTarget.m_bCriticalMotion = true;
                hitTarget.myHud.AddText(Translation.GetStr(2002), Color.white, 0, 0, 0);
            }
        }
        // Cleared after each critical check that is reached.
        bForcedCritical = false;

        // Total armor is base plus armor buffs, party armor and enchant armor; penetration is the
        // attacker's base stat plus party and buff sums.
        fArmor += fAddTotArmorValue + hitTarget.fArmorByParty + fEnchantArmor;//add armor   
        float fArmorDec = baseObj.heroStatus.ArmorPenetration + fArmorPenetrationByParty + fTotArmorPenetration;//enemy armor dec   

        //주는 데미지, 방어력, 감소방어력, 캐릭레벨
        fNowDamage = CalcDamageValue(fNowDamage, fArmor, fArmorDec, baseObj.m_iHeroLevelValue);

        // Each pure-damage buff gets the same armor-reduced value and the ATTACK type; their
        // results are summed, not chained.
        float fTotPureDamageValue = 0f;

        for (int i = 0; i < purebuffList.Count; i++)
        {
            iPureDamageBuff pdi = purebuffList[i];
            fTotPureDamageValue += pdi.CalcPureDamage(this, fNowDamage, eSkillType.ATTACK);
        }
        fNowDamage += fTotPureDamageValue;

        // No floor at zero here, so negative pure-damage results can make the returned value
        // negative.
        return fNowDamage;
    }

    /// <summary>
    /// Builds skill damage: fSkillDamage plus positive sub magic damage plus AbilityPower and its
    /// modifiers, optionally divided by skillDmgDiv, then passed through the target's
    /// iMagicAttackedBy hooks and reduced by resistance. subMagicDmgRatio relates the sub magic sum
    /// to the divided total.
    /// </summary>
    public virtual float GetSkillDamage(CharObj hitTarget, ProtoSkill skill, float fSkillDamage, float skillDmgDiv, out float subMagicDmgRatio, out bool hasCriticalHit)
    {
        // Set to true only by the FinalCriticalDmgInc check at the end of the attacker loop.
        hasCriticalHit = false;

        List<iPureDamageBuff> purebuffList = new List<iPureDamageBuff>();
        //원본 데미지
        float fNowDamage = 0f;
        float fSubDamageVal = 0f;
        //기본 데미지
        fNowDamage = fSkillDamage;
        //타입 상성 및 버프에 따른 공격력 증감
        float fSumSubMagicDmgVal = 0f;
        float fSumMagicDmgVal = 0f;

        // Collects resist reduction from attacker buffs; it is added at the resistance step.
        float fResistReduction = 0f;
        //타입 상성
        float fAbility = 0f;
        float fMagicDamage = 0f;
        // Race relation supplies starting values for ability and magic damage.
        if (raceRelation != null)
        {
            fAbility = raceRelation.CalcAbility(hitTarget, baseObj.heroStatus.AbilityPower);
            fMagicDamage = raceRelation.CalcMagicDamage(hitTarget, fSkillDamage);
        }

        // Buffs receive this base stat value; buff and party reductions are added to it just
        // before CalcDamageValue.
        float fSubMaterialResistReduction = baseObj.heroStatus.ResistReduction;	// 기존에 저장되어 있던 수치(marterial에서 ResistReduction만 가져옴)  

        // Attacker buffs all receive the raw fSkillDamage and base AbilityPower, so their results
        // do not compound.
        for (int i = 0; i < buffAttrList.Count; i++)
        {
            iBuffAttribute attr = buffAttrList[i];

            if (attr.IsEffected == false)
                continue;

            if (attr is iSubMagicDmgCalculate)
            {
                float fMagicDmgValue = 0f;
                var subInterface = attr as iSubMagicDmgCalculate;
                if (subInterface != null)
                {
                    fMagicDmgValue = subInterface.CalcMagicDamage(hitTarget, fSkillDamage);
                }
                fSumSubMagicDmgVal += fMagicDmgValue;
            }

            if (attr is iAbilityCalculate)
            {
                // FinalCriticalDmgInc adds only to FINAL skills. For other skills the continue
                // skips the rest of this buff's checks, including resist reduction, pure damage
                // and hasCriticalHit.
                if (attr is FinalCriticalDmgInc && skill.m_eSkillType != eSkillType.FINAL)
                    continue;

                float fAbilityValue = 0f;
                var maininterface = attr as iAbilityCalculate;
                if (maininterface != null)
                {
                    fAbilityValue = maininterface.CalcAbility(hitTarget, baseObj.heroStatus.AbilityPower);
                }
                fAbility += fAbilityValue;
            }
            if (attr is iMagicDmgCalculate)
            {
                // Same FINAL-only filter; a buff that is also iAbilityCalculate has already been
                // skipped above.
                if (attr is FinalCriticalDmgInc && skill.m_eSkillType != eSkillType.FINAL)
                    continue;

                float fMagicDmgValue = 0f;
                var maininterface = attr as iMagicDmgCalculate;
                if (maininterface != null)
                {
                    fMagicDmgValue = maininterface.CalcMagicDamage(hitTarget, fSkillDamage);
                }
                fMagicDamage += fMagicDmgValue;
            }
            if (attr is iResistReduction)
            {
                float fResistDecValue = 0f;
                var mainInterface = attr as iResistReduction;
                if (mainInterface != null)
                {
                    fResistDecValue = mainInterface.CalcResistReduction(hitTarget, fSubMaterialResistReduction);
                }
                fResistReduction += fResistDecValue;
            }
            if (attr is iPureDamageBuff)
            {
                purebuffList.Add(attr as iPureDamageBuff);
            }
            // A FinalCriticalDmgInc buff sets the flag only when the filters above did not skip
            // it.
            if (attr is FinalCriticalDmgInc)
            {
                hasCriticalHit = true;
            }
        }
        //기존 값에 배율
        fSubDamageVal += fSumSubMagicDmgVal;
        // The positive sub magic sum is added once here; the next statement adds only a negative
        // sum.
        if (fSubDamageVal > 0f)
        {
            fNowDamage += fSubDamageVal;
        }

        //인챈트 적용 전
        //공격력
        //마력증가 적용
        float fEnchantMagicDamage = (baseObj.heroStatus.AbilityPower * ((fAttackByTokko - fAttackDecByTokko) / 100));
        // The sub-magic sum was already added through fSubDamageVal when positive, so only a
        // negative sum is applied here.
        fNowDamage += (baseObj.heroStatus.AbilityPower + fAbility + fAbilityByParty + fMagicDamage + Mathf.Min(fSumSubMagicDmgVal, 0f) + fEnchantMagicDamage);

        //Dervied one by divide count
        if (skillDmgDiv > 1f)
        {
            // Example: 300 with a divisor of 3 gives 100; divisors of 1 or less leave the value
            // whole.
            fNowDamage /= skillDmgDiv;
        }

        // The ratio uses the undivided sub sum. Example: sub 30 over a divided total of 100 gives
        // 0.3.
        if (fNowDamage > 0f)
        {
            subMagicDmgRatio = fSumSubMagicDmgVal / fNowDamage;
        }
        else
        {
            subMagicDmgRatio = 0f;
        }

        //마법공격
        List<iMagicAttackedBy> magAtkList = new List<iMagicAttackedBy>();

        //마법 방어력
        float fResist = hitTarget.baseObj.heroStatus.Resistance;//마법방어력
        // Enchant resistance uses the target's fArmorByTokko, the same percentage that scales
        // armor.
        float fEnchantResist = fResist * (hitTarget.fArmorByTokko / 100);
        //적 타입에 따른 마법방어력
        float fResistBySubDamage = 0f;
        // Target-side pass: collects magic attacked-by hooks, resistance buffs and more
        // pure-damage buffs.
        for (int i = 0; i < hitTarget.buffAttrList.Count; i++)
        {
            iBuffAttribute attr = hitTarget.buffAttrList[i];

            if (attr.IsEffected == false)
                continue;

            if (attr is iMagicAttackedBy)
            {
                magAtkList.Add(attr as iMagicAttackedBy);
            }
            if (attr is iResistCalculate)
            {
                var maininterface = attr as iResistCalculate;
                float fResistValue = 0f;
                if (maininterface != null)
                {
                    // Resistance buffs receive the target itself and its base resistance.
                    fResistValue = maininterface.CalcResist(hitTarget, fResist);//마법방어력버프
                }
                fResistBySubDamage += fResistValue;
            }
            if (attr is iPureDamageBuff)
            {
                purebuffList.Add(attr as iPureDamageBuff);
            }
        }

        // Hooks run in ascending BuffIndex, each taking the previous output and the skill.
        if (magAtkList.Count > 0)
        {
            magAtkList.Sort((x, y) => x.BuffIndex.CompareTo(y.BuffIndex));

            for (int i = 0; i < magAtkList.Count; i++)
            {
                iMagicAttackedBy phi = magAtkList[i];

                fNowDamage = phi.CalcMagicAttackedBy(this, fNowDamage, skill);
            }
        }

        // Total resistance adds buffs, the target's fAddResist, party resistance and enchant
        // resistance.
        fResist += fResistBySubDamage + hitTarget.fAddResist + hitTarget.fResistByParty + fEnchantResist;//마법방어력, add
        // Checks the attacker's race: the target's beast resistance applies only against Beast
        // attackers.
        if (baseObj.m_eHeroRace == eHeroRace.Beast)
            fResist += hitTarget.fAddBeastResist;
        // Resist reduction totals the attacker's base stat, buff reductions and party reduction.
        fSubMaterialResistReduction += fResistReduction + fResistReductionByParty;//적 마법방어력
        // Uses m_iHeroLevel as the level divisor, whereas GetNormalDamage passes
        // m_iHeroLevelValue.
        fNowDamage = CalcDamageValue(fNowDamage, fResist, fSubMaterialResistReduction, baseObj.m_iHeroLevel);

        float fTotPureDamageValue = 0f;

        for (int i = 0; i < purebuffList.Count; i++)
        {
            iPureDamageBuff pdi = purebuffList[i];
            // Pure-damage buffs get the skill's own type and the resistance-reduced value; results
            // are summed.
            fTotPureDamageValue += pdi.CalcPureDamage(this, fNowDamage, skill.m_eSkillType);
        }

        fNowDamage += fTotPureDamageValue;

        // Skill damage is floored at zero.
        if (fNowDamage < 0)
            fNowDamage = 0;

        return fNowDamage;
    }

    //데미지, 방어력, 감소방어력, 캐릭레벨
    private float CalcDamageValue(float dmgVal, float defVal, float defDecVal, float attackerLv)
    {
        // Cuts damage by (defense - penetration) / attacker level percent, clamped from -50 to 90,
        // so negative net defense raises damage. Example: defense 200, penetration 50, level 5
        // gives 30%, and 100 becomes 70; defense -100, level 1 clamps to -50%, and 100 becomes
        // 150.
        float fDamage = dmgVal;
        // Negative penetration is ignored so it cannot raise defense.
        if (defDecVal < 0)
            defDecVal = 0;

        float fDefLv = 0f;
        if (defVal < 0f)
        {
            fDefLv = defVal;
            fDefLv -= defDecVal;
        }
        else
        {
            fDefLv = defVal - defDecVal;
        }
        float fCalcDefVal = fDefLv / attackerLv;
        // Clamps the net value to the -50..90 range, then converts it to a fraction.
        fCalcDefVal = Mathf.Clamp(fCalcDefVal, -50f, 90f) / 100f;

        dmgVal -= dmgVal * fCalcDefVal;

        return dmgVal;
    }

    //강제 이동값 체크
    public bool IfActivateForceMove
    {
        get
        {
            // Forced movement is allowed only when none of vine restriction, forced move, tornado
            // or stand position is active.
            bool result = isVineRestriction || IsForcedMove || isTornado || isStandPosition;

            return !result;
        }
    }

    public virtual void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Basic-attack crowd control applies only on ATTACK hits against an active target.
        if (hitSkill.m_eSkillType == eSkillType.ATTACK)
        {
            if (IsActiveChar(hitTarget) && basicAttackCC != null)
            {
                basicAttackCC.SetEffect(this, hitTarget);
            }
        }

        //SmallSpiderParalyze : <Spider Set Move Speed>
        if (m_iVnum == 1118 && this.ownerObj != null)
        {
            // For this vnum with an owner, the owner's PASSIVE2 skill is cast onto the target on
            // every hit, whatever the skill type.
            ProtoSkill castSkill = ownerObj.baseObj.GetSkill(eSkillType.PASSIVE2);
            SmallSpiderParalyzeDebuff.CastBuffTo(castSkill, ownerObj, hitTarget);
        }
    }

    //BridgeGuardian : 도달 여부
    public bool IsDeportation
    {
        get
        {
            // Reads true only while isDeportation is set and the character is alive; the setter
            // writes the field without that check.
            bool dTrue = true;

            bool result = isDeportation;

            if (IsDead())
                result = false;

            return result == dTrue;
        }

        set { isDeportation = value; }
    }

    public bool SetNowKill(CharObj attacker, ProtoSkill skill, BuffLevel buffLevel)
    {

        // These three vnums never take an instant kill.
        if (m_iVnum == 12019 || m_iVnum == 13033 || m_iVnum == 15023)
            return false;

        float fDamage = 0f;
        //기본 데미지
        if (skill.skillinfo.tempDamage > 0f)
            fDamage = skill.skillinfo.tempDamage;//temp
        else
            fDamage = skill.skillinfo.damage;

        float subDamageRatio;
        bool hasCriticalHit = false;
        // Previews the full skill hit on this character, using tempDamage when positive and
        // otherwise the skill's base damage.
        float fTotalDamage = attacker.GetSkillDamage(this, skill, fDamage, skill.m_fDamageDiv, out subDamageRatio, out hasCriticalHit);

        float fKillVal = 0f;


        // A hit that would already kill gives a 100% chance.
        if (Hp <= fTotalDamage)
        {
            fKillVal = 100f;
        }
        else
        {
            // Otherwise the chance is 100 - (Hp/MaxHp)*333.3, positive only below 30% HP. Example:
            // 15% HP gives 50, and a buffLevel.val of 40 scales it to 20.
            fKillVal = 100f - ((Hp / MaxHp) * (100f / 30f)) * 100f;

            if (fKillVal <= 0f)
                return false;

            fKillVal *= (buffLevel.val / 100);

            // A successful roll removes all remaining HP.
            fTotalDamage = Hp;
        }

        if (UnityEngine.Random.Range(0f, 100f) <= fKillVal)
        {
            //SelfPassive : <Passive Release Condition>
            if (m_iVnum == 11003 || m_iVnum == 12027 || m_iVnum == 14003)
            {
                bSelfPassive = true;
                fSelfPassiveTime = 0f;
            }
            // Damage is rounded up; the attacker gains mana equal to ten times this character's
            // hero level, and then SetDead runs.
            AddDotHp(-(Mathf.CeilToInt(fTotalDamage)), false);
            attacker.AddMana(baseObj.m_iHeroLevel * 10f, true);
            SetDead(false);
            return true;
        }
        return false;
    }

    public void SetDotMana(float val)
    {
        // fManaDecPerDec lowers the drain percentage. Example: val 10, dec 4, MaxManaPoint 200
        // removes 12 mana; nothing happens when val is at or below dec.
        val -= fManaDecPerDec;

        if (val > 0f)
        {
            float recoverVal = MaxManaPoint * (val / 100f);
            AddMana(-recoverVal, true);
        }
    }

    private void CheckResetStunAnimation(float time)
    {
        // If a stun is already playing, only its timer is reset, so a single coroutine counts
        // fStunAniTime down.
        if (topAnimState == AnimState.stun)
        {
            fStunAniTime = time;
        }
        else
        {
            StartCoroutine(StunAnimation(time));
        }
    }
    protected void PlayForceStandAnim()
    {
        // Sets both base and temp state so no temporary action plays over the stand.
        baseAnimState = AnimState.stand;
        tempAnimState = AnimState.stand;
    }
    protected void PlayToggleStandAnim()
    {
        // With guardUpBuff the toggle settles on plain stand; otherwise it uses stand_active.
        if (guardUpBuff == true)
        {
            baseAnimState = AnimState.stand;
        }
        else
        {
            baseAnimState = AnimState.stand_active;
        }
    }
    protected void PlayForceActiveAnim()
    {
        tempAnimState = AnimState.attack_active;
    }
    protected void PlayForceAttackAnim()
    {
        tempAnimState = AnimState.attack;
    }
    protected void PlayForceAuto1Anim()
    {
        tempAnimState = AnimState.skill_auto1;
    }
    protected void PlayForceAuto2Anim()
    {
        tempAnimState = AnimState.skill_auto2;
    }
    protected void PlayForceFinalAnim()
    {
        // Marks the final skill as forced while setting its animation.
        bFinalForce = true;
        skillAnimState = AnimState.skill_final;
    }
    protected void ForceRunToTarget(CharObj targetObj)
    {
        // Drops any current attack or skill, switches to run, enables agent and disables obstacle
        // to move toward the target.
        m_MainTarget = targetObj;
        m_bUsingSkill = false;
        m_bUsingAttack = false;
        tempAnimState = AnimState.run;
        agent.enabled = true;
        obstacle.enabled = false;
    }

    //BridgeGuardian : 이동 Run Active 동작
    protected void PlayForceRun()
    {
        tempAnimState = AnimState.run_active;
    }

    /// <summary>
    /// Counts the stun down only while m_bStateStop is false; at the end it clears topAnimState
    /// only if it is still stun.
    /// </summary>
    private IEnumerator StunAnimation(float aniTime)
    {
        fStunAniTime = aniTime;
        topAnimState = AnimState.stun;

        // Trail VFX are switched off when the stun starts.
        if (trailController != null)
        {
            trailController.OffTrailVFX(0);

        }
        while (fStunAniTime > 0f)
        {

            if (!m_bStateStop)
            {
                float fdeltaTime = Time.deltaTime;

                fStunAniTime -= fdeltaTime;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        if (topAnimState == AnimState.stun && fStunAniTime <= 0f)
        {
            topAnimState = AnimState.none;
        }
    }

    public void SetStunCharacter(float durationTime)
    {
        // Under m_bStateStop the motion flags are left alone, but the stun timer is still started
        // or reset.
        if (durationTime > 0f)
        {
            if (!m_bStateStop)
            {
                bStunMotion = true;
                m_bAttackCancel = true;
            }
            CheckResetStunAnimation(durationTime);
        }
        else
        {
            // Ending early zeroes the timer; the running StunAnimation then exits on its next
            // frame and clears topAnimState.
            bStunMotion = m_bAttackCancel = false;
            fStunAniTime = 0f;
            fCcRecoverTime = 0.5f;

            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }

    public void SetParalyzeCharacter(float leftTime)
    {
        if (leftTime > 0f)
        {
            // A paralyze already running is not extended or restarted by another call.
            if (!m_bStateStop && fParalyzeTime <= 0f)
            {
                StartCoroutine(ParalyzeCharacter(leftTime));
            }
        }
        else
        {
            // Zeroing the timer lets ParalyzeCharacter finish on its next frame and run its own
            // cleanup and notification.
            fParalyzeTime = 0f;
            fCcRecoverTime = 0.5f;

            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }
    public void SetFreezeCharacter(float leftTime, bool isPause = false)
    {
        if (isPause)
        {
            // Pausing only restores normal animation speed; isFreeze and fFreezeTime keep their
            // values.
            anim.AnimationSpeed(1f);
        }
        else
        {
            if (leftTime > 0f)
            {
                anim.AnimationSpeed(0.5f);
                // animDeplayRatio multiplies later clip play times, matching the halved animation
                // speed.
                animDeplayRatio = 2f;
                isFreeze = true;
            }
            else if (leftTime <= 0f)
            {
                // This method never sets fFreezeTime; it only clears it on release.
                fFreezeTime = 0f;
                fCcRecoverTime = 0.5f;
                anim.AnimationSpeed(1f);
                animDeplayRatio = 1f;
                isFreeze = false;

                if (releaseCCNotifyAction != null)
                {
                    releaseCCNotifyAction(this);
                }
            }
        }
    }

    public void SetSleepCharacter(float leftTime)
    {
        if (leftTime > 0f)
        {
            if (!m_bStateStop && fSleepTime <= 0f)
            {
                // The timer is set here because SleepCharacter reads fSleepTime but does not set
                // it.
                fSleepTime = leftTime;
                StartCoroutine(SleepCharacter(leftTime));
            }
        }
        else
        {
            fSleepTime = 0f;
            fCcRecoverTime = 0.5f;

            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }

    public void SetStopAndShakeCharacter(float leftTime)
    {
        if (leftTime > 0f)
        {
            // Each positive call starts another DefeasanceCharacter; no check for one already
            // running.
            if (!m_bStateStop)
            {
                StartCoroutine(DefeasanceCharacter(leftTime));
            }
        }
        else
        {
            // Release only notifies; it does not stop a running shake, which uses its own local
            // timer.
            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }

    //BridgeGuardian : 멈춤 및 Run Active 동작
    public void SetDeportaionStand(float leftTime)
    {
        if (leftTime > 0f)
        {
            // Invincibility and the deportation flag are set even while m_bStateStop is true.
            invincible = isDeportation = true;

            // A running character is cut to stand and its path finding is turned off.
            if (anim.currentAnimation == EnumNames.GetName(AnimState.run) || anim.currentAnimation == EnumNames.GetName(AnimState.run_active))
            {
                SetBaseAnim(AnimState.stand);

                PathFindDiable();
            }

            if (!m_bStateStop)
            {
                isDeportation = true;
                m_bAttackCancel = true;

                m_bUsingAttack = false;
                m_bUsingSkill = false;
                m_bUsingUserSkill = false;

                baseAnimState = AnimState.stand;

                tempAnimState = AnimState.none;
                topAnimState = AnimState.none;
                skillAnimState = AnimState.none;
            }
        }
        else
        {
            invincible = isDeportation = m_bAttackCancel = false;

            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }

    public void SetTornadoStand(float leftTime)
    {
        if (leftTime > 0f)
        {
            // Shadows are hidden here and not re-enabled by the release branch.
            if (shadowTrans != null)
                shadowTrans.gameObject.SetActive(false);

            if (shadowTrans2 != null)
                shadowTrans2.gameObject.SetActive(false);

            Vector3 tornadoAdd = Vector3.zero;

            tornadoAdd = Vector3.up;

            // Lifts shakeTrans by one unit while the tornado holds the character.
            shakeTrans.localPosition = tornadoAdd;

            invincible = isTornado = true;

            if (anim.currentAnimation == EnumNames.GetName(AnimState.run) || anim.currentAnimation == EnumNames.GetName(AnimState.run_active))
            {
                SetBaseAnim(AnimState.stand);

                PathFindDiable();
            }

            if (!m_bStateStop)
            {
                isTornado = true;
                m_bAttackCancel = true;

                // Each positive call turns the body 20 degrees, so the spin speed depends on how
                // often this is called.
                if (Time.timeScale > 0f)
                    shakeTrans.Rotate(new Vector3(0f, 1f, 0f), 20);

                m_bUsingAttack = false;
                m_bUsingSkill = false;
                m_bUsingUserSkill = false;

                baseAnimState = AnimState.stand;

                tempAnimState = AnimState.none;
                topAnimState = AnimState.none;
                skillAnimState = AnimState.none;
            }
        }
        else
        {
            // Release resets position and rotation of shakeTrans and clears invincibility.
            invincible = isTornado = m_bAttackCancel = false;
            shakeTrans.localPosition = Vector3.zero;
            shakeTrans.localRotation = Quaternion.identity;

            if (releaseCCNotifyAction != null)
            {
                releaseCCNotifyAction(this);
            }
        }
    }

    protected IEnumerator ParalyzeCharacter(float time)
    {
        fParalyzeTime = time;
        bStopMotion = m_bAttackCancel = true;

        // Animation speed 0 freezes the pose for the whole paralyze.
        anim.AnimationSpeed(0f);

        if (trailController != null)
        {
            trailController.OffTrailVFX(0);
        }

        // The timer pauses while m_bStateStop is true.
        while (fParalyzeTime > 0f)
        {
            if (!m_bStateStop)
            {
                fParalyzeTime -= Time.deltaTime;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        // Cleanup restores motion, attack and animation speed.
        bStopMotion = m_bAttackCancel = false;

        anim.AnimationSpeed(1f);

        if (releaseCCNotifyAction != null)
        {
            releaseCCNotifyAction(this);
        }
    }

    protected IEnumerator SleepCharacter(float time)
    {
        // Sleep reuses the stun animation state.
        bSleepMotion = m_bAttackCancel = true;
        topAnimState = AnimState.stun;

        if (trailController != null)
        {
            trailController.OffTrailVFX(0);

        }

        while (fSleepTime > 0f)
        {
            if (!m_bStateStop)
            {
                fSleepTime -= Time.deltaTime;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        bSleepMotion = m_bAttackCancel = false;

        // topAnimState is cleared only if nothing replaced the stun meanwhile.
        if (topAnimState == AnimState.stun && fSleepTime <= 0f)
        {
            topAnimState = AnimState.none;
        }

        if (releaseCCNotifyAction != null)
        {
            releaseCCNotifyAction(this);
        }
    }

    protected IEnumerator DefeasanceCharacter(float time)
    {
        // Freezes the animation and cancels attacks for the shake.
        bStopMotion = true;
        anim.AnimationSpeed(0f);

        m_bAttackCancel = true;

        if (trailController != null)
        {
            trailController.OffTrailVFX(0);

        }

        Vector3 shakeAmount = Vector3.zero;
        Vector3 originAmount = Vector3.zero;

        originAmount = shakeTrans.localPosition;
        // The offset flips sign every frame, so the body oscillates around its starting local
        // position by 2 * deltaTime along forward.
        shakeAmount = gameObject.transform.forward * -2f;

        float duringTime = time;
        // Uses a local timer, so SetStopAndShakeCharacter cannot cut it short.
        while (duringTime > 0f)
        {
            if (!m_bStateStop)
            {
                duringTime -= Time.deltaTime;
                shakeAmount *= -1f;
                shakeTrans.localPosition = originAmount + shakeAmount * Time.deltaTime;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        shakeAmount = Vector3.zero;
        // With a zero offset this restores the original local position.
        shakeTrans.localPosition = originAmount + shakeAmount * Time.deltaTime;

        bStopMotion = false;
        anim.AnimationSpeed(1f);

        m_bUsingAttack = false;
        m_bUsingSkill = false;
        m_bUsingUserSkill = false;

        baseAnimState = AnimState.stand;

        tempAnimState = AnimState.none;
        topAnimState = AnimState.none;
        skillAnimState = AnimState.none;

        // Forces stand to play at once; the stored play time is scaled by animDeplayRatio for a
        // frozen character.
        m_fPlayAniTime = anim.Play(AnimState.stand.ToString(), 0f, true) * animDeplayRatio;
        m_bAttackCancel = false;

        if (releaseCCNotifyAction != null)
        {
            releaseCCNotifyAction(this);
        }
    }

    public IEnumerator ForceMoveCharacter(int key, CharObj attacker)
    {
        float totTime = 0f;
        // The key must already exist in m_MyStateSkillDic; its mf_Time sets the move duration.
        IsForcedMove = m_MyStateSkillDic[key].mb_TargetState = true;

        m_bAttackCancel = true;

        m_MyStateSkillDic[key].mf_NowTime = m_MyStateSkillDic[key].mf_Time;

        Vector3 dir = myTransform.position - attacker.transform.position;
        // A random push distance from 1 to 5 units.
        float forceAmount = UnityEngine.Random.Range(1f, 5f);

        // Z is zeroed so the push stays in the X-Y plane.
        dir.z = 0f;
        dir.Normalize();

        Vector3 forcePos = Vector3.zero;

        if (this.baseObj.m_eBattleType == eBattleType.Short)
        {
            // Short battle types are pushed away from the attacker; other types are pulled toward
            // it.
            forcePos = myTransform.position + (dir * forceAmount);
        }
        else
        {
            forcePos = myTransform.position + (dir * -forceAmount);

            float distance = Vector3.Distance(attacker.transform.position, forcePos);
            float angle = Vector3.Dot(attacker.transform.position - myTransform.position, attacker.transform.position - forcePos);

            // The pull is cancelled when it would cross the attacker. Example: attacker at origin,
            // target at (4,0): pull 3 reaches (1,0), dot 4, so it moves; pull 5 reaches (-1,0),
            // dot -4, so it stays.
            if (angle < 0.8f)
            {
                forcePos = myTransform.position;
            }
        }

        while (m_MyStateSkillDic[key].mf_NowTime > 0f)
        {
            if (!m_bStateStop)
            {
                m_MyStateSkillDic[key].mf_NowTime -= Time.deltaTime;
                totTime += Time.deltaTime;
                shakeTrans.Rotate(new Vector3(0f, 1f, 0f), m_MyStateSkillDic[key].mf_NowTime * 10);
                // Lerps from the current position with t = elapsed / duration, reaching forcePos
                // when t hits 1.
                myTransform.position = Vector3.Lerp(myTransform.position, forcePos, totTime / m_MyStateSkillDic[key].mf_Time);
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        shakeTrans.localRotation = Quaternion.identity;
        IsForcedMove = m_MyStateSkillDic[key].mb_TargetState = false;
        // The entry is removed, so it must be added again before this key is reused.
        m_MyStateSkillDic.Remove(key);
        m_bAttackCancel = false;
    }

    public IEnumerator DeathBlowApply()
    {
        // m_bCriticalMotion is cleared even when the coroutine exits early.
        m_bCriticalMotion = false;
        if (skillAnimState == AnimState.deathblow)
            yield break;
        if (IsDead())
            yield break;
        if (!anim.IsAnimClip(EnumNames.GetName(AnimState.deathblow)))
            yield break;

        // Blocks attacks for exactly one deathblow clip length.
        skillAnimState = AnimState.deathblow;
        m_bAttackCancel = true;

        //timing check
        yield return new WaitForSeconds(anim.GetClipPlayTime(EnumNames.GetName(AnimState.deathblow)));

        // Resets only if no other skill animation replaced the deathblow.
        if (skillAnimState == AnimState.deathblow)
        {
            skillAnimState = AnimState.none;
        }

        m_bAttackCancel = false;
    }

    public IEnumerator HitApply()
    {
        // Heroes react only when the hit was critical; the flag is consumed here.
        if (EpicTales.s_Instance.IsHero(m_iVnum) == true && m_bCriticalMotion == false)
            yield break;
        m_bCriticalMotion = false;
        if (guardUpBuff == true)
            yield break;
        if (IsDead())
            yield break;
        if (!anim.IsAnimClip(EnumNames.GetName(AnimState.hit)))
            yield break;

        // The hit reaction plays only from idle stand with no overlay state and no stop motion.
        if (anim.currentAnimation == EnumNames.GetName(AnimState.stand) &&
            skillAnimState == AnimState.none && tempAnimState == AnimState.none && topAnimState == AnimState.none && !bStopMotion)
        {
            tempAnimState = AnimState.hit;
            m_bAttackCancel = true;
        }
        else
            yield break;


        //timing check
        yield return new WaitForSeconds(anim.GetClipPlayTime(EnumNames.GetName(AnimState.hit)));
        // Left alone if something else replaced the hit state during the wait.
        if (tempAnimState == AnimState.hit)
        {
            tempAnimState = AnimState.none;
        }

        m_bAttackCancel = false;
    }

    public IEnumerator FinalHitApply()
    {
        // Same critical rule for heroes as HitApply.
        if (EpicTales.s_Instance.IsHero(m_iVnum) == true && m_bCriticalMotion == false)
            yield break;
        m_bCriticalMotion = false;

        if (tempAnimState == AnimState.hit)
            yield break;

        if (guardUpBuff == true)
            yield break;
        if (IsDead())
            yield break;
        if (!anim.IsAnimClip(EnumNames.GetName(AnimState.hit)))
            yield break;

        // Unlike HitApply, the reaction requires stand as the current clip with tempAnimState in
        // attack or attack_active.
        if (anim.currentAnimation == EnumNames.GetName(AnimState.stand))
        {
            if (tempAnimState == AnimState.attack || tempAnimState == AnimState.attack_active)
            {
                if (!bStopMotion)
                {
                    tempAnimState = AnimState.hit;
                    m_bAttackCancel = true;
                }
                else
                    yield break;
            }
            else
                yield break;
        }
        else
            yield break;


        //timing check
        yield return new WaitForSeconds(anim.GetClipPlayTime(EnumNames.GetName(AnimState.hit)));
        if (tempAnimState == AnimState.hit)
        {
            tempAnimState = AnimState.none;
        }
        m_bAttackCancel = false;
    }

    //Color Check
    public IEnumerator HitColorApply()
    {
        // Tints every Toon/Toon material through _BuffVelue for 0.05 seconds, then sets it back to
        // zero.
        for (int i = 0; i < mySkinnedMeshRenderer.Length; i++)
        {
            SkinnedMeshRenderer thisSkin = mySkinnedMeshRenderer[i];
            for (int j = 0; j < thisSkin.materials.Length; j++)
            {
                Material thisMat = thisSkin.materials[j];
                if (thisMat.shader.name == "Toon/Toon")
                {
                    thisMat.SetFloat("_BuffVelue", 0.2f);
                }
            }
        }
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < mySkinnedMeshRenderer.Length; i++)
        {
            SkinnedMeshRenderer thisSkin = mySkinnedMeshRenderer[i];
            for (int j = 0; j < thisSkin.materials.Length; j++)
            {
                Material thisMat = thisSkin.materials[j];
                if (thisMat.shader.name == "Toon/Toon")
                {
                    thisMat.SetFloat("_BuffVelue", 0f);
                }
            }
        }
    }

    public IEnumerator HabitApply()
    {
        int iOldAbyssAtkCnt = 0;
        // Polls every frame until this character dies or the battle ends.
        while (!IsDead() && !BattleMgr.s_Instance.IsFinish())
        {
            yield return null;
            if (anim.currentAnimation == EnumNames.GetName(AnimState.stand) &&
            skillAnimState == AnimState.none && tempAnimState == AnimState.none && topAnimState == AnimState.none && !bStopMotion)
            {
                // Rolls once each time iAbyssAtkCnt reaches a new multiple of 3 while idle.
                // Example: 3 rolls, 4 and 5 do not, 6 rolls; a multiple passed while busy is
                // missed.
                if (iAbyssAtkCnt > 0 && iOldAbyssAtkCnt < iAbyssAtkCnt && iAbyssAtkCnt % 3 == 0)
                {
                    iOldAbyssAtkCnt = iAbyssAtkCnt;
                    // dragonHabitRatio is a percentage chance.
                    if (dragonHabitRatio >= UnityEngine.Random.Range(0f, 100f))
                    {
                        // The integer Range upper bound is exclusive, giving 0, 1 or 2.
                        int iHabitRnd = UnityEngine.Random.Range(0, 3);
                        string habitName = string.Empty;
                        if (iHabitRnd == 0)
                        {
                            topAnimState = AnimState.habit1;
                            habitName = EnumNames.GetName(AnimState.habit1);
                        }
                        else if (iHabitRnd == 1)
                        {
                            topAnimState = AnimState.habit2;
                            habitName = EnumNames.GetName(AnimState.habit2);
                        }
                        else if (iHabitRnd == 2)
                        {
                            topAnimState = AnimState.habit3;
                            habitName = EnumNames.GetName(AnimState.habit3);
                        }
                        // Attacks are blocked for the habit clip's length.
                        m_bAttackCancel = true;
                        yield return new WaitForSeconds(anim.GetClipPlayTime(habitName));
                        if (topAnimState == AnimState.habit1 || topAnimState == AnimState.habit2 || topAnimState == AnimState.habit3)
                        {
                            topAnimState = AnimState.none;
                        }
                        m_bAttackCancel = false;
                    }
                }
            }
        }
    }

    public IEnumerator SkeletonSummon()
    {
        //timing check
        yield return new WaitForSeconds(anim.GetClipPlayTime(EnumNames.GetName(AnimState.summon)));
        // Clears the summon state only if it is still set after the clip.
        if (tempAnimState == AnimState.summon)
        {
            tempAnimState = AnimState.none;
        }
        isSummonAni = false;
        // Abyss bosses start their habit loop after the summon animation ends.
        if (bAbyssBoss)
            StartCoroutine(HabitApply());
    }
}
