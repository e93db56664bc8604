/*
 * Runs Veronica's battle behaviour on top of TransformCharObj. On Start it gives party buffs to
 * the other allies and a passive buff to itself. SkillProcess does attack hits, starts the change
 * for the final skill, deports Spirit-race targets with AUTO2, and sends all other skills to
 * SetSkillHit. Unlike VanDarkObj, it always calls EffectSkillProcess at the end. The final skill's
 * buff is held in finalBuff from SetBuffAtChangeTime until its delete callback clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VeronicaObj : TransformCharObj
{
    /// <summary>
    /// Set while the final buff is active; RelaseBuffAtChangeTime sets it back to null when the
    /// buff's onDeleteDelegate fires.
    /// </summary>
    VeronicaFinalBuff finalBuff;

    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;


        // 베로니카 버프틀 추가
        VeronicaLeader();

        // 패시브 적용
        VeronicaPersonalPassive();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        if (BattleMgr.s_Instance != null)
        {
            // SetSkillHit 말고 오브젝트가 변경되어 실질적인 오브젝트 리스트가 필요
            List<CharObj> virtualObjList =
                new List<CharObj>(skill.objList);

            // 근접 스킬류
            if (skill.m_eSkillType == eSkillType.ATTACK)
            {
                SetAttackHit(virtualObjList, skill);
            }
            else if (skill.m_eSkillType == eSkillType.FINAL)
            {
                // SetStartChange runs only while the side-effects token allows it, so one FINAL
                // cast starts at most one change even though SkillProcess runs for each effect
                // index.
                if (skillSideEffectsToken.IsExecute())
                {
                    SetStartChange(skill);
                }
            }
            else if (skill.m_eSkillType == eSkillType.AUTO2)
            {
                for (int i = 0; i < virtualObjList.Count; i++)
                {
                    if (!IsActiveChar(virtualObjList[i]))
                        continue;

                    if (virtualObjList[i].baseObj.m_eHeroRace == eHeroRace.Spirit
                        && IsActiveChar(virtualObjList[i]))
                    {
                        VeronicaDeportaionDebuff.CastBuffTo(skill, this, virtualObjList[i]);
                    }
                }
            }

            //단일 슬래시류 스킬
            else
            {
                SetSkillHit(virtualObjList, skill);
            }


        }

        EffectSkillProcess(skill, iEffectIdx);
    }

    private void VeronicaLeader()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || !skill.learnSkill)
            return;

        List<CharObj> allyList = GetAllyPlayerList();

        for (int i = 0; i < allyList.Count; i++)
        {
            CharObj target = allyList[i];

            // Unlike VanDarkObj's party cast, this one skips Veronica herself.
            if (target == null
                || target.IsDead()
                || target.Equals(this))
                continue;

            VeronicaPartyPassiveBuff.CastBuffTo(skill, this, target);
        }
    }

    /// <summary>
    /// 베로니카 패시브
    /// </summary>
    private void VeronicaPersonalPassive()
    {
        //보고있는 객체의 스킬타입 검출
        ProtoSkill passive = baseObj.GetSkill(eSkillType.PASSIVE);

        // The passive goes on Veronica herself if the skill exists and is learned. No alive check
        // is made here, but CastBuffTo refuses dead targets.
        if (passive == null)
            return;

        //적용여부
        if (passive.learnSkill == false)
            return;

        VeronicaPersonalBuff.CastBuffTo(passive, this, this);

    }

    public override float GetSkillDamage(CharObj hitTarget, ProtoSkill skill, float fSkillDamage, float skillDamageDiv, out float subMagicDmgRatio, out bool hasOnCritical)
    {

        float skillDamage = fSkillDamage;

        // AUTO1 blends from fSkillDamage up to skillinfo.val[1] by the target's health fraction.
        // Example: fSkillDamage 100, val[1] 300, target at half health gives 100 + 200 × 0.5 =
        // 200; full health gives 300, and 0 health gives 100.
        if (skill.m_eSkillType == eSkillType.AUTO1)
        {
            skillDamage = fSkillDamage + (skill.skillinfo.val[1] - fSkillDamage) * (hitTarget.Hp / hitTarget.MaxHp);
        }

        return base.GetSkillDamage(hitTarget, skill, skillDamage,
            skillDamageDiv, out subMagicDmgRatio, out hasOnCritical);
    }

    /// <summary>
    /// Ends at once, so the base change-state sequence does not run for Veronica.
    /// </summary>
    protected override System.Collections.IEnumerator ChangeState(float changeTime = 0f)
    {
        yield break;
    }

    /// <summary>
    /// 기물파손 유지모드일 때 시전됨 1회  
    /// </summary>
    /// <param name="skill">스킬 인포</param>
    override protected void SetBuffAtChangeTime(ProtoSkill skill)
    {
        // maxRatio is passed in as the critical rate that scales the buff's attack bonus. The
        // delete callback clears finalBuff and resets _changeTime when the buff ends.
        finalBuff = VeronicaFinalBuff.CastBuffTo(skill, this, this, maxRatio);
        //백업된 오브젝트에서 명령어 가져옴
        finalBuff.onDeleteDelegate = RelaseBuffAtChangeTime;

        _changeTime = 1f;
    }

    override protected void RelaseBuffAtChangeTime()
    {
        finalBuff = null;
        _changeTime = 0f;
    }
}
