/*
 * A battle character that fires its skills through bullet shooters when a shooter exists, puts a
 * damage-over-time debuff on targets hit by its final skill, and uses a passive to survive death
 * once by turning into an egg and reviving later. Start casts a party attack buff on allies and a
 * legend buff on itself, but only inside a battle. SetDead catches the first notified death while
 * the PASSIVE skill is learned and starts the ReviveToEgg coroutine instead of dying. That
 * coroutine waits, restores the body models, sets HP to a share of MaxHp and adds an exhaust
 * debuff. The buff classes below hold the stat math these skills apply.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PhoenixObj : TransformCharObj
{
    /// <summary>
    /// Each entry is turned off in SetDead and back on in ReviveStatus, and both loops dereference
    /// entries without a null check, so no entry may be null.
    /// </summary>
    public List<GameObject> highVFXs; //드래곤 전용 화염VFX

    bool isChangeEgg;
    /// <summary>
    /// Only SetDead sets this and nothing in the class clears it, so the egg revive can happen at
    /// most once for each instance.
    /// </summary>
    bool isPassiveUsed;
    /// <summary>
    /// The egg pair and the body pair are swapped as units: OnDead shows the egg, and ReviveToEgg
    /// shows the body again once the revive ends.
    /// </summary>
    public GameObject eggModel;
    public GameObject eggLine;
    public GameObject bodyModel;
    public GameObject bodyLine;
    /// <summary>
    /// Only the FINAL shot stores this, and each later final shot replaces it. OnRelease invokes
    /// whatever was stored last.
    /// </summary>
    BulletBase.removeAction bulletRemoveAction;

    /// <summary>
    /// OnRotation saves the position here and OnReturn puts the character back to it.
    /// </summary>
    Vector3 beforePos = Vector3.zero;
    Vector3 finalSkillPos = Vector3.zero;

    /// <summary>
    /// Exits after base.Start when there is no battle manager, so the leader buff and legend buff
    /// are only cast during a battle.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null) return;

        SetLeaderBuff();
        SetLegendBuff();

    }

    /// <summary>
    /// With a battle manager, it looks up the shooter for the skill. If one is found, it shoots
    /// with a hit callback that fits the skill type; if not, it applies the hits directly. Without
    /// a battle manager, it only checks whether an AUTO2 shooter exists. EffectSkillProcess runs
    /// only when no shooter was found.
    /// </summary>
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

            if (isFindBullatShooter)
            {
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        // An ATTACK with no main target fires nothing. Because a shooter was
                        // found, EffectSkillProcess is skipped as well.
                        if (m_MainTarget != null)
                        {
                            bshooter.ShootBullet(this, skill.targetPos, list, skill, SetAttackHit);
                        }
                        break;

                    case eSkillType.AUTO1:
                        bshooter.ShootBullet(this, skill.targetPos, list, skill, SetSkillHit);
                        break;

                    // When the character's own targetPos is still zero, it takes the skill's
                    // target and writes it back, so later finals reuse it. For example, with
                    // skill.targetPos (2,0,5), both become (2,0,5) and finalSkillPos.z becomes 5.
                    case eSkillType.FINAL:
                        bshooter.InjectAvailable = true;
                        Vector3 targetPos = this.targetPos;
                        if (this.targetPos == Vector3.zero)
                        {
                            targetPos = skill.targetPos; this.targetPos = targetPos;
                        }
                        finalSkillPos.z = targetPos.z;
                        bulletRemoveAction = bshooter.ShootBullet(this, targetPos, list, skill, SetSkillHit);
                        break;
                }
            }

            else
            {
                // With no shooter, hits land at once: ATTACK goes to SetAttackHit, while FINAL and
                // every other type go to SetSkillHit.
                if (skill.m_eSkillType == eSkillType.ATTACK) SetAttackHit(list, skill);
                else if (skill.m_eSkillType == eSkillType.FINAL)
                {
                    SetSkillHit(list, skill);
                }
                else SetSkillHit(list, skill);
            }
        }
        else
        {
            // Only AUTO2 maps to a shooter type here, and every other type stays None. The result
            // only decides whether EffectSkillProcess runs below.
            eShooterType shooterType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.AUTO2: shooterType = eShooterType.Auto2; break;
            }

            BulletShooter bshooter = null;
            if (!shooterDic.TryGetValue(shooterType, out bshooter))
            {
                isFindBullatShooter = false;
            }
        }
        if (!isFindBullatShooter)
        {
            if (skill == null) return;
            EffectSkillProcess(skill, iEffectIdx);
        }
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // The DoT is added only for final-skill hits on targets that IsActiveChar accepts.
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                PhoenixFinalDot.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }
    #region Passive

    /// <summary>
    /// Needs the PARTY skill to be learned, then casts the party buff on each ally that is neither
    /// null nor dead.
    /// </summary>
    void SetLeaderBuff()
    {
        ProtoSkill partySkill = baseObj.GetSkill(eSkillType.PARTY);
        if (partySkill == null || !partySkill.learnSkill) return;

        List<CharObj> AllyPlayerList = GetAllyPlayerList();
        for (int i = 0; i < AllyPlayerList.Count; i++)
        {
            CharObj allyPlayer = AllyPlayerList[i];
            if (allyPlayer == null || allyPlayer.IsDead()) continue;
            PhoenixPartyBuff.CastBuffTo(partySkill, this, allyPlayer);
        }
    }

    /// <summary>
    /// The PASSIVE2 skill drives a buff that the character casts on itself.
    /// </summary>
    void SetLegendBuff()
    {
        ProtoSkill auto1Skill = baseObj.GetSkill(eSkillType.PASSIVE2);

        if (auto1Skill == null || !auto1Skill.learnSkill) return;
        PhoenixLegendBuff.CastBuffTo(auto1Skill, this, this);

    }
    #endregion

    #region dead
    /// <summary>
    /// The high VFX are hidden before any branch, so they go dark even when the revive catches the
    /// death. With notifyAction false the passive is bypassed; RelaseBuffAtChangeTime uses this to
    /// force a real death. On the revive path it returns false instead of the base result.
    /// </summary>
    public override bool SetDead(bool notifyAction = true)
    {
        for (int i = 0; i < highVFXs.Count; i++)
            highVFXs[i].gameObject.SetActive(false);

        if (!notifyAction)
            return base.SetDead(notifyAction);

        ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (!isPassiveUsed && passiveSkill != null && passiveSkill.learnSkill)
        {
            invincible = true;
            IsReviveTarget = true;
            isPassiveUsed = true;
            ReviveDead();
            const float reviveDelayTime = 5f;
            // The coroutine is kept in transformEnumerator so that RelaseBuffAtChangeTime can stop
            // it.
            transformEnumerator = ReviveToEgg(reviveDelayTime);
            StartCoroutine(transformEnumerator);
            return false;
        }
        else
        {
            return base.SetDead(notifyAction);
        }
    }

    /// <summary>
    /// Each pass waits one frame, and time is only counted while m_iFinalSkillTime is zero or
    /// below, so an active final-skill period pauses the countdown. With a 5 second delay at 60
    /// frames per second and no final skill running, the loop ends after about 300 frames.
    /// </summary>
    IEnumerator ReviveToEgg(float reviveDelayTime)
    {
        float duringTime = 0;
        while (IsReviveTarget)
        {
            yield return null;
            if (BattleMgr.s_Instance.m_iFinalSkillTime <= 0)
            {
                duringTime += Time.deltaTime;
                if (duringTime >= reviveDelayTime)
                {
                    IsReviveTarget = false;
                }
            }
        }
        // Invincibility ends only after the wait, so the egg cannot be hit during the countdown.
        invincible = false;

        eggModel.SetActive(false);
        eggLine.SetActive(false);
        bodyModel.SetActive(true); bodyLine.SetActive(true);

        // The override below re-enables the high VFX after the base status restore.
        ReviveStatus();

        ProtoSkill reviveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
        // HP becomes the passive's val[1] percent of MaxHp. For example, MaxHp 2000 and val[1] 30
        // give 600, and the HUD ratio is 0.3.
        Hp = MaxHp * (reviveSkill.skillinfo.val[1] / 100f);
        if (myHud)
        {
            myHud.SetPoint(Hp / MaxHp);
            myHud.AddText(Translation.GetStr(2006), UnityEngine.Color.white, 0f, 0f, 0f);
        }

        // The revived character always gets the exhaust debuff on itself, using the same PASSIVE
        // skill data.
        PhoenixExhaustDebuff.CastBuffTo(reviveSkill, this, this);
    }

    /// <summary>
    /// The coroutine is stopped first so it cannot resume and revive the character. SetDead(false)
    /// then skips the passive and runs the base death, and the revive flag is cleared last.
    /// </summary>
    protected override void RelaseBuffAtChangeTime()
    {
        if (transformEnumerator != null)
            StopCoroutine(transformEnumerator);
        SetDead(false);
        IsReviveTarget = false;
    }
    #endregion

    #region Transform
    /// <summary>
    /// Saves the position and turns on invincibility. OnReturn undoes both, and idx is ignored
    /// here.
    /// </summary>
    void OnRotation(int idx)
    {
        beforePos = transform.position;
        invincible = true;
    }

    protected override void OnReturn(int idx)
    {
        transform.position = beforePos;
        invincible = false;
    }

    #endregion


    /// <summary>
    /// Shows the egg only while a revive is pending after the passive was used, the PASSIVE skill
    /// is learned and reviveCount is at most 1.
    /// </summary>
    void OnDead()
    {
        ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (isPassiveUsed && IsReviveTarget && passiveSkill != null && passiveSkill.learnSkill && reviveCount <= 1)
        {
            bodyModel.SetActive(false); bodyLine.SetActive(false);
            eggModel.SetActive(true); eggLine.SetActive(true);
        }
    }

    /// <summary>
    /// Calls the removal delegate kept from the last final-skill shot, if there is one.
    /// </summary>
    public override void OnRelease()
    {
        if (bulletRemoveAction != null)
            bulletRemoveAction();
    }

    public override void ReviveStatus()
    {
        base.ReviveStatus();
        for (int i = 0; i < highVFXs.Count; i++)
            highVFXs[i].gameObject.SetActive(true);
    }
}

#region buff's

/// <summary>
/// A damage-over-time debuff from the final skill. It is not permanent, and its damage info comes
/// from value2, value3 and the maximum resist level. It uses the skill's first buff effect
/// resource, or a default VFX path when the group is empty.
/// </summary>
[Serializable]
public class PhoenixFinalDot : DoTAttr, iRemoveAbleBuff
{
    PhoenixFinalDot(ProtoSkill skill, CharObj _Caster, CharObj _attachedChar) : base(skill, _Caster, _attachedChar)
    {
        buffData.mb_Permanent = false;
        if (skill.effectPlayer.BuffEffGroup0.Length > 0) 
            VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
        else VFXPath = "Common/Fx_damage_07";

        iGroupNo = 303;
        vfxLifeTime = 1f;
        liveVfxBone = _attachedChar.headBone; isNeedRotation = false;
        isShowOnWorldPos = true;
        isTickDraw = false;

        SetDotDamageInfo(skill, buffData.mf_Value2, buffData.mf_Value3, CharObj.MAX_RESIST_LEVEL);
    }

    /// <summary>
    /// Returns null for a missing or dead target, or when CheckDispel rejects the debuff. Otherwise
    /// it draws the VFX before attaching the debuff to the target.
    /// </summary>
    public static new PhoenixFinalDot CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead()) return null;

        PhoenixFinalDot newBuff = new PhoenixFinalDot(skill, buffCaster, effectedTarget);
        if (newBuff.CheckDispel())
        {
            newBuff.OnDrawBuff();
            effectedTarget.AddBuffAttr(newBuff);
            return newBuff;
        }
        return null;
    }

    /// <summary>
    /// Redraws the buff VFX each time damage is calculated, and then defers to the base damage.
    /// </summary>
    public override float CalcDotDamage(CharObj attacker)
    {
        OnDrawBuff();

        return base.CalcDotDamage(attacker);
    }

    /// <summary>
    /// Releases the debuff at once through ReleaseBuff.
    /// </summary>
    public void RemoveBuff()
    {
        ReleaseBuff();
    }
}

/// <summary>
/// Party buff that CompareAfterApply checks against the ally's fAttackByParty field, passed by
/// reference. It returns null when the comparison rejects it.
/// </summary>
[Serializable]
class PhoenixPartyBuff : SpiritTypePartyBuff
{
    PhoenixPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget) { }

    public static PhoenixPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        PhoenixPartyBuff newBuff = new PhoenixPartyBuff(skill, buffCaster, effectedTarget);
        if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAttackByParty))
            return null;
        return newBuff;
    }
}

/// <summary>
/// Permanent debuff that lowers armor and resist. It is attached to the target first and then
/// injected into the buff manager as both an armor and a resist calculator.
/// </summary>
[Serializable]
public class PhoenixExhaustDebuff : iBuffAttribute, iArmorCalculate, iResistCalculate, iDebuff
{
    int _index = 1;
    public int BuffIndex { get { return _index; } }
    protected PhoenixExhaustDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
    {
        isPermanent = true;
    }

    public static PhoenixExhaustDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead()) return null;

        PhoenixExhaustDebuff newBuff = new PhoenixExhaustDebuff(skill, buffCaster, effectedTarget);
        effectedTarget.AddBuffAttr(newBuff);

        BuffMgr buffMgr = effectedTarget.myBuff;
        if (buffMgr != null)
        {
            buffMgr.InjectNewBuff(newBuff as iArmorCalculate, newBuff.isDebuff);
            buffMgr.InjectNewBuff(newBuff as iResistCalculate, newBuff.isDebuff);
        }

        return newBuff;
    }

    public float CalcArmor(CharObj attacker, float armorVal)
    {
        // Returns a negative amount: armor 100 with mf_Value1 70 gives -(100 × 0.3) = -30.
        return -(armorVal * (1f - buffData.mf_Value1 / 100f));
    }

    public float CalcResist(CharObj attacker, float resistVal)
    {
        // Same form with mf_Value2: resist 50 with mf_Value2 60 gives -(50 × 0.4) = -20.
        return -(resistVal * (1f - buffData.mf_Value2 / 100f));
    }

    public bool CheckDispel()
    {
        // Returns false for dummy monsters or when BuffCastChecker denies the debuff.
        if (effectedTarget.bDummyMon || BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget)) return false;

        return true;
    }
}

/// <summary>
/// Permanent buff whose attack and armor bonuses grow with the number of living Spirit-race allies
/// other than the caster.
/// </summary>
[Serializable]
public class PhoenixLegendBuff : iBuffAttribute, iArmorCalculate, iAttackCalculate, iBuff
{
    int spiritAllyCount;
    int _index = 1;
    public int BuffIndex { get { return _index; } }
    protected PhoenixLegendBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
    {
        isPermanent = true;
    }

    public static PhoenixLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead()) return null;

        PhoenixLegendBuff newBuff = new PhoenixLegendBuff(skill, buffCaster, effectedTarget);
        if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
        {
            return null;
        }

        // 불사조 버프는 적용 후 호출 대상자의 스피릿족 아군 수를 알아야 하기 때문에
        // 위치를 적용전에서 적용 후로 옮겼습니다.
        List<CharObj> AllyPlayerList = effectedTarget.GetAllyCharList();
        // Counts Spirit allies other than the caster and subscribes to each one's OnDeadEvent, so
        // the count can drop when one of them dies.
        for (int i = 0; i < AllyPlayerList.Count; i++ )
        {
            if (AllyPlayerList[i].baseObj.m_eHeroRace == eHeroRace.Spirit)
            {
                if (AllyPlayerList[i] == buffCaster) continue;
                newBuff.spiritAllyCount++;
                AllyPlayerList[i].OnDeadEvent += newBuff.OnSpiritDeadEvent;
            }
        }
        // The buff is attached only after counting, so the bonus is correct from the start.
        effectedTarget.AddBuffAttr(newBuff);

        return newBuff;
    }

    public float CalcAttack(CharObj hitTarget, float attack)
    {
        // Ignores the incoming attack value. With mf_Value1 10 and two Spirit allies, it returns
        // 10 + 10×2 = 30.
        return buffData.mf_Value1 + buffData.mf_Value1 * spiritAllyCount;
    }

    public float CalcArmor(CharObj attacker, float armorVal)
    {
        // Armor follows the same form with mf_Value2, for example 5 + 5×2 = 15.
        return buffData.mf_Value2 + buffData.mf_Value2 * spiritAllyCount;
    }

    public bool OnSpiritDeadEvent(CharObj thisChar)
    {
        // Each Spirit ally's death heals the buffed character by mf_Value3 from the caster and
        // lowers the bonus by one step. It returns false to the event.
        effectedTarget.SetHeal(Caster, buffData.mf_Value3, 0);
        spiritAllyCount--;

        return false;
    }
}
#endregion
