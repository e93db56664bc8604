/*
 * Resolves how a character deals and takes hits in battle: skill dispatch, skill and normal
 * damage, healing, damage over time, dodge and critical rolls, death teardown and the monster
 * state machine. SkillProcess looks up a shooter for the skill's type. With a shooter, the bullet
 * is handed SetAttackHit for basic and active skills or SetSkillHit for the rest. Without one, the
 * same method is called at once and EffectSkillProcess then runs. Both hit methods walk the
 * skill's target list and adjust hit, dodge, block, resistance and heal values from every effected
 * buff attribute on attacker and target. They lower HP through AddHp, grant mana from HP lost and
 * call SetDead on targets that fall to zero. The despawn coroutines destroy HUD objects, fade the
 * model out and remove the character from BattleMgr's player or monster list; Hp, recordMinHp,
 * mana and activityRecord are state these methods change on both attacker and target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class CharObj : MonoBehaviour
{
    #region AI-IES

    /// <summary>
    /// Makes each living target of the skill, other than this character, play FinalAnimation. This
    /// happens only when this character is a hero or the stage is Arena or HeroStory. Nothing
    /// happens when bFinalTarget is true.
    /// </summary>
    protected virtual void SetFinalAnimationTargets(bool bFinalTarget, ProtoSkill skill)
    {
        //필살기에 맞은대상이면 모두 무시
        if(bFinalTarget)
            return;

        //플레이어일때만 아군 일반기の카메라 연출따위
        if(IsPlayer() || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
        {
            // Walks skill.objList itself rather than a copy, so the list must not change while
            // FinalAnimation runs on each entry.
            for(int i = 0; i < skill.objList.Count; ++i)
            {
                // Null, dead and self entries are skipped, so the caster never plays the reaction
                // meant for its targets.
                if(skill.objList[i] == null)
                    continue;

                if(skill.objList[i].IsDead())
                    continue;

                if(skill.objList[i] == this)
                    continue;

                skill.objList[i].FinalAnimation(0f, true, true);
            }
        }
    }

    protected void SetBaseAnim(AnimState state)
    {
        // Only stores the value; nothing in this method starts or changes an animation.
        baseAnimState = state;
    }

    /// <summary>
    /// A revive target always counts as alive, whatever its HP. Otherwise HP at or below 0.001
    /// counts as dead, so a tiny positive float left over from damage math, such as 0.0004, is
    /// still a death.
    /// </summary>
    public virtual bool IsDead()
    {
        if(IsReviveTarget)
            return false;

        if(Hp <= 0.001f)
        {
            return true;
        }

        return false;
    } //IsDead

    /// <summary>
    /// Uses the same 0.001 HP threshold as IsDead but ignores IsReviveTarget, so it reports true
    /// for a revive target that has hit zero HP.
    /// </summary>
    public virtual bool IsDeadHp()
    {
        if(Hp <= 0.001f)
        {
            return true;
        }

        return false;
    }
    #region AI
    /// <summary>
    /// Builds the monster state machine. NONE can only move to Wait; Wait, Idle and Attack link to
    /// each other, and Wait and Attack can also move to Hit.
    /// </summary>
    protected void AiStartForMonster()
    {
        // The manager is created with the NONE id, and NONE's only transition leads to Wait, so
        // Wait is the first working state reached.
        m_FSMMgr = new FSMMgr((int)AllState.AllState_NONE);

        {
            FSMState state = new FSMState((int)AllState.AllState_NONE, (int)AnimState.None);
            state.AddTransition((int)AllState.AllState_NoneToWait, (int)AllState.AllState_Wait);
            m_FSMMgr.AddState(state);
        }

        {
            // Logical state and animation are paired as written here: the Wait state plays
            // AnimState.Idle, while the Idle state below plays AnimState.Wait.
            FSMState state = new FSMState((int)AllState.AllState_Wait, (int)AnimState.Idle);
            state.AddTransition((int)AllState.AllState_Wait_To_Idle, (int)AllState.AllState_Idle);
            state.AddTransition((int)AllState.AllState_Wait_To_Hit, (int)AllState.AllState_Hit);
            state.AddTransition((int)AllState.AllState_Wait_To_Attack, (int)AllState.AllState_Attack);
            m_FSMMgr.AddState(state);
        }

        {
            FSMState state = new FSMState((int)AllState.AllState_Idle, (int)AnimState.Wait);
            state.AddTransition((int)AllState.AllState_Idle_To_Attack, (int)AllState.AllState_Attack);
            state.AddTransition((int)AllState.AllState_Idle_To_Wait, (int)AllState.AllState_Wait);
            m_FSMMgr.AddState(state);
        }

        {
            // Attack is paired with AnimState.Idle, so entering this state does not by itself
            // select an attack animation.
            FSMState state = new FSMState((int)AllState.AllState_Attack, (int)AnimState.Idle);
            state.AddTransition((int)AllState.AllState_Attack_To_Wait, (int)AllState.AllState_Wait);
            state.AddTransition((int)AllState.AllState_Attack_To_Idle, (int)AllState.AllState_Idle);
            state.AddTransition((int)AllState.AllState_Attack_To_Hit, (int)AllState.AllState_Hit);
            m_FSMMgr.AddState(state);
        }
    }
    #endregion

    #endregion

    #region VNUM Function
    /// <summary>
    /// True only for the hero object type. Callers that need a real hero rather than a summon pair
    /// this with !IsSummon().
    /// </summary>
    public bool IsPlayer()
    {
        if(baseObj.m_iObjType == (int)OBJ_TYPE.TYPE_HERO)
            return true;
        else
            return false;
    }

    public bool IsMonster()
    {
        if(baseObj.m_iObjType == (int)OBJ_TYPE.TYPE_MON)
            return true;
        else
            return false;
    }
    /// <summary>
    /// True when an owner is set or bSummon is flagged, so a summon whose owner reference is null
    /// still counts as a summon.
    /// </summary>
    public bool IsSummon()
    {
        if(ownerObj != null || bSummon == true)
            return true;
        else
            return false; 
    }

    /// <summary>
    /// Just the negation of IsDead, so a revive target at zero HP is still available.
    /// </summary>
    public bool IsAvailable()
    {
        if(!IsDead())
        {
            return true;
        }
        return false;
    }

    #endregion

    //공격 스킬 Process 자동 공격, 공격, 필살기
    public virtual void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        // A null skill does nothing, not even EffectSkillProcess.
        if(skill == null)
            return;

        // Starts true and is cleared when no shooter is registered for the skill's type. At the
        // end it decides whether EffectSkillProcess runs.
        bool bUseBullet = true;
        // With BattleMgr present the real hit path runs. Without it, only the viewer bullet is
        // played and no damage is resolved in this method.
        if(BattleMgr.s_Instance != null)
        {
            eShooterType eType = eShooterType.None;
            // Maps the skill type to a shooter key. Any other type, such as PASSIVE, stays None,
            // and the lookup then succeeds only if a None shooter is registered.
            switch(skill.m_eSkillType)
            {
                case eSkillType.ACTIVE: eType = eShooterType.Active; break;//액티브
                case eSkillType.FINAL: eType = eShooterType.Final; break;//필살
                case eSkillType.AUTO1: eType = eShooterType.Auto1; break;//자동1
                case eSkillType.AUTO2: eType = eShooterType.Auto2; break;//자동2
                case eSkillType.AUTO3: eType = eShooterType.Auto3; break;//자동3
                case eSkillType.ATTACK: eType = eShooterType.Attack; break;//일반공격
            }

            BulletShooter shooter = null;
            if(shooterDic.TryGetValue(eType, out shooter) == false)
            {
                //총알을 사용하지 않는 스킬이다.
                bUseBullet = false;
            }

            // Copies objList, so the bullet callback works on the targets as they were at firing
            // time. An empty list returns before any hit and also skips EffectSkillProcess.
            List<CharObj> enemyList = new List<CharObj>(skill.objList);//스킬효과 대상
            if(enemyList.Count == 0)
                return;

            if(bUseBullet == true)//총알을 사용한다.
            {
                // ATTACK and ACTIVE resolve through SetAttackHit, which uses the normal attack
                // formula. Every other type resolves through SetSkillHit, which uses the skill's
                // damage coefficient.
                switch(skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:// basic attack: its damage comes from SetAttackHit (skillinfo.damage is set for skills only)
                    case eSkillType.ACTIVE://즉시 발동되는 액티브
                        // Sets freeAimPos on the shooter for this one vnum before firing.
                        if(m_iVnum == (int)eHeroVnum.Hero1204)//카사노바
                        {
                            //카사노바 자유조준
                            shooter.freeAimPos = true;
                        }

                        if(enemyList.Count > 0)
                            shooter.ShootBullet(this, skill.targetPos, enemyList, skill, SetAttackHit);//총알 발사->불꽃 OO;
                        break;

                    default://자동시전, 필살기 등
                        if(enemyList.Count > 0)
                            shooter.ShootBullet(this, skill.targetPos, enemyList, skill, SetSkillHit);//총알 발사->불꽃 OO;
                        break;
                }
            }
            else//총알을 사용하지 않는다.
            {
                // Without a bullet the same ATTACK/ACTIVE split applies, but the hit method runs
                // immediately on the copied list.
                if(skill.m_eSkillType == eSkillType.ACTIVE || skill.m_eSkillType == eSkillType.ATTACK)//즉시 발동되는 액티브
                {
                    SetAttackHit(enemyList, skill);
                }
                else
                {
                    SetSkillHit(enemyList, skill);
                }
            }
        }
        else
        {
            //총알 효과 생략
            eShooterType eType = eShooterType.None;
            switch(skill.m_eSkillType)
            {
                case eSkillType.ACTIVE: eType = eShooterType.Active; break;//액티브
                case eSkillType.FINAL: eType = eShooterType.Final; break;//필살
                case eSkillType.AUTO1: eType = eShooterType.Auto1; break;//자동1
                case eSkillType.AUTO2: eType = eShooterType.Auto2; break;//자동2
                case eSkillType.AUTO3: eType = eShooterType.Auto3; break;//자동3
                case eSkillType.ATTACK: eType = eShooterType.Attack; break;//일반공격
            }

            BulletShooter shooter = null;
            // In viewer mode a registered shooter only plays its visual. bUseBullet stays true, so
            // EffectSkillProcess is skipped.
            if(shooterDic.TryGetValue(eType, out shooter))
            {
                shooter.ShootBulletInViewer(this);
            }
            else
            {
                //총알을 사용하지 않는 스킬이다.
                bUseBullet = false;
            }
        }

        //아무 타격 연출이 없는경우 데미지 및 버프 적용 컨테스트
        if(bUseBullet == false)
        {
            // Runs only when no shooter exists for the skill type, in either mode. When a bullet
            // is used, hit effects come through the hit callbacks instead.
            EffectSkillProcess(skill, iEffectIdx);
        }
    }


    #region Dot
    /// <summary>
    /// Applies one tick of damage over time. Target resistance is built from base stats, effected
    /// buff attributes, fAddResist and fResistByParty. The attacker's resistance reduction is built
    /// from its stat plus buff bonuses. Both values go to CalcDamageValue with the attacker's
    /// level, and the result is subtracted through AddDotHp.
    /// </summary>
    public void SetDotHit(float fDotDamage, CharObj attacker, bool bCritical = false)
    {
        // attacker is read without a null check, so it must be set for every tick.
        int atkerLevel = attacker.baseObj.m_iHeroLevel;
        float tgtResist = baseObj.heroStatus.Resistance;
        float fBuffResist = 0;
        for(int i = 0; i < buffAttrList.Count; ++i)
        {
            iBuffAttribute attr = buffAttrList[i];
            if(attr.IsEffected == false)
                continue;

            // Each effected iResistCalculate attribute is given the base resistance, so bonuses
            // are all computed from base and do not compound. For example, base 20 with two buffs
            // returning 5 and 3 gives 28, before fAddResist and fResistByParty are added.
            if(attr is iResistCalculate)
            {
                iResistCalculate resistCal = attr as iResistCalculate;
                float fAddRes = 0;

                if(resistCal != null)
                    fAddRes = resistCal.CalcResist(this, tgtResist);

                fBuffResist += fAddRes;
            }
        }

        tgtResist = tgtResist + fBuffResist + fAddResist + fResistByParty;

        float atkerResistReduction = attacker.baseObj.heroStatus.ResistReduction;

        float reducAddResist = 0;
        // Resistance reduction bonuses come from this target's own buff list, with the attacker
        // and its base reduction passed in.
        for(int i = 0; i < buffAttrList.Count; ++i)
        {
            iBuffAttribute attr = buffAttrList[i];
            if(attr.IsEffected == false)
                continue;

            if(attr is iResistReduction)
            {
                float fAddRes = 0;
                iResistReduction resistRed = attr as iResistReduction;
                if(resistRed != null)
                    fAddRes = resistRed.CalcResistReduction(attacker, atkerResistReduction);

                reducAddResist += fAddRes;
            }
        }

        atkerResistReduction += reducAddResist;
        fDotDamage = CalcDamageValue(fDotDamage, tgtResist, atkerResistReduction, atkerLevel);

        // AddDotHp gets a negative amount, and its result is turned into a non-positive integer. A
        // return of -12.6 or 12.6 both give -13, which is the value stored in HitDamage.
        int iDotDmgInt = -UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Abs(AddDotHp(-fDotDamage, bCritical)));

        // Damage from a summon is credited to its owner's record. A summon with no owner records
        // nothing here.
        if(attacker.IsSummon())
        {
            if(attacker.ownerObj != null)
                attacker.ownerObj.activityRecord.HitDamage = iDotDmgInt;
        }
        else
            attacker.activityRecord.HitDamage = iDotDmgInt;

        // Lets this character's AI react to the tick and replace Heroinfo with its result.
        Heroinfo = ai_obj.OnHit(GetHeroInfo());

        // On death the kill goes to the attacker itself, even when it is a summon, unlike the hit
        // methods, which credit the owner.
        if(IsDead())
        {
            SetDead(true);

            attacker.activityRecord.KillCount++;
        }
    }
    #endregion  

    #region extends
    /// <summary>
    /// Swaps the two battle toon shaders on every skinned mesh to their lobby variants, matching by
    /// shader name; any other shader is left as is. Reading Renderer.materials gives per-renderer
    /// material instances, so other objects sharing the material are not changed.
    /// </summary>
    public void ChangeShaderMainScene()
    {
        for(int m = 0; m < mySkinnedMeshRenderer.Length; m++)
        {
            SkinnedMeshRenderer go = mySkinnedMeshRenderer[m];
            for(int i = 0; i < go.materials.Length; i++)
            {
                if(go.materials[i].shader.name == "Toon/Toon")
                {
                    go.materials[i].shader = Shader.Find("Toon/Toon_Loby");
                    continue;
                }
                if(go.materials[i].shader.name == "Toon/OutLine")
                {
                    go.materials[i].shader = Shader.Find("Toon/OutLine_Loby");
                    continue;
                }
            }
        }
    }
    #endregion

    //p1701_사망시 처리
    private IEnumerator CoDeSpawn()
    {
        // Outside GoldenIslands every character's HUD is destroyed at once. In GoldenIslands only
        // heroes and summoned monsters lose it here, while other monsters keep it until after the
        // fade and only hide the multiply-point text.
        if(EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands)
        {
            if(myHud)
                GameObject.DestroyObject(myHud.gameObject);
        }
        else
        {
            if(IsPlayer())
            {
                if(myHud)
                    GameObject.DestroyObject(myHud.gameObject);
            }
            else if(IsMonster() && IsSummon())
            {
                if(myHud)
                    GameObject.DestroyObject(myHud.gameObject);
            }
            // Hides the multiply-point text for any character on GoldenIslands, so a multi-hit
            // counter does not linger over a dying character.
            if(myHud != null && myHud.myMultiplyPointText != null)
            {
                myHud.myMultiplyPointText.gameObject.SetActive(false);
                //다대일공격시 배수 표시도 사라지도록 하기위함.
            }

        }

        // The buff UI is removed for every character, in every stage type.
        if(myBuff)
            GameObject.DestroyObject(myBuff.gameObject);

        // Yields one frame, then detaches a summon from its owner's summonList so the owner no
        // longer counts it.
        yield return null;

        //p1701_소환수 정리
        if(IsSummon() && ownerObj != null)
        {
            ownerObj.summonList.Remove(this);
        }

        // The default wait is one second. For vnum 1207 and 3281, both this wait and the remaining
        // animation time are zeroed, so the dissolve starts on the next frames.
        float delayTime = 1f;

        if(m_iVnum == 1207 || m_iVnum == 3281)//키드（코쟁이 키드 필살종료되면 1초만기다리기로 기획）
        {
            delayTime = 0f;
            m_fPlayAniTime = 0f;
        }

        yield return new WaitForSeconds(delayTime);//1초뒤에(필살 끝난 후)

        //필살과 겹치지 않기 위해 기다림.
        while(m_fPlayAniTime > 0f)
        {
            // Counts m_fPlayAniTime down by frame time, so the fade does not begin while the
            // character's animation is still playing.
            m_fPlayAniTime -= Time.deltaTime;
            yield return null;
        }

        shadowTransHide();

        // Blocks until the dissolve fade-out coroutine has finished.
        yield return StartCoroutine(DissolveUtility.ApplyDissolveFadeOut(this));

        //리스트에서 멸ㅅ바
        if(IsPlayer() == true)
        {
            // Removal from the battle lists happens only after the fade, so the character stays in
            // its list during every wait above.
            BattleMgr.s_Instance.arrPlayerList.Remove(this);
        }
        else if(IsMonster() == true)
        {
            BattleMgr.s_Instance.arrMonsterList.Remove(this);
        }

        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            if(IsPlayer() && !IsSummon())
            {
                // In GoldenIslands a fallen hero that is not a summon is replaced unless the
                // battle has finished. The request waits until m_iFinalSkillTime reaches zero, so
                // it never lands during a final skill.
                if(!BattleMgr.s_Instance.IsFinish())
                {
                    while(BattleMgr.s_Instance.m_iFinalSkillTime > 0)
                        yield return null;

                    BattleMgr.s_Instance.RequestNewHero(m_iVnum);
                }
            }
            else if(IsMonster() && !IsSummon())
            {
                if(myHud)
                    GameObject.DestroyObject(myHud.gameObject);
            }
        }
        else if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
            EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
            EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            // In Adventure, TreasureHunting and PointExchange the same wait applies, but a friend
            // hero is requested instead.
            if(IsPlayer() && !IsSummon() && !BattleMgr.s_Instance.IsFinish())
            {
                while(BattleMgr.s_Instance.m_iFinalSkillTime > 0)
                    yield return null;

                BattleMgr.s_Instance.RequestFriendHero(m_iVnum);
            }
        }

        // Heroes that are not summons are only deactivated, so the object survives for later use.
        // Every other character's GameObject is destroyed.
        if(IsPlayer() && !IsSummon())
        {
            gameObject.SetActive(false);
        }

        else
        {
            GameObject.DestroyObject(gameObject);
        }
    }

    /// <summary>
    /// Removes the character from its battle list once its animation time runs out. It leaves the
    /// HUD, buff UI and GameObject alone and does no fade.
    /// </summary>
    private IEnumerator CoReviveDeSpawn()
    {
        yield return null;

        while(m_fPlayAniTime > 0f)
        {
            // The countdown only advances while m_iFinalSkillTime is at most 1, so a running final
            // skill pauses it.
            if(BattleMgr.s_Instance.m_iFinalSkillTime <= 1f)
                m_fPlayAniTime -= Time.deltaTime;
            yield return null;
        }

        //리스트에서 제거
        if(IsPlayer())
        {
            BattleMgr.s_Instance.arrPlayerList.Remove(this);
        }
        else if(IsMonster())
        {
            BattleMgr.s_Instance.arrMonsterList.Remove(this);
        }
    }

    //p1706_소환수 related
    private IEnumerator CoSummonDeSpawn()
    {
        // Tears a summon down without delay or animation wait: HUD and buff UI are destroyed, the
        // owner link is cut after one frame, the model dissolves, the summon leaves the battle
        // list and its GameObject is destroyed.
        if(myHud)
            GameObject.DestroyObject(myHud.gameObject);

        if(myBuff)
            GameObject.DestroyObject(myBuff.gameObject);

        yield return null;

        if(IsSummon() && ownerObj != null)
        {
            ownerObj.summonList.Remove(this);
        }


        yield return StartCoroutine(DissolveUtility.ApplyDissolveFadeOut(this));

        //리스트에서 멸ㅅ바
        if(IsPlayer() == true)
        {
            BattleMgr.s_Instance.arrPlayerList.Remove(this);
        }
        else if(IsMonster() == true)
        {
            BattleMgr.s_Instance.arrMonsterList.Remove(this);
        }

        GameObject.DestroyObject(gameObject);
    }

    /// <summary>
    /// Collects only materials that use Toon/Toon and sets _BuffColor on each one. Color.black sets
    /// _Grayscale to 0 and any other color sets it to 1.
    /// </summary>
    public void setCharObjectColor(Color _color)
    {
        List<Material> bufColors = new List<Material>();

        for(int m = 0; m < mySkinnedMeshRenderer.Length; m++)
        {
            SkinnedMeshRenderer go = mySkinnedMeshRenderer[m];
            for(int i = 0; i < go.materials.Length; i++)
            {
                if(go.materials[i].shader.name == "Toon/Toon")
                {
                    bufColors.Add(go.materials[i]);
                    continue;
                }
            }
        }

        for(int i = 0; i < bufColors.Count; ++i) 
        {
            Material bufColor = bufColors[i];
           
            bufColor.SetColor("_BuffColor", _color);
            if(_color == Color.black)
            {
                bufColor.SetFloat("_Grayscale", 0f);
            }
            else
            {
                bufColor.SetFloat("_Grayscale", 1f);
            }
        }
    }

    //힐 스킬 맞음
    public virtual void SetHeal(CharObj healer, ProtoSkill skill, float fAddHp = 0f)
    {
        // Summons are healed only when their summonData allows it, so summonData must be set on
        // any summon that reaches this check.
        if(IsSummon() && summonData.bHeal == false)
            return;

        // No heal happens when the healer or the target is dead, or when the target is deported.
        if(healer.IsDead() || IsDead() || isDeportation)
            return;

        // A summon's heal is computed from its owner's buffs and ability power and credited to the
        // owner's HealAmount.
        if(healer.IsSummon() && healer.ownerObj != null)
            healer = healer.ownerObj;

        // Heal disturb cancels the whole heal and only shows a HUD text; myHud must exist for
        // that.
        if(isOnHealDisturb)
        {
            if(isOnHealDisturb)
                myHud.AddText(Translation.GetStr(2001), Color.white, 0, 0, 0);
            return;
        }

        // The base heal is the skill's first value, so val needs at least one entry.
        float addHp = skill.skillinfo.val[0];
        float fAddHealValue = 0;
        float fAddHealPower = 0;

        // The healer's effected buffs add ability bonuses, computed from ability power, and
        // heal-power bonuses, computed from the base heal and ability power.
        for(int i = 0; i < healer.buffAttrList.Count; ++i)
        {
            iBuffAttribute attr = healer.buffAttrList[i];
            if(attr.IsEffected == false)
				continue;

			if(attr is iAbilityCalculate)
			{
                float fAddHeal = 0;
                iAbilityCalculate healAttr = attr as iAbilityCalculate;

                if(healAttr != null)
                    fAddHeal = healAttr.CalcAbility(this, healer.baseObj.heroStatus.AbilityPower);

				fAddHealValue += fAddHeal;
			}

			if(attr is iHealPowerCalculate)
			{
                float fHealPower = 0;
                iHealPowerCalculate healPow = attr as iHealPowerCalculate;

                if(healPow != null)
                    fHealPower = healPow.CalcHealPower(this, healer, addHp, healer.baseObj.heroStatus.AbilityPower);

                fAddHealPower += fHealPower;
			}
        }

        // The target's own heal-power buffs also add to the heal. A positive bonus is skipped when
        // the character heals itself, so its own buffs are not counted a second time after the
        // healer loop above.
        for(int i = 0; i < buffAttrList.Count; ++i)
        {
            iBuffAttribute attr = buffAttrList[i];
            if(attr.IsEffected == false)
                continue;

            if(attr is iHealPowerCalculate)
            {
                float fHealPower = 0;
                iHealPowerCalculate healPow = attr as iHealPowerCalculate;

                if(healPow != null)
                    fHealPower = healPow.CalcHealPower(this, healer, addHp, healer.baseObj.heroStatus.AbilityPower);

                if(fHealPower > 0 && healer == this)
                    continue;

                fAddHealPower += fHealPower;
            }
        }

        // Worked example: val[0] 100 with no buff bonuses, fAddHp 0 and ability power 50 gives
        // 150. With skillinfo.time 5 each tick becomes 30, and fHpHealInc 20 then makes it 36.
        addHp += fAddHp + fAddHealValue + fAddHealPower + healer.baseObj.heroStatus.AbilityPower;

        // Skills with a duration split the heal per tick. Otherwise a positive m_fDamageDiv splits
        // it, and with neither the full amount is applied at once.
        if(skill.skillinfo.time > 0)
            addHp /= skill.skillinfo.time;//지속시간이 있는경우 틱수로 나누기
        else if(skill.m_fDamageDiv > 0)
            addHp /= skill.m_fDamageDiv;//지속시간이 없다면 딜 들어가므로 딜 나누기 효과 법위로

        addHp *= 1 + fHpHealInc / 100;

        // A positive fHealAmountChange scales the heal as a percentage: 50 halves it and 150 adds
        // half again. Zero or less leaves it unchanged.
        if(fHealAmountChange > 0f)
        {
            addHp *= fHealAmountChange / 100;
        }

        // The heal actually applied, as returned by AddHp and rounded, is what gets added to the
        // healer's HealAmount.
        int iHealInt = UnityEngine.Mathf.RoundToInt(AddHp(healer, addHp, 0f));

        healer.activityRecord.HealAmount += iHealInt;

        //p1062__스킬 이펙트가 있는 경우 스킬 이펙트 재생
        if(skill.effectPlayer == null)
        {
            // When the skill has no effect player, a generic heal VFX is spawned for 3 seconds.
            CreateVFX("Skill/FX_Heal_01", 3f, true);
        }
        else
        {
            EffectHitProcess(this, skill);
        }
    }

    /// <summary>
    /// Applies a fixed amount with the same summon, death and disturb checks as the skill overload.
    /// It adds no buff bonuses and does not pass a summon healer's credit to its owner.
    /// </summary>
    public virtual void SetHeal(CharObj healer, float amount, float fAddHp = 0f)
    {
        if(IsSummon() && summonData.bHeal == false)
            return;

        if(healer.IsDead() || IsDead() || isDeportation)
            return;

        if(isOnHealDisturb)
        {
            if(isOnHealDisturb)
                myHud.AddText(Translation.GetStr(2001), Color.white, 0, 0, 0);
            return;
        }

        amount *= 1 + fHpHealInc / 100;

        // In this branch the amount is scaled as a percentage and IsDead is checked after AddHp.
        // HealAmount is not updated here.
        if(fHealAmountChange > 0f)
        {
            float hpAddValue = amount * (fHealAmountChange / 100);
            AddHp(healer, hpAddValue, 0f);
            if(IsDead())
                SetDead(true);
        }
        else
        {
            int iHealInt = UnityEngine.Mathf.RoundToInt(AddHp(healer, amount, 0f));

            healer.activityRecord.HealAmount += iHealInt;
        }

        CreateVFX("Skill/FX_Heal_01", 3f, true);
    }
    #region Dodge & Critical Function
    /// <summary>
    /// Dodge chance in percent is (dodge - hit) / level, clamped to 0..25 and compared with a roll
    /// in 0..100. Example: dodge 500, hit 300 and level 40 give 5, so a roll of 5 or less dodges.
    /// When hit exceeds dodge the chance is 0. The level used is this character's, which is the
    /// attacker's when SetAttackHit calls it.
    /// </summary>
    protected virtual bool CheckDodge(float dodgeValue, float hitValue)
    {
        float checkValue = UnityEngine.Random.Range(0f, 100f);

        float dodgeRate = (dodgeValue - hitValue) / baseObj.m_iHeroLevel;
        dodgeRate = UnityEngine.Mathf.Clamp(dodgeRate, 0f, 25f);

        if(checkValue <= dodgeRate)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A critical is attempted when IsEffectResist returns true for criticalPer, when
    /// bForcedCritical is set or when the target has bWeakCritical. The target then gets its own
    /// roll with criticalResistPer, and the critical stands only when that roll returns false.
    /// </summary>
    protected virtual bool CheckCritical(CharObj hitTarget, float criticalPer)
    {
        if(IsEffectResist(criticalPer) || bForcedCritical || hitTarget.bWeakCritical)
        {
            return !IsEffectResist(hitTarget.criticalResistPer);
        }

        return false;
    }
    #endregion

    #region Attack Hit Function

    /// <summary>
    /// Resolves the normal-attack formula on each target: hit against dodge, block, HP steal, mana
    /// gain, kill credit, effects, hit reaction and sound. It returns false and calls SetDead when
    /// the attacker is dead before or after the loop.
    /// </summary>
    public virtual bool SetAttackHit(List<CharObj> enemyList, ProtoSkill skill)
    {
        if(IsDead())
            return false;

        // mulPoint counts the multiply hits left. Each call lowers it by one, hides the HUD
        // counter on reaching 1 and otherwise shows the new count, so myHud must exist while it is
        // above 1.
        if(mulPoint > 1)
        {
            mulPoint--;

            if(mulPoint == 1)
                myHud.myMultiplyPointText.gameObject.SetActive(false);
            else
                myHud.AddMulPointText(mulPoint);
        }

        //평타의 경우 타점에서 마나 획득
        float fDividedMana = 0.15f;

        // The 0.15 kill-mana bonus is paid at most once per call, on the first target killed, and
        // is then set to 0.
        for(int i = 0; i < enemyList.Count; i++)
        {
            // 드래곤맵이면서 어비스보스가 아니라면 타겟 하나만 때림
            if(!bAbyssBoss && BattleMgr.IsDragonBattle() && i > 0)
                break;

            //maxhp가 낮은쪽으로 다때리는 현상 방지. hp가 음수가 되는경우가 처리 하였으나
            //보다 정확한 체크를 위해 타겟이 있는지 없는지 체크후 타겟이 없다면 부르지 않도록 체크 추가
            if(enemyList[i] == null)
                continue;

            if(enemyList[i].invincible)
                continue;

            //p2992_매니피퀀트 --------- s
            //피해량
            float fDamage = 0.0f;
            float tHurt = 0;

            float fManValue = 0.0f;
            float beforeHP = 0;

            CharObj enemyTarget = enemyList[i];

            if(enemyTarget == null || enemyTarget.IsDead())
                continue;

            // A dummy monster passes the hit to the first entry of m_EnemyCharList, which is
            // checked again for null and death below.
            if(enemyTarget.bDummyMon == true)
                enemyTarget = BattleMgr.s_Instance.m_EnemyCharList[0];

            if(enemyTarget == null || enemyTarget.IsDead())
                continue;

            // HP before the hit, used by the mana share formula below.
            beforeHP = enemyTarget.Hp;

            float fAddHit = 0;
            float fAddDodge = 0;
            // Hit bonuses come from this attacker's effected buffs and dodge bonuses from the
            // target's. Each is computed against the base stat and then summed.
            for(int b = 0; b < buffAttrList.Count; ++b)
            {
                iBuffAttribute attr = buffAttrList[b];
                if(attr.IsEffected == false)
                    continue;

                if(attr is iHitAccuracyCacluate)
                {
                    float addHit = 0;
                    iHitAccuracyCacluate hitAccuracy = attr as iHitAccuracyCacluate;
                    if(hitAccuracy != null)
                        addHit = hitAccuracy.CalcHit(enemyTarget, baseObj.heroStatus.Hit);

                    fAddHit += addHit;
                }
            }
            for(int c = 0; c < enemyTarget.buffAttrList.Count; ++c)
            {
                iBuffAttribute attr = enemyTarget.buffAttrList[c];
                if(attr.IsEffected == false)
                    continue;

                if(attr is iDodgeAccuracyCacluate)
                {
                    float addDodge = 0;
                    iDodgeAccuracyCacluate dodgeAccuracy = attr as iDodgeAccuracyCacluate;
                    if(dodgeAccuracy != null)
                        addDodge = dodgeAccuracy.CalcDodge(this, enemyTarget.baseObj.heroStatus.Dodge);

                    fAddDodge += addDodge;
                }
            }

            float hitValue = baseObj.heroStatus.Hit + fHitByParty + fAddHit;

            //레벨 비교
            float dodgeValue = enemyTarget.baseObj.heroStatus.Dodge + enemyTarget.fDodgeByParty + fAddDodge;
            // Dodge is clamped to 1..2500 before the level-scaled comparison in CheckDodge; hit is
            // not clamped.
            dodgeValue = Mathf.Clamp(dodgeValue, 1f, 2500f);

            //타겟이 abyss보스일경우 이벤트 체크 후 이벤트 처리
            if(enemyTarget.hitNotifyAction != null && enemyTarget.hitNotifyAction(this, enemyList))
            {
                // When the target's hit notify action returns true, the hit is treated as a dodge
                // without any roll.
                fDamage = enemyTarget.DoDodge();
            }
            else
            {
                if(CheckDodge(dodgeValue, hitValue))
                {
                    fDamage = enemyTarget.DoDodge();
                }
                else
                {
                    float fBlock = 0;
                    // fBlock is a fraction of the damage. For example, 200 damage with fBlock 0.25
                    // gives 50 blocked, and 150 goes to AddHp along with the blocked amount.
                    fDamage = GetNormalDamage(enemyTarget, baseObj.heroStatus.AttackDamage, out fBlock);

                    // Zero damage ends this target with a HUD text only: no mana, effects, kill
                    // check, hit reaction or sound.
                    if(fDamage == 0f && enemyTarget is IlliaObj)
                    {
                        skill.effectPlayer.PlayHitEffect(enemyTarget);
                        enemyTarget.myHud.AddText(Translation.GetStr(2011), Color.white, 0, 0, 0);
                    }
                    else if(fDamage == 0f)
                    {
                        skill.effectPlayer.PlayHitEffect(enemyTarget);
                        enemyTarget.myHud.AddText(Translation.GetStr(10233), Color.white, 0, 0, 0);
                    }
                    else
                    {
                        float blockDmg = fDamage * fBlock;

                        fDamage -= blockDmg;
                        // tHurt is the absolute HP change AddHp reports, so it can be lower than
                        // fDamage.
                        tHurt = UnityEngine.Mathf.Abs(enemyTarget.AddHp(this, -fDamage, -blockDmg));


                        // With HP steal, the attacker heals by the steal value capped at the
                        // damage dealt, and then also gains whatever StealHp returns.
                        if((baseObj.heroStatus.HPSteal + fAddHpSteal) > 0)//흡혈상태&흡혈옵션이 있는경우 -> 흡혈자 hp회복
                        {
                            float steal = Mathf.Min((baseObj.heroStatus.HPSteal + fAddHpSteal), tHurt);
                            AddHp(this, steal, 0);

                            float takeSteal = enemyList[i].StealHp(baseObj.heroStatus.HPSteal + fAddHpSteal);

                            AddHp(this, takeSteal, 0);
                        }

                        enemyTarget.Heroinfo = enemyTarget.GetCharAI().OnHit(enemyTarget.GetHeroInfo());

                        // For an abyss boss target, the target gains mana for HP lost below its
                        // lowest recorded HP plus half the HP lost above that record, divided by
                        // max HP. Example: max 1000, recordMinHp 600, before 700 and now 500 give
                        // (100 + 100 / 2) / 1000 = 0.15, and recordMinHp becomes 500.
                        if(tHurt > 0 && enemyTarget.bAbyssBoss)
                        {
                            if(baseObj.m_eBattleType == eBattleType.Short)
                            {
                                AddManaHitTick(eBattleType.Short);
                            }
                            enemyTarget.StartCoroutine(enemyTarget.HitColorApply());

                            fManValue = (Mathf.Max(enemyTarget.recordMinHp - enemyTarget.Hp, 0) +
                                (beforeHP - Mathf.Max(enemyTarget.recordMinHp, enemyTarget.Hp)) / 2) / enemyTarget.MaxHp;
                            enemyTarget.recordMinHp = Mathf.Min(enemyTarget.recordMinHp, enemyTarget.Hp);
                            enemyTarget.AddMana(enemyTarget.GainManaValueByToTMana(fManValue));
                        }
                        else if(tHurt > 0 && m_MainTarget == enemyTarget)
                        {
                            if(baseObj.m_eBattleType == eBattleType.Short)
                            {
                                AddManaHitTick(eBattleType.Short);
                            }
                            fManValue = (Mathf.Max(enemyTarget.recordMinHp - enemyTarget.Hp, 0) +
                                (beforeHP - Mathf.Max(enemyTarget.recordMinHp, enemyTarget.Hp)) / 2) / enemyTarget.MaxHp;
                            enemyTarget.recordMinHp = Mathf.Min(enemyTarget.recordMinHp, enemyTarget.Hp);
                            enemyTarget.AddMana(enemyTarget.GainManaValueByToTMana(fManValue));
                        }
                        else if(bAbyssBoss)
                        {
                            // When the attacker is an abyss boss, mana is granted for any damaged
                            // target, short-range attackers also get the hit tick, and
                            // SetEffectApply runs in this branch as well.
                            if(baseObj.m_eBattleType == eBattleType.Short)
                            {
                                AddManaHitTick(eBattleType.Short);
                            }
                            fManValue = (beforeHP - enemyTarget.Hp) / enemyTarget.MaxHp;

                            fManValue = (Mathf.Max(enemyTarget.recordMinHp - enemyTarget.Hp, 0) +
                                (beforeHP - Mathf.Max(enemyTarget.recordMinHp, enemyTarget.Hp)) / 2) / enemyTarget.MaxHp;

                            enemyTarget.recordMinHp = Mathf.Min(enemyTarget.recordMinHp, enemyTarget.Hp);

                            enemyTarget.AddMana(enemyTarget.GainManaValueByToTMana(fManValue));
                            SetEffectApply(skill, enemyTarget);
                        }

                        // On a kill, the kill is credited to a summon's owner when there is one,
                        // otherwise to the attacker, and the attacker gains the one-time 0.15 mana
                        // bonus.
                        if(enemyTarget.IsDead())
                        {
                            enemyTarget.SetDead(true);

                            if(IsSummon() && ownerObj != null)
                            {
                                ownerObj.activityRecord.KillCount++;
                            }
                            else
                                activityRecord.KillCount++;

                            AddMana(GainManaValue(fDividedMana));
                            fDividedMana = 0;
                        }
                        else
                        {
                            // A summon with vnum 1019 that dealt damage removes the first
                            // effected, removable buff that is not a debuff from the surviving
                            // target, then refreshes that target's buff UI.
                            if(tHurt > 0f && IsSummon() && m_iVnum == 1019)//가라 패시브 때문에
                            {
                                for(int b = 0; b < enemyTarget.buffAttrList.Count; ++b)
                                {
                                    iBuffAttribute attr = enemyTarget.buffAttrList[b];
                                    if(attr.IsEffected == false)
                                        continue;

                                    if (attr is iRemoveAbleBuff)
                                    {
                                        if (attr.isDebuff == false)
                                        {
                                            iRemoveAbleBuff attrRem = attr as iRemoveAbleBuff;
                                            if (attrRem == null)
                                                continue;

                                            attrRem.RemoveBuff();
                                            enemyTarget.myBuff.ClearAttr(false);
                                            break;
                                        }
                                    }

                                }
                            }
                            // Skill effects are applied only to targets that survived this hit.
                            SetEffectApply(skill, enemyTarget);
                        }

                        //p1073_ -------- 스킬 이펙트 히트 효과 적용
                        if(BattleMgr.IsDragonBattle() && !bAbyssBoss)//드래곤전이면서 abyss보스가 아니라면 뇽->뇽상대로 이펙트가 떠야함
                            EffectHitProcess(enemyList[i], skill);
                        //enemyList에서 복사하는 enemyTarget 이펙트가 아니라서 치료 이팩트 
                        else
                            EffectHitProcess(enemyTarget, skill);

                        // The hit reaction starts only when HP actually went down.
                        if(tHurt > 0)
                        {
                            enemyTarget.StartCoroutine(enemyTarget.HitApply());
                        }

                        //타격 사운드----------------
                        if(enemyTarget.m_SoundPlayer != null && m_SoundPlayer != null)
                        {
                            // The hit sound plays only when both attacker and target have sound
                            // players.
                            EpicTales.s_Instance.m_audioBoxMgr.Sound_Hit(m_SoundPlayer.GetHitSoundClip(skill.m_iVnum));
                        }
                    }
                }
            }
        }

        // The attacker's death is checked again after the loop, so the return value reflects its
        // state after all targets were hit.
        if(IsDead())
        {
            SetDead(true);
            return false;
        }
        return true;
    }//SetAttackHit
    #endregion

    #region SetSkillHit Function
    /// <summary>
    /// Resolves a skill hit on each target using the skill's damage coefficient, then grants mana,
    /// credits kills and applies effects and hit reactions. It returns false and calls SetDead when
    /// the caster is dead before or after the loop.
    /// </summary>
    public virtual bool SetSkillHit(List<CharObj> enemyList, ProtoSkill skill)
    {
        if(IsDead())
            return false;

        //스킬의 경우 데미지/버프 적용시 마나 획득
        float fDividedMana = 0.15f;

        if(enemyList.Count > 0)
        {
            // Runs once before the loop; only final skills do anything in HitFinalCritical.
            HitFinalCritical(skill);
        }

        for(int i = 0; i < enemyList.Count; i++)
        {
            // In dragon battles a caster that is not an abyss boss stops at the first non-null
            // target after index 0 that is not its ally, so allies before that point are still
            // processed.
            if(!bAbyssBoss && BattleMgr.IsDragonBattle() && i > 0 && enemyList[i] != null && !enemyList[i].IsAllyCharacter(this))                // 드래곤맵이면서 어비스보스가 아니라면 타겟 하나만 때림
                break;

            //maxhp가 낮은쪽으로 다때리는 현상 방지. hp가 음수가 되는경우가 처리 하였으나
            //보다 정확한 체크를 위해 타겟이 있는지 없는지 체크후 타겟이 없다면 부르지 않도록 체크 추가
            if(enemyList[i] == null)
                continue;

            if(enemyList[i].invincible)
                continue;

            float fDamage = 0.0f;
            float tHurt = 0;
            float fManValue = 0.0f;
            float beforeHP = 0;

            //해당 스킬 적용을 위한 결과 체크(해당스킬에서 공격을 했는가? 회복을 했는가? 버프를 걸었는가?)
            bool bDmgResult = false;

            CharObj enemyTarget = enemyList[i];

            if(enemyTarget == null || enemyTarget.IsDead())
                continue;

            // As in SetAttackHit, a dummy monster forwards the hit to the first entry of
            // m_EnemyCharList; IsActiveChar below decides whether that character takes it.
            if(enemyTarget.bDummyMon == true)
                enemyTarget = BattleMgr.s_Instance.m_EnemyCharList[0];

            //안되면 빼실 ㅎ ㅐ도 됩니다.
            if(IsActiveChar(enemyTarget) == false)
                continue;

            beforeHP = enemyTarget.Hp;
            // A positive tempDamage overrides the damage coefficient for this call, and it is
            // reset to 0 after the loop.
            float skillDmg = skill.skillinfo.damage;

            if(skill.skillinfo.tempDamage > 0f)
                skillDmg = skill.skillinfo.tempDamage;

            bool bCancel = false;
            //damage
            //일반 공격은 총알에서 처리함

            if(skillDmg > 0f)//스킬의 데미지계수가 0 이상이면 딜식을 이용해서 스킬의 최종데미지를 계산(이때 hp를 깍을 수 있음. 살짝 더럽게 짬. 본섭이면 별 상관 없지만 데미지 계산 직후 패시브처리를 하므로 오버딜이면 죽는 경우가 있을 수 있음
            {
                //전체 딜이라는 버프를 받은 다수의 타겟은 hud출력을 막음(버프는 각 대상별로 하나하나 다 받기때문에 어쩔 수 없고 데미지만 막을수 있음.
                // 메리옹 필살기 힐이번쩍----------;;
                //어비스 보스만 리젠 힐을 허용
                if(enemyTarget.hitOnFinalSkillNotifyAction != null && skill.m_eSkillType == eSkillType.FINAL && enemyTarget.hitOnFinalSkillNotifyAction(enemyTarget, enemyList) == EVENT_BLOCK)
                {
                    // When a final skill's notify action on the target returns EVENT_BLOCK, the
                    // damage is only drawn on the HUD and no HP is taken, so tHurt stays 0 and no
                    // damage effects follow.
                    bCancel = true;
                }

                float fBlock = 0;
                bool tempCritical = false;
                fDamage = GetSkillDamage(enemyTarget, skill, skillDmg, skill.m_fDamageDiv, out fBlock, out tempCritical);

                if(fDamage == 0f && enemyTarget is IlliaObj)
                {
                    skill.effectPlayer.PlayHitEffect(enemyTarget);
                    enemyTarget.myHud.AddText(Translation.GetStr(2011), Color.white, 0, 0, 0);//일리아의 보호구 보유로 면역이 발생하였습니다.
                    // Zero damage skips the rest of this target, including effects, sound and
                    // death handling.
                    continue;
                }
                else if(fDamage == 0f)
                {
                    skill.effectPlayer.PlayHitEffect(enemyTarget);
                    enemyTarget.myHud.AddText(Translation.GetStr(10233), Color.white, 0, 0, 0);//피해을(를) 보호받았습니다.
                    continue;
                }
                else
                {
                    var blockDmg = fDamage * fBlock;

                    fDamage -= blockDmg;

                    if(bAbyssBoss)
                    {
                        // An abyss boss caster loses 10% of its damage per gauge point spent. For
                        // example, an initial 5 and a current 3 give 1 - 2 * 0.1 = 0.8 times the
                        // damage.
                        var gageIdx = iAbyssInitTouchGage - iAbyssTouchGage;//어비스보스일때 게이지가 깎이면 데미지가 더 낮음
                        fDamage *= 1f - gageIdx * 0.1f;
                    }

                    if(bCancel)
                    {
                        enemyTarget.DrawHud(false, fDamage, blockDmg);
                    }
                    else
                    {
                        tHurt = UnityEngine.Mathf.Abs(enemyTarget.AddHp(this, -fDamage, -blockDmg));

                        enemyTarget.Heroinfo = enemyTarget.GetCharAI().OnHit(enemyTarget.GetHeroInfo());

                    }
                }
            }

            if(tHurt > 0 && enemyTarget.bAbyssBoss)
            {//abyss보스가 체력 100%-0% 으로 채워지는 이벤트 부분
                // When an abyss boss target is damaged by a skill that is neither final nor
                // passive, the caster gains one full mana gain while the token allows it, and then
                // blocks the token.
                if(skill.m_eSkillType != eSkillType.FINAL && skill.m_eSkillType != eSkillType.PASSIVE && skillSideEffectsToken.IsExecute())
                {
                    //devStory와 동일하게 1타 1회로 적용하도록 수정
                    AddMana(GainManaValue(1f));
                    skillSideEffectsToken.SetBolckToken();
                }
            }
            else if(tHurt > 0 && m_MainTarget == enemyTarget && skill.m_eSkillType != eSkillType.FINAL && skill.m_eSkillType != eSkillType.PASSIVE)
            {
                //일반 스킬의 경우 기획안인 키당 1만마나 지급가능성이 있음
                if(skillSideEffectsToken.IsExecute())
                {
                    // The token allows this full gain once; after SetBolckToken later damaged main
                    // targets only give the target its share below.
                    AddMana(GainManaValue(1f));
                    skillSideEffectsToken.SetBolckToken();
                }

                // Uses the same recordMinHp mana formula as SetAttackHit, and only for the
                // caster's main target.
                fManValue = (Mathf.Max(enemyTarget.recordMinHp - enemyTarget.Hp, 0) + (beforeHP - Mathf.Max(enemyTarget.recordMinHp, enemyTarget.Hp)) / 2) / enemyTarget.MaxHp;
                enemyTarget.recordMinHp = Mathf.Min(enemyTarget.recordMinHp, enemyTarget.Hp);
                enemyTarget.AddMana(enemyTarget.GainManaValueByToTMana(fManValue));
            }

            // The kill-mana bonus applies only to skills that are not final, and is paid once per
            // call.
            if(enemyTarget.IsDead() && skill.m_eSkillType != eSkillType.FINAL)
            {
                AddMana(GainManaValue(fDividedMana));
                fDividedMana = 0;
            }

            if(tHurt > 0 && enemyTarget.bAbyssBoss)
            {
                enemyTarget.StartCoroutine(enemyTarget.HitColorApply());
            }


            if(enemyTarget.IsDead())
            {
                enemyTarget.SetDead(true);
                // Kill credit goes to a summon's owner when present, otherwise to the caster.
                if(IsSummon() && ownerObj != null)
                {
                    ownerObj.activityRecord.KillCount++;
                }
                else
                    activityRecord.KillCount++;
            }
            else
            {
                // Survivors get the skill's effects when the skill has no damage coefficient, or
                // when it actually took HP. A damaging skill that was blocked or cancelled applies
                // none.
                if(skillDmg == 0f && tHurt == 0)
                {
                    //데미지가 없는 경우(버프만 거는 경우 등)
                    SetEffectApply(skill, enemyTarget);
                }
                else if(tHurt > 0f)
                {
                    SetEffectApply(skill, enemyTarget);
                }
            }

            //p1073_ -------- 스킬 이펙트 히트 효과 적용
            if(BattleMgr.IsDragonBattle() && !bAbyssBoss)//드래곤이면서 abyss보스가 아니라면 지금 스킬이펙트가 표시되어야하는 타겟은 enemy리스트의 첫번째 타겟
                EffectHitProcess(enemyList[i], skill);
            //enemyList에서 복사하는 enemyTarget 이펙트가 아니라서 치료 이팩트 
            else
                EffectHitProcess(enemyTarget, skill);


            if(tHurt > 0f || bDmgResult)
            {
                // The hit reaction is skipped for Region buff skills, and final skills also start
                // FinalHitApply.
                if(skill.skillinfo.buffType != eBuffType.Region)
                {
                    enemyTarget.StartCoroutine(enemyTarget.HitApply());
                }

                if(skill.m_eSkillType == eSkillType.FINAL && skill.skillinfo.buffType != eBuffType.Region)
                {
                    enemyTarget.StartCoroutine(enemyTarget.FinalHitApply());
                }
            }

            //타격 사운드[필살기의 경우 별도]
            if(enemyTarget.m_SoundPlayer != null && m_SoundPlayer != null)
            {
                EpicTales.s_Instance.m_audioBoxMgr.Sound_Hit(m_SoundPlayer.GetHitSoundClip(skill.m_iVnum));
            }

            if(IsDead())
            {//pvp상황이든 pve상황이든 이건 회복 스킬에 의해 체력이 최대가 되어 액티브/오토스킬로 인하여 한쪽팀이 다 죽는 경우
                enemyTarget.activityRecord.KillCount++;
            }
        }//for

        // Clears the one-call damage override so the next use falls back to skillinfo.damage.
        skill.skillinfo.tempDamage = 0f;

        if(IsDead())
        {
            SetDead(true);
            return false;
        }

        return true;
    }//SetSkillHit
    #endregion

    #region FinalSkill Process
    /// <summary>
    /// 필살기 히트 처리 
    /// </summary>
    protected virtual void HitFinalCritical(ProtoSkill skill)
    {
        // For final skills with a non-zero maxRatio, casts FinalCriticalDmgInc with this character
        // as both caster and target.
        if(skill.m_eSkillType == eSkillType.FINAL)
        {
            //스킬 발동중 막타의 상태를 활성화, 맥스 데미지의 적용이 필요한경우 적용할 수 있도록 함.
            if(!maxRatio.Equals(0))
                FinalCriticalDmgInc.CastBuffTo(maxRatio, this, this);
        }
    }
    #endregion
}
