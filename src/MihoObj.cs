/*
 * A transforming battle character. Its tails give one chance to revive, its final skill charms
 * enemies, and a buff is cast on itself while transformed. Start runs the leader and passive setup
 * in battle and collects tail materials that use the "Toon/Toon" shader, so SetInvisibleSkin can
 * swap their shaders. SkillProcess fires through a shooter when one is registered, otherwise it
 * applies the skill directly. FINAL captures maxRatio into finishCriticalRate, which MihoFinal
 * later hands to each MihoCaptivateDebuff. ChangeState switches visuals for the transform
 * duration, and AddMana hides that remaining time from the base call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MihoObj : TransformCharObj
{
    public GameObject[] mihoTail;
    private float finishCriticalRate;

    List<Material> tailMaterial = new List<Material>();

    MihoTransformBuff transformBuff;

    public int mihoTailCount = 0;
    float reviveHp = 0f;
    float reviveHpRatio = 0f;

    public MihoObj()
        : base() { }

    #region Start
    public override void Start()
    {
        base.Start();

        // Outside a battle, none of the leader, passive or tail-material setup happens.
        if (BattleMgr.s_Instance == null)
            return;

        MihoLeader();
        MihoPassive();

        for (int i = 0; i < mihoTail.Length; i++)
        {
            SkinnedMeshRenderer[] tailsMaterials = mihoTail[i].GetComponentsInChildren<SkinnedMeshRenderer>();

            // Scanning stops at the first tail with no SkinnedMeshRenderer, so any tails after it
            // are not scanned either.
            if (tailsMaterials.Length == 0)
                break;

            for (int t = 0; t < tailsMaterials.Length; t++)
            {
                for (int mCount = 0; mCount < tailsMaterials[t].materials.Length; mCount++)
                {
                    if (tailsMaterials[t].materials[mCount].shader.name == "Toon/Toon")
                        tailMaterial.Add(tailsMaterials[t].materials[mCount]);
                }
            }
        }
    }
    #endregion

    #region Custom Skill Proc
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        bool processed = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                processed = false;

            List<CharObj> enemyCharList = new List<CharObj>(skill.objList);

            // With a shooter registered, only ATTACK and FINAL fire; other types do nothing yet
            // still count as processed.
            if (processed)
            {
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        shooter.ShootBullet(this, skill.targetPos, enemyCharList, skill, SetAttackHit);
                        break;

                    case eSkillType.FINAL:
                        {
                            // The ratio is captured at cast time so the debuffs placed later by
                            // the bullet callback use this value.
                            finishCriticalRate = maxRatio;
                            Vector3 tagPos = skill.targetPos;
                            // A non-zero stored targetPos overrides the skill's target point.
                            if (targetPos != Vector3.zero)
                                tagPos = targetPos;
                            HitFinalCritical(skill);
                            #region 스킬 범위 Observer
                            BulletBase.removeAction removeCall = shooter.ShootBulletByPOS(this, tagPos, enemyCharList, skill, MihoFinal);
                            // The shot's remove callback is registered with AOEObserver under the
                            // MihoUlt slot.
                            AOEObserver.Instance.FillNewAOE((int)BulletObserverEnum.BulletObserver.MihoUlt, removeCall);
                            #endregion
                        }
                        break;
                }
            }
            else
            {
                // With no shooter, skills apply directly: AUTO1 starts the transform and every
                // unlisted type goes through SetSkillHit.
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        SetAttackHit(enemyCharList, skill);
                        break;

                    case eSkillType.AUTO1:
                        SetStartChange(skill);
                        break;

                    case eSkillType.FINAL:
                        MihoFinal(enemyCharList, skill);
                        break;

                    default:
                        SetSkillHit(enemyCharList, skill);
                        break;
                }
            }
        }
        else
        {
            // Outside battle only ATTACK maps to a shooter type. Every other type looks up None
            // and, if nothing is registered there, falls through to EffectSkillProcess.
            eShooterType shooterBy = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    shooterBy = eShooterType.Attack;
                    break;
            }

            BulletShooter shooter = null;
            if (shooterDic.TryGetValue(shooterBy, out shooter) == true)
                shooter.ShootBulletInViewer(this, null);
            else
                processed = false;
        }

        if (processed == false)
        {
            if (skill == null)
                return;
            EffectSkillProcess(skill, iEffectIdx);
        }
    }
    #endregion

    #region Buff Cast
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Only AUTO2 hits apply anything; null or dead targets are rejected inside CastBuffTo.
        if (hitSkill.m_eSkillType == eSkillType.AUTO2)
        {
            MihoHealDistubDeBuff.CastBuffTo(hitSkill, this, hitTarget);
           
        }
        else
            return;
    }

    bool MihoFinal(List<CharObj> enemyList, ProtoSkill skill)
    {
        // In a dragon battle the caller's list is cleared and refilled with the first enemy only.
        // The method returns true in every case.
        if (BattleMgr.IsDragonBattle() == true)
        {
            enemyList.Clear();
            enemyList.Add(BattleMgr.s_Instance.m_EnemyCharList[0]);

        }

        for (int i = 0; i < enemyList.Count; i++)
            MihoCaptivateDebuff.CastBuffTo(skill, this, enemyList[i],finishCriticalRate);

        return true;
    }
    #endregion

    #region Transform Buff
    protected override void SetBuffAtChangeTime(ProtoSkill skill)
    {
        // Casts the buff on itself; onDeleteDelegate clears the stored reference when the buff is
        // deleted.
        transformBuff = MihoTransformBuff.CastBuffTo(skill, this, this);
        transformBuff.onDeleteDelegate = deleteBuff;
    }
    protected override void RelaseBuffAtChangeTime()
    {
        transformBuff = null;
    }

    void deleteBuff()
    {
        transformBuff = null;
    }
    #endregion

    #region Passive/Party
    void MihoPassive()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (skill == null || skill.learnSkill == false)
            return;

        // Gives a tail count of 3 and sets revive HP to val[0] percent of MaxHp. For example,
        // val[0] of 50 with MaxHp 1000 gives 500.
        mihoTailCount = 3;

        reviveHpRatio = skill.skillinfo.val[0] / 100f;
        reviveHp = MaxHp * reviveHpRatio;
    }

    void MihoLeader()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || skill.learnSkill == false)
            return;

        // Null, dead and self entries are skipped, so Miho never receives its own party buff.
        List<CharObj> playerCharList = GetAllyPlayerList();

        for (int i = 0; i < playerCharList.Count; i++)
        {
            CharObj playerCharObj = playerCharList[i];
            if (playerCharObj == null || playerCharObj.IsDead() || playerCharObj.Equals(this))
                continue;
            MihoPartyBuff.CastBuffTo(skill, this, playerCharObj);
        }
    }
    #endregion

    #region CharEvents
    Vector3 tempAuto1Pos = Vector3.zero;

    /// <summary>
    /// Runs only while IsGolbalPassiveSure holds. It remembers the current position for OnReturn,
    /// then, before the base move, places Miho 1.5 units in front of the first AUTO2 target.
    /// </summary>
    protected override bool OnMove(int idx)
    {
        if (BattleMgr.IsGolbalPassiveSure == false)
            return false;

        tempAuto1Pos = this.transform.position;

        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO2);

        if (skill == null || skill.learnSkill == false)
            return false;

        if (skill.objList.Count == 0)
            return false;

        this.transform.position = skill.objList[0].transform.position + skill.objList[0].transform.forward * 1.5f;

        return base.OnMove(idx);
    }

    protected override void OnReturn(int idx)
    {
        if (BattleMgr.IsGolbalPassiveSure == false)
            return;

        // Returns to the position saved by OnMove, faces the main target if there is one, and
        // heals by the AUTO2 skill's val[1].
        this.gameObject.transform.position = tempAuto1Pos;
        if (m_MainTarget != null)
            this.gameObject.transform.LookAt(m_MainTarget.transform);

        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO2);

        if (skill == null || skill.learnSkill == false)
            return;

        SetHeal(this, skill.skillinfo.val[1]);
    }
    #endregion

    #region SetDead
    public override bool SetDead(bool notifyAction = true)
    {
        if (notifyAction) //전투 상황 체크.
        {
            // Any remaining tails are consumed, with the count set to 0, whether or not the revive
            // succeeds. An unresisted revive restores reviveHp, shrinks the next revive amount by
            // the same ratio (500 becomes 250 at 0.5), and cancels the death by returning false.
            if (mihoTailCount > 0)
            {
                MihoTailDec();

                // If reviveDisturbPer is resisted, the revive fails and death processing continues
                // below.
                if (CharObj.IsEffectResist(this.reviveDisturbPer) == false)
                {
                    Hp = reviveHp;
                    DrawHud(true, reviveHp);
                    reviveHp = reviveHp * reviveHpRatio;
                    return false;
                }
            }
        }

        if (notifyAction && deadNotifyAction != null) //전투 상황 체크.
        {
            // 죽음이 취소가 되는 경우,
            // ex, 패시브로 죽지 않음 
            Delegate[] methodList = deadNotifyAction.GetInvocationList();
            // Handlers are invoked one at a time, so the first one returning true cancels the
            // death and the rest are not called.
            for (int i = 0; i < methodList.Length; i++)
            {
                ActionNotifyEventBasic methodToCall = (ActionNotifyEventBasic)methodList[i];
                if (methodToCall(this) == true)
                    return false;
            }
        }

        bool isDead = base.SetDead(notifyAction);
        // Once death is confirmed, the transform is cancelled.
        if (isDead == true)
            ChangeCancel();

        return isDead;
    }

    public void MihoTailDec()
    {
        mihoTailCount = 0;
        for (int i = 0; i < mihoTail.Length; i++)
        {
            mihoTail[i].SetActive(false);
        }
    }
    #endregion

    #region Change
    /// <summary>
    /// Coroutine that shows the changed objects, counts _changeTime down, then restores the normal
    /// objects and scale and releases the buff.
    /// </summary>
    protected override IEnumerator ChangeState(float changeTime)
    {
        if (normalObj != null)
            normalObj.SetActive(false);
        if (line1Obj != null)
            line1Obj.SetActive(false);

        if (changeObj != null)
            changeObj.SetActive(true);
        if (line2Obj != null)
            line2Obj.SetActive(true);

        _changeTime = changeTime;

        // A duration of 0 keeps the changed form forever, and the restore code below is never
        // reached.
        if (_changeTime == 0f)
        {
            while (true) // hold forever
            {
                yield return null;
            }
        }

        while (_changeTime > 0f)
        {
            // On death it releases the buff and exits without restoring the normal visuals.
            if (IsDead() == true)
            {
                RelaseBuffAtChangeTime();
                yield break;
            }

            // The countdown pauses whenever the battle is not in the playing state.
            if (BattleMgr.s_Instance.IsPlaying() == true)
                _changeTime -= UnityEngine.Time.deltaTime;
            yield return null;
        }

        _changeTime = 0f;

        if (normalObj != null)
            normalObj.SetActive(true);
        if (line1Obj != null)
            line1Obj.SetActive(true);

        if (changeObj != null)
            changeObj.SetActive(false);
        if (line2Obj != null)
            line2Obj.SetActive(false);

        shakeTrans.localScale = originScale;
        RelaseBuffAtChangeTime();
    }

    public override float AddMana(float manaVal, bool show)
    {
        // _changeTime is zeroed only for the base AddMana call and then restored, so the base sees
        // no active change time.
        float tempCDVal = _changeTime;
        _changeTime = 0f;

        float addedManaVal = base.AddMana(manaVal, show);

        _changeTime = tempCDVal;
        return addedManaVal;
    }
    #endregion

    #region UI-Method
    public override void SetInvisibleSkin(bool bInvisible, bool heavy = false)
    {
        base.SetInvisibleSkin(bInvisible, heavy); //Common-Method

        // Only heavy calls touch the tails. With tails left, they are re-shown and their collected
        // materials switch between the silhouette and normal toon shaders; with none left, they
        // stay hidden.
        if (heavy == true)
        {
            if (mihoTailCount > 0)
            {
                for (int i = 0; i < mihoTail.Length; i++)
                {
                    mihoTail[i].SetActive(true);
                }

                if (bInvisible == true)
                {
                    for (int i = 0; i < tailMaterial.Count; i++)
                    {
                        tailMaterial[i].shader = Shader.Find("Toon/Toon_silhouette");
                    }
                }
                else
                {
                    for (int i = 0; i < tailMaterial.Count; i++)
                    {
                        tailMaterial[i].shader = Shader.Find("Toon/Toon");
                    }
                }
            }
            else
            {
                for (int i = 0; i < mihoTail.Length; i++)
                {
                    mihoTail[i].SetActive(false);
                }
            }
        }
    }
    #endregion
}
