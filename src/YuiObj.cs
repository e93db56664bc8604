/*
 * Runs a dashing hero whose final skill jumps into the enemy side, hides while a hide buff lasts,
 * and jumps back once that buff is deleted. A learned passive can dodge enemy final skills and
 * hide the model for a short time, which Update counts down. SkillProcess routes each skill type
 * to the matching shooter setup; AUTO1 hits deal more damage to the originally chosen targets. The
 * PARTY skill buffs all living allies in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class YuiObj : BreakIntoCharObj
{
    private UnityEngine.GameObject smokeVFX;
    private CharObj finalTarget;
    /// <summary>
    /// Snapshot of AUTO1's chosen targets, used by YuiAuto1Hit to tell chosen targets from others
    /// struck by the shot.
    /// </summary>
    private List<CharObj> auto1TargetList;

    /// <summary>
    /// Set when the hide buff is deleted; CheckReturnTrigger reports it so the dash returns.
    /// </summary>
    private bool needReturn;
    private Vector3 tempAuto1Pos = Vector3.zero;

    private CharObj finalAttacker;
    private Vector3 breakIntoPos;


    private YuiHideBuff hideState;
    private bool onAvoidFinal;
    /// <summary>
    /// Seconds left in the passive dodge; while it is above 0, final-skill hits are blocked.
    /// </summary>
    private float hideTime;	

    public override void Start()
    {
        base.Start();
        if (BattleMgr.s_Instance == null)
            return;
        YuiPersonalPassive();
        YuiLeader();
    }

    public override void Update()
    {
        if (BattleMgr.s_Instance != null)
        {
            // Counts the dodge down before base.Update. When 0.2 seconds or less remain, one smoke
            // effect is spawned. At 0 the model is shown again, and smokeVFX is cleared so the
            // next dodge can spawn its own.
            if (onAvoidFinal)
            {
                hideTime = hideTime - Time.deltaTime;
                if (hideTime <= 0)
                {
                    shakeTrans.gameObject.SetActive(true);
                    onAvoidFinal = false;
                    hideTime = 0;
                    smokeVFX = null;
                }
                else if (0 < hideTime && hideTime <= 0.2f && smokeVFX == null)
                {
                    smokeVFX = CreateVFX("Common/FX_Smoke_002", 1, true);
                }

            }
        }
        base.Update();

    }

    // 스킬 공격형 함수 		
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null) return;
        bool canInvoke = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter cMainShooter = null;
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out cMainShooter))
                canInvoke = false;

            BulletShooter cPartyShooter = null;
            if (canInvoke)
                shooterDic.TryGetValue(eShooterType.Party, out cPartyShooter);

            List<CharObj> targetObj = new List<CharObj>(skill.objList);
            if (canInvoke)
            {
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        cMainShooter.ShootBullet(this, skill.targetPos, targetObj, skill, SetAttackHit);
                        break;
                    case eSkillType.FINAL:
                        // Falls back to Vector3.one without a main target; otherwise aims at the
                        // head bone when there is one.
                        Vector3 tempTargetPos = Vector3.one;
                        if (m_MainTarget != null)
                        {
                            if (m_MainTarget.headBone == null)
                                tempTargetPos = m_MainTarget.transform.position;
                            else
                                tempTargetPos = m_MainTarget.headBone.position;
                        }
                        cMainShooter.freeAimPos = true;
                        finalTarget = m_MainTarget;
                        cMainShooter.ShootBullet(this, tempTargetPos, targetObj, skill, SetSkillHit);
                        break;
                    case eSkillType.AUTO1:
                        cMainShooter.InjectAvailable = true;
                        cMainShooter.freeAimPos = true;
                        // The copy is taken before shooting so later changes to targetObj do not
                        // alter it.
                        auto1TargetList = new List<CharObj>(targetObj);
                        cMainShooter.ShootBullet(this, skill.targetPos, targetObj, skill, (hitList, hitSkill) =>
                        {
                            bool anyHit = false;
                            // The non-short-circuit |= calls YuiAuto1Hit for every enemy, so each
                            // is hit even after one returns true.
                            foreach (CharObj hitEnemy in hitList)
                                anyHit |= YuiAuto1Hit(hitEnemy, hitSkill);
                            return anyHit;
                        });
                        break;
                    case eSkillType.AUTO2:
                        cMainShooter.freeAimPos = true;
                        cMainShooter.hitAlone = true;
                        cMainShooter.ShootBullet(this, skill.targetPos, targetObj, skill, SetSkillHit);
                        break;
                }
            }
            else
            {
                if (skill.m_eSkillType == eSkillType.ATTACK)
                    SetAttackHit(targetObj, skill);
                else
                    SetSkillHit(targetObj, skill);
            }
        }
        else
        {
            eShooterType cType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.FINAL:
                    cType = eShooterType.Final;
                    break;
                case eSkillType.ATTACK:
                    cType = eShooterType.Attack;
                    break;
            }

            BulletShooter cShooter = null;
            if (shooterDic.TryGetValue(cType, out cShooter))
                cShooter.ShootBulletInViewer(this, null);
            else
                canInvoke = false;
        }


        if (!canInvoke)
        {
            if (skill != null) EffectSkillProcess(skill, iEffectIdx);
        }
    }

    // 유이 2스킬 본부 내 : 유이 2스킬 타격 적중
    bool YuiAuto1Hit(CharObj hitEnemy, ProtoSkill skillArg)
    {
        List<CharObj> tempList = new List<CharObj>();
        tempList.Add(hitEnemy);
        if (auto1TargetList.Contains(hitEnemy))
        {
            skillArg.skillinfo.tempDamage = skillArg.skillinfo.val[1];
        }
        else
        {
            skillArg.skillinfo.tempDamage = skillArg.skillinfo.val[0];
        }
        return SetSkillHit(tempList, skillArg);
    }

    // 돌진형 비적재 요행 함수
    protected override bool CheckReturnTrigger()
    {
        if (!isBreakIntoOn)
            return false;
        return needReturn;
    }

    /// <summary>
    /// Runs as the hide buff's delete callback. Clearing hideState lets the next dash cast a new
    /// buff.
    /// </summary>
    void SetReturnTrigger()
    {
        needReturn = true;
        hideState = null;
    }

    /// <summary>
    /// Dragon battles always land at a fixed point. Otherwise Yui faces the first final target and
    /// searches a 3 by 6.5 area centred on that target's x; for example x 4 gives 2.5 to 5.5.
    /// Without a target, the result is Vector3.one.
    /// </summary>
    protected override Vector3 GetLandingPosition(int index)
    {
        if (BattleMgr.IsDragonBattle())
        {
            return new Vector3(3.5f, 0, 8.25f);
        }

        ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);
        if (skill.objList.Count > 0 && skill.objList[0] != null)
        {
            gameObject.transform.LookAt(skill.objList[0].transform);
            m_MainTarget = skill.objList[0];
            Rect areaRect = new Rect(skill.objList[0].transform.position.x - 1.5f, -0.75f, 3f, 6.5f);
            return RecurvFindingSector(areaRect, GetEnemyCharList());
        }
        return Vector3.one;
    }

    protected override Vector3 GetReturnLandingPosition(int index)
    {
        // The position reached by the dash is saved before the base class picks the return point.
        breakIntoPos = this.transform.position;
        return base.GetReturnLandingPosition(index);
    }

    protected override void OnAfterBreakInto(int idx)
    {
        base.OnAfterBreakInto(idx);
        needReturn = false;

        ProtoSkill fSkill = baseObj.GetSkill(eSkillType.FINAL);

        // At most one hide buff is active; its deletion triggers the return through
        // SetReturnTrigger.
        if (hideState == null)
        {
            hideState = YuiHideBuff.CastBuffTo(fSkill, this, this);
            if (hideState == null)
                return;

            hideState.onDeleteDelegate = SetReturnTrigger;

        }
    }

    protected override void OnAfterReturn(int idx)
    {
        CreateVFX("Common/FX_Smoke_003", 1, true);
        isBreakIntoOn = false;
        // 이펙트 가리기 끄기
        shakeTrans.gameObject.SetActive(true);
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.FINAL && hitTarget != null)
        {
            YuiParalyzeDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
    }

    private void YuiLeader()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || !skill.learnSkill)
            return;

        List<CharObj> targetPlayers = GetAllyPlayerList();

        for (int i = 0; i < targetPlayers.Count; i++)
        {
            CharObj cTarget = targetPlayers[i];
            if (cTarget == null || cTarget.IsDead())
                continue;
            YuiPartyPassiveBuff.CastBuffTo(skill, this, cTarget);
        }
    }

    private void YuiPersonalPassive()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || !skill.learnSkill)
            return;
        // The dodge handler is subscribed only when the passive is learned.
        hitOnFinalSkillNotifyAction += ReceiveYuiPassive;
    }

    /// <summary>
    /// Not stunned, and listed among the targets, Yui rolls a resist against passive val[0] to
    /// dodge. A success starts a 1.5-second window unless one is already running, hides the model
    /// and casts the evade buff. The hit is blocked whenever time is left in the window, including
    /// later hits within it.
    /// </summary>
    private bool ReceiveYuiPassive(CharObj recvChar, List<CharObj> hitTargets)
    {
        if (IsOnCC)
            return EVENT_NON_BLOCK;

        if (!hitTargets.Contains(this))
            return EVENT_NON_BLOCK;


        if (!IsDead() && !onAvoidFinal)
        {
            ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);

            if (IsEffectResist(passiveSkill.skillinfo.val[0]))
            {
                if (hideTime <= 0)
                    hideTime = 1.5f;
                YuiFinalEvadeBuff.CastBuffTo(passiveSkill, this, this);
                shakeTrans.gameObject.SetActive(false);
                onAvoidFinal = true;
                CreateVFX("Skill/FX_105_Yui_Skill_Auto_01_Tigon", 1.5f, true);
            }
        }
        if (hideTime > 0)
            return EVENT_BLOCK;
        return EVENT_NON_BLOCK;
    }

    public override void RoundClear(bool gameEnd)
    {
        base.RoundClear(gameEnd);
        // The hide buff is released at round end so it does not carry into the next round.
        if (hideState != null)
            hideState.ReleaseBuff();
    }

    protected override void OnTargetSelect(int idx)
    {
        if (BattleMgr.s_Instance == null)
            return;
        RotateToTarget(this, m_MainTarget,0);
    }
}
