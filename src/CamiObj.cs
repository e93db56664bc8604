/*
 * A character that casts a party buff on allied players and a personal buff on itself when it
 * starts. SkillProcess sends each skill through the bullet shooter registered for it; if none is
 * registered, it calls the hit handlers directly. Outside a battle it only plays the viewer shot
 * for attacks. The AUTO2 skill spawns a summon from a prefab cached at start, with its own HUD and
 * buff display. The final skill grants mana and heals allies in the target list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CamiObj : CharObj
{
    private CharObj findObj = null;

    public override void Start()
    {
        base.Start();


        if (BattleMgr.s_Instance == null)
            return;

        CamiPartyBuffCast();

        CamiePersonalBuffCast();

        // The summon prefab is cached only when IsSkillSummon reports true. Otherwise findObj
        // stays null and AUTO2 does nothing.
        if (EpicTales.s_Instance.IsSkillSummon(baseObj, 4))
            findObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1110_Guimianwa");
    }

    /// <summary>
    /// Applies only when the passive skill exists and has been learned, and casts the buff on this
    /// character itself.
    /// </summary>
    public void CamiePersonalBuffCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;

        CamiPersonalBuff.CastBuffTo(skill, this, this);
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        bool bUseShooter = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shootOut = null;

            // A missing shooter for this skill's shooter type switches to the direct handlers in
            // the else branch below.
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shootOut))
                bUseShooter = false;

            // Takes a new list copy of the skill's targets so the shooter and handlers work on a
            // separate list object.
            List<CharObj> enemyList = new List<CharObj>(skill.objList);

            if (bUseShooter == true)
            {
                // Only ATTACK, AUTO1 and FINAL are handled when a shooter exists. Other types,
                // AUTO2 included, fire nothing on this path.
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        if (enemyList.Count > 0)
                        {
                            shootOut.ShootBullet(this, skill.targetPos, enemyList, skill, new BulletShooter.HitTheyEventAction(SetAttackHit));
                        }
                        break;

                    case eSkillType.AUTO1:
                        // AUTO1 fires at the skill's position even when the target list is empty.
                        shootOut.InjectAvailable = true;
                        shootOut.ShootBulletByPOS(this, skill.targetPos, enemyList, skill, new BulletShooter.HitTheyEventAction(SetSkillHit));
                        break;

                    case eSkillType.FINAL:
                        if (enemyList.Count > 0)
                        {
                            // add mana when final skill used
                            float manaVal = MaxManaPoint * (skill.skillinfo.val[1] / 100f);
                            AddMana(manaVal);

                            shootOut.InjectAvailable = false;
                            // The member targetPos takes priority over the skill's own position
                            // whenever it is nonzero.
                            if (targetPos == Vector3.zero)
                                shootOut.ShootBullet(this, skill.targetPos, enemyList, skill, new BulletShooter.HitTheyEventAction(SetFinalSkill));
                            else
                                shootOut.ShootBullet(this, targetPos, enemyList, skill, new BulletShooter.HitTheyEventAction(SetFinalSkill));
                        }
                        else
                        {
                            // With no targets, it still fires at targetPos, passing a null list.
                            shootOut.ShootBullet(this, targetPos, null, skill, new BulletShooter.HitTheyEventAction(SetFinalSkill));
                        }
                        break;
                }
            }
            else
            {
                // not use shooter
                if (skill.m_eSkillType == eSkillType.ATTACK)
                {
                    SetAttackHit(enemyList, skill);
                }
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                {
                    SetSkillHit(enemyList, skill);
                }
                else if (skill.m_eSkillType == eSkillType.AUTO2)
                {
                    SetAuto2Skill(skill);
                }
                else if (skill.m_eSkillType == eSkillType.FINAL)
                {
                    SetFinalSkill(enemyList, skill);
                }
                else
                {
                    SetSkillHit(enemyList, skill);
                }
            }
        }
        else
        {
            // In the viewer, only ATTACK maps to a shooter. Every other type looks up None.
            eShooterType wantedShooterType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    wantedShooterType = eShooterType.Attack;
                    break;
            }

            BulletShooter useShooter = null;
            if (shooterDic.TryGetValue(wantedShooterType, out useShooter))
            {
                useShooter.ShootBulletInViewer(this);
            }
            else
            {
                bUseShooter = false;
            }
        }

        if (skill == null)
            return;

        // Runs after every path, shooter or not, in battle or in the viewer.
        EffectSkillProcess(skill, iEffectIdx);
    }

    /// <summary>
    /// Waits 1.15 seconds, then removes all AOEs for this character's side that match val[0].
    /// </summary>
    IEnumerator DeleteAllAOE(ProtoSkill skill)
    {
        yield return new WaitForSeconds(1.15f);
        AOEObserver.Instance.RemoveAll(IsPlayer(), skill.skillinfo.val[0]);
    }

    private void CamiPartyBuffCast()
    {
        List<CharObj> playerObjList = GetAllyPlayerList();

        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || skill.learnSkill == false)
            return;

        // Buffs every allied player in the list except null entries, dead ones and summons.
        for (int i = 0; i < playerObjList.Count; i++)
        {
            CharObj obj = playerObjList[i];

            if (obj == null || obj.IsDead() || obj.IsSummon())
                continue;

            CamiPartyBuff.CastBuffTo(skill, this, obj);
        }
    }

    /// <summary>
    /// Replaces the base behaviour without calling it. Only AUTO1 hits on active targets apply the
    /// stun; other skill types add nothing here.
    /// </summary>
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                CamiStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }

    private void SetAuto2Skill(ProtoSkill skill)
    {
        if (findObj == null)
            return;

        if (BattleMgr.s_Instance.IsGameOver())
            return;

        // 생성
        Vector3 createPos = this.transform.position + (this.gameObject.transform.forward * 1.25f);
        GameObject obj = Instantiate(findObj.gameObject, createPos, this.transform.rotation) as GameObject;

        // 연기
        GameObject vfxSmoke = Resources.Load("Prefabs/Effect/Common/FX_Smoke_002") as GameObject;
        
        CreateVFX(vfxSmoke, createPos);

        CharObj findCharObj = obj.GetComponent<CharObj>();
        RuntimeAnimAdder clipAdder = obj.GetComponent<RuntimeAnimAdder>();
        findCharObj.animNameList = clipAdder.AddClipsFromResources();
        // A new BaseObj is built from the summon's vnum before the owner's hero level is copied
        // onto it.
        findCharObj.baseObj = new BaseObj(findCharObj.m_iVnum);
        findCharObj.baseObj.m_iHeroLevel = this.baseObj.m_iHeroLevel;
        findCharObj.ownerObj = this;
        findCharObj.bSummon = true;
        findCharObj.summonData.bMove = true;
        findCharObj.summonData.bBump = true;
        findCharObj.summonData.bShortTarget = true;
        findCharObj.summonData.bLongTarget = true;
        findCharObj.summonData.bRangeTarget = true;
        findCharObj.summonData.bSkillTarget = true;
        findCharObj.summonData.bExtinction = true;
        findCharObj.summonData.bBadEffect = true;
        findCharObj.summonData.bHeal = true;
        findCharObj.summonData.bRegion = true;

        findCharObj.fArmorByTokko = this.fArmorByTokko;

        // Side codes: 0 when this character is a player and 1 when it is a monster.
        if (IsPlayer())
            findCharObj.baseObj.m_iObjType = 0;
        else if (IsMonster())
            findCharObj.baseObj.m_iObjType = 1;

        summonList.Add(findCharObj);

        findCharObj.baseObj.m_fAttackRange = 1.5f;
        // The summon's hit points come from val[0] of the AUTO2 skill.
        findCharObj.baseObj.heroStatus.HitPoint = skill.skillinfo.val[0]; 
        // Runs after the base object, owner, side, range and hit points are set, so initialization
        // sees those values.
        findCharObj.InitCharacter();

        // Each summon gets its own HUD and buff display, parented under the battle canvases, with
        // links set in both directions.
        HudMgr hudMgr = Instantiate(BattleMgr.s_Instance.hudText.gameObject).GetComponent<HudMgr>();

        hudMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
        hudMgr.gameObject.transform.localPosition = Vector3.zero;
        hudMgr.gameObject.transform.localScale = Vector3.one;

        hudMgr.charObj = findCharObj;

        findCharObj.myHud = hudMgr;

        BuffMgr buffMgr = Instantiate(BattleMgr.s_Instance.buffMgr.gameObject).GetComponent<BuffMgr>();
        buffMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);

        buffMgr.gameObject.transform.localPosition = Vector3.zero;
        buffMgr.gameObject.transform.localScale = Vector3.one;

        buffMgr.charObj = findCharObj;

        findCharObj.myBuff = buffMgr;
    }

    /// <summary>
    /// Heals each entry of the given list that is an ally of this character, skipping summons whose
    /// bHeal flag is off. It always reports true.
    /// </summary>
    private bool SetFinalSkill(List<CharObj> allyList, ProtoSkill skill)
    {
        if (maxRatio > 0f)
        {
            FinalCriticalHealPowerInc.CastBuffTo(maxRatio, this, this);
        }

        List<CharObj> allyChars = GetAllyCharList();
        for (int i = 0; i < allyList.Count; i++)
        {
            if (allyList[i].IsAllyCharacter(this) == false)
                continue;

            if(allyList[i].IsSummon() && allyList[i].summonData.bHeal == false)
                continue;

            allyList[i].SetHeal(this, skill);
        }

        return true;
    }

    private void ReceiveAllClearedAoE()
    {
        Heroinfo.bActiveSkill = false;
    }

    private void ReceiveAlertToAoE()
    {
        // The flag is raised only while the active skill's cooldown is at or below zero.
        if (skillCoolTime[baseObj.GetSkillIndex(eSkillType.ACTIVE)] <= 0f)
            Heroinfo.bActiveSkill = true;
    }
}
