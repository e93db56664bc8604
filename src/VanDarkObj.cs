/*
 * Runs one hero's battle behaviour. On Start it gives itself a passive buff and, when the party
 * skill is learned, gives party buffs to allies. SkillProcess sends each skill to a bullet
 * shooter, to attack or skill hits, or to a paralyze debuff on Devil-race targets. FINAL hits are
 * queued in SkillProcess and then hit one target per frame in Update, while OnTargetSelect turns
 * the hero and steps the final animation through that skill's target list. AUTO1 and FINAL damage
 * is doubled against Devil targets, and OnEffect can spawn hit effects that follow
 * FinalHitVfxBone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VanDarkObj : CharObj
{
    /// <summary>
    /// When set, OnEffect spawns its effect at this bone and keeps it attached; when null, OnEffect
    /// hands the effect to base.OnEffect.
    /// </summary>
    public Transform FinalHitVfxBone;

    /// <summary>
    /// Targets of a FINAL skill fired through a shooter wait here; Update takes out one per frame
    /// and hits it.
    /// </summary>
    Queue<CharObj> finalHitQueue = new Queue<CharObj>();

    /// <summary>
    /// Passed to anim.PlayJump once OnTargetSelect has removed the last target; the step before it
    /// uses a fixed 0.76 instead.
    /// </summary>
    public float delayTime = 0.85f;

    public override void Start()
    {
        base.Start();

        // Outside battle only base.Start runs, so no passive or party buff is given.
        if (BattleMgr.s_Instance == null)
            return;


        // 밴다크 패시브 버프 추가
        VanDarkPersonalPassive();

        // 밴다크 파티버프
        VanDarkPartyBuffCast();
    }

    /// <summary>
    /// The target list is copied first because skill.objList can change between casting and
    /// hitting. If a shooter is found for the skill, only FINAL (queued for Update) and AUTO1
    /// (fired with SetSkillHit as its callback) act in the battle branch, and the melee branches
    /// are never reached. EffectSkillProcess runs only when no shooter was found.
    /// </summary>
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        //피격판정
        bool isShootBullet = true;
        if (BattleMgr.s_Instance != null)
        {
            BulletShooter bulletShooter = null;
            //밴다크 총쏘는 스킬류는 타이밍때문에 다른방식으로 구현한다
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out bulletShooter))
            {
                isShootBullet = false;
            }


            // SetSkillHit 말고 오브젝트가 변경되어 실질적인 오브젝트 리스트가 필요
            List<CharObj> virtualObjList = 
                new List<CharObj>(skill.objList);

            // 총쏘는 스킬류 
            if (isShootBullet)
            {
                // FINAL does not hit here: each target is queued, and Update hits them one per
                // frame.
                if (skill.m_eSkillType == eSkillType.FINAL)
                {
                    for (int i = 0; i < virtualObjList.Count; i++)
                    {
                        finalHitQueue.Enqueue(virtualObjList[i]);
                    }
                }
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                {
                    bulletShooter.ShootBullet(this, skill.targetPos, virtualObjList, skill, SetSkillHit);
                }
            }
            // 근접 스킬류
            else if (skill.m_eSkillType == eSkillType.ATTACK)
            {
                SetAttackHit(virtualObjList, skill);
            }
            else if (skill.m_eSkillType == eSkillType.AUTO2)
            {
                // Only active targets of the Devil race are paralyzed; other races in the list are
                // skipped.
                for (int i = 0; i < virtualObjList.Count; i++)
                {
                    DBG.Log(virtualObjList[i].name);
                    if (!IsActiveChar(virtualObjList[i]))
                        continue;

                    if (virtualObjList[i].baseObj.m_eHeroRace == eHeroRace.Devil
                        && IsActiveChar(virtualObjList[i]))
                    {
                        VandarkParalyzeDebuff.CastBuffTo(skill, this, virtualObjList[i]);
                    }
                }
            }
            //단일 슬래시류 스킬
            else
            {
                SetSkillHit(virtualObjList, skill);
            }
        }
        else
        {
            // Outside battle only FINAL maps to a shooter type, so every other skill falls through
            // to EffectSkillProcess.
            eShooterType shooterType = eShooterType.None;
            switch  (skill.m_eSkillType)
            {
                case eSkillType.FINAL:
                    shooterType = eShooterType.Final;
                    break;
            }

            BulletShooter bulletShooter = null;
            if (shooterDic.TryGetValue(shooterType, out bulletShooter))
            {
                bulletShooter.ShootBulletInViewer(this);
            }
            else
            {
                isShootBullet = false;
            }
        }

        if (isShootBullet == false)
        {
            if (skill == null)
                return;

                EffectSkillProcess(skill, iEffectIdx);
        }

    
    }

    /// <summary>
    /// Checks for the party skill (the leader check); when it is missing or not learned, nothing is
    /// cast. Each living ally in GetAllyPlayerList gets the buff, and no check here skips this hero
    /// itself.
    /// </summary>
    private void VanDarkPartyBuffCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        //리더여부
        if (skill == null || !skill.learnSkill)
            return;

        List<CharObj> allyList = GetAllyPlayerList();

        for (int i = 0; i < allyList.Count; i++)
        {
            CharObj target = allyList[i];

            if (target == null
                || target.IsDead())
                continue;

            VanDarkPartyBUff.CastBuffTo(skill, this, target);
        }
    }


    /// <summary>
    /// 밴다크 패시브
    /// </summary>
    private void VanDarkPersonalPassive()
    {
        //보고있는 객체의 스킬타입 검출
        ProtoSkill passive = baseObj.GetSkill(eSkillType.PASSIVE);

        // The passive is applied only if the skill exists, is learned and this hero is alive, and
        // its target is this hero itself.
        if (passive == null)
            return;

        if (passive.learnSkill == false)
            return;

        if (IsDead())
            return;


        VanDarkPersonalBuff.CastBuffTo(passive, this, this);
    }


    public override void Update()
    {
        base.Update();

        if (BattleMgr.s_Instance == null)
            return;

        //타격처리
        if (finalHitQueue.Count > 0)
        {
            ProtoSkill final = baseObj.GetSkill(eSkillType.FINAL);
            List<CharObj> shootTarget = new List<CharObj>();

            // 딜레이 때문에 타겟리스트가 소멸될 수 있기 때문에 미리 타격대상을 준다
            shootTarget.Add(finalHitQueue.Dequeue());
            // Hits use the hero's FINAL skill as read at hit time, not the ProtoSkill instance
            // that queued the target.
            SetSkillHit(shootTarget, final);
        }

    }

    /// <summary>
    /// Steps through the FINAL targets one call at a time. While skillSideEffectsToken.IsExecute()
    /// is true, targetList is reloaded from the FINAL skill. Each call then removes the first
    /// entry. Example with [A,B,C]: the first call reloads and leaves [B,C], and the hero turns to
    /// B. The next call leaves [C], turns to C and jumps the final clip to 0.76. The third call
    /// empties the list, jumps to delayTime and returns before SetBolckToken.
    /// </summary>
    protected override void OnTargetSelect(int idx)
    {
        if (BattleMgr.s_Instance == null)
            return;


        //최초 1회 체크
        if (skillSideEffectsToken.IsExecute())
        {
            targetList.Clear();
            ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);
            targetList = new List<CharObj>(skill.objList);

            if (targetList.Count > 0)
            {
                this.RotateToTarget(this, targetList[0]);
            }

        }

        if (targetList.Count > 0)
        {
            targetList.RemoveAt(0);
        }

        if (targetList.Count == 0)
        {
            float passTime = anim.GetClipPlayTime(AnimState.skill_final.GetName());
            float time = anim.PlayJump(AnimState.skill_final.GetName(), delayTime) * passTime;
            return;
        }
        if (targetList.Count > 1)
        {
            this.RotateToTarget(this, targetList[0]);
        }
        else
        {
            this.RotateToTarget(this, targetList[0]);
            float passTime = anim.GetClipPlayTime(AnimState.skill_final.GetName());
            float time = anim.PlayJump(AnimState.skill_final.GetName(), 0.76f) * passTime;
        }

        skillSideEffectsToken.SetBolckToken();

    }

    /// <summary>
    /// The base damage comes from skill.skillinfo.damage, not from the fSkillDamage argument.
    /// Example: damage 100 used by AUTO1 or FINAL on a Devil target becomes 200 before
    /// base.GetSkillDamage applies its own rules.
    /// </summary>
    public override float GetSkillDamage(CharObj hitTarget, ProtoSkill skill, float fSkillDamage, float skillDamageDiv, out float subMagicDmgRatio, out bool hasOnCritical)
    {
        float dmgValue = skill.skillinfo.damage;

        if ((skill.m_eSkillType == eSkillType.AUTO1)
            || (skill.m_eSkillType == eSkillType.FINAL))
        {
            if (hitTarget.baseObj.m_eHeroRace == eHeroRace.Devil)
            {
                dmgValue *= 2.0f;
            }
        }


        return base.GetSkillDamage(hitTarget, skill, dmgValue,
            skillDamageDiv, out subMagicDmgRatio, out hasOnCritical);
    }


    // 최종기 이펙트에는 분신 이펙트가 포함되어있음
    protected override void OnEffect(string EffPath)
    {
        GameObject effectResource = null;

        // Heroes with m_iVnum 3001 to 3007 load a variant prefab, e.g. EffPath "X" with vnum 3003
        // loads "Prefabs/Effect/X_3003". Other vnums load the plain path.
        if (m_iVnum > 3000 &&  m_iVnum <3008)
        {
            effectResource = Resources.Load("Prefabs/Effect/" + EffPath + "_" + m_iVnum) as GameObject;
        }
        else
        {
            effectResource = Resources.Load("Prefabs/Effect/" + EffPath) as GameObject;    
        }

        // If the prefab is missing, nothing is shown, and base.OnEffect is not tried either.
        if (effectResource == null)
            return;

        if (FinalHitVfxBone == null)
        {
            base.OnEffect(EffPath);
            return;
        }


        GameObject vfxObj = Instantiate(effectResource,
            ShakeTransByLocalPos(FinalHitVfxBone.localPosition),
            FinalHitVfxBone.rotation) as GameObject;

        List<ParticleSystem> vfxChildPSList = new List<ParticleSystem>();
        this.GetChildObjList<ParticleSystem>(vfxObj.transform, ref vfxChildPSList);
        // Every particle system in the spawned effect, found recursively, has its start size
        // scaled by ShakeTranScale.x so the effect matches the hero's scale.
        for (int i = 0; i < vfxChildPSList.Count; i++)
        {
            vfxChildPSList[i].startSize *= ShakeTranScale.x;
        }

        Fx_ParentDummy pDummy = vfxObj.GetComponent<Fx_ParentDummy>();

        if (pDummy == null)
            pDummy = vfxObj.AddComponent<Fx_ParentDummy>();

        // Fx_ParentDummy keeps the effect following the bone, and bDeadDestroy false leaves the
        // effect alive if this hero dies; the 6 second DestroyObject below still removes it.
        pDummy.ParentDummy = FinalHitVfxBone;
        pDummy.ParentObj = this;
        pDummy.bDeadDestroy = false;

        DestroyObject(vfxObj, 6.0f);



    }

    /// <summary>
    /// Collects every component of type T from this transform and all of its descendants, depth
    /// first, with each parent before its children. The leaf case adds a found component and stops;
    /// inner nodes add their own component and then recurse into each child.
    /// </summary>
    private void GetChildObjList<T>(
        Transform child,
        ref List<T> list) where T : UnityEngine.Object
    {
        if (child.childCount == 0)
        {
            T addChild = child.GetComponent(typeof(T)) as T;
            if (addChild != null)
            {
                list.Add(addChild);
            }

            return;
        }

        T node = child.GetComponent(typeof(T)) as T;
        if (node != null)
        {
            list.Add(node);
        }

        for (int i = 0; i < child.childCount; i++)
        {
            GetChildObjList<T>(child.GetChild(i), ref list);
        }
    }

}
