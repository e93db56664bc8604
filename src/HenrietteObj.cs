/*
 * Sets up a character unit that, once a battle is running, gives allies party buffs, spawns two
 * summoned companions from prefab templates and runs a coroutine that keeps asking one of them to
 * cast NutoBadBuffDelStart. SkillProcess sends ATTACK skills through a bullet shooter when one
 * exists for the skill; otherwise it handles each skill type itself, and its FINAL case puts a
 * shield buff on each live target. The shield raises the target's AddedEffectResistLevel when cast
 * and takes the same amount back when deleted. The summons are tied to the owner: they die with it
 * when flagged, move back to their spawn points each round and are hidden when the game ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#region HenriettePartyBuff
[Serializable]
internal class HenriettePartyBuff : HumanTypePartyBuff
{
    HenriettePartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
    {
    }

    /// <summary>
    /// Builds the buff, then keeps it only if CompareAfterApply succeeds. The target's
    /// fResistByParty is passed by reference so that call can change it in place. Returns null when
    /// the call fails.
    /// </summary>
    public static HenriettePartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        HenriettePartyBuff buff = new HenriettePartyBuff(skill, buffCaster, effectedTarget);

        if (buff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fResistByParty) == false)
            return null;

        return buff;
    }
}

[Serializable]
internal class HenrietteLegendPartyBuff : AllTypePartyBuff
{
    HenrietteLegendPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
    {
    }

    public static HenrietteLegendPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        HenrietteLegendPartyBuff buff = new HenrietteLegendPartyBuff(skill, buffCaster, effectedTarget);

        // Starts at zero and is filled in by CompareAfterApply through the ref argument. It is
        // added to the target's resist level only when that call succeeds, so a failed cast leaves
        // the target unchanged.
        float incAmount = 0f;
        if (buff.CompareAfterApply(skill, effectedTarget, ref incAmount) == false)
            return null;

        effectedTarget.AddedEffectResistLevel += incAmount;

        return buff;
    }
}
#endregion

#region HenrietteShield
/// <summary>
/// Shield buff that absorbs all incoming damage while its amount lasts. It adds incResistLv to the
/// target's effect resist level for as long as the buff lives.
/// </summary>
[Serializable]
internal class HenrietteShield : ShieldAttr
{//실드
    /// <summary>
    /// Cached from the target when the shield is built. CalcProtectShield falls back to the
    /// target's current HUD when this is null.
    /// </summary>
    protected HudMgr myHud;
    protected int textVnum;     //occur text vnum
    protected float incResistLv;

    HenrietteShield(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget, float _criticalRaito)
        : base(_skill, _caster, _effectTarget)
    {
        // The critical ratio is a percentage added on top of the base amount: mf_Value1 = 1000
        // with a ratio of 50 gives 1000 * 1.5 = 1500. A zero ratio keeps the base value unchanged.
        if (_criticalRaito == 0f)
            shieldAmount = buffData.mf_Value1;
        else
        {
            shieldAmount = buffData.mf_Value1 * (1f + _criticalRaito / 100f);
        }

        isShowOnWorldPos = true;
        DamageDecRatio = 100f;      //100% 실드

        // mf_Value2 is the resist increase and mf_Value3 the duration. The resist increase is
        // stored here but only applied in CastBuffTo.
        incResistLv = buffData.mf_Value2;
        lifeTime = buffData.mf_Value3;

        myHud = effectedTarget.myHud;

        textVnum = 2012;            //2012 : {0}의 방어막

        _index = 1;
    }

    public static HenrietteShield CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRatio)
    {
        HenrietteShield resultShield = new HenrietteShield(skill, buffCaster, effectedTarget, criticalRatio);

        // When IsEffected rejects the target, nothing is drawn, added or raised, and the caller
        // gets null.
        if (resultShield.IsEffected(effectedTarget) == false)
            return null;

        resultShield.OnDrawBuff();
        effectedTarget.AddBuffAttr(resultShield);
        // Raised only after the buff is attached. DeleteBuff subtracts exactly incResistLv, so
        // each successful cast is balanced by one removal.
        effectedTarget.AddedEffectResistLevel += resultShield.incResistLv;

        return resultShield;
    }

    public override float CalcProtectShield(float dmg, float addDmg, out float calcDmg)
    {
        float result = base.CalcProtectShield(dmg, addDmg, out calcDmg);

        // Runs after the base has already reduced the shield for this hit. The text appears only
        // while some shield remains after that reduction, not on the hit that uses it up.
        if(shieldAmount > 0)
        {
            //히트(실드가 남아 있는 상태에서 발동했을 시)
            if (myHud)
            {
                myHud.AddText(Translation.GetStr(textVnum), Color.white, 0, 0, 0);
            }
            else if (effectedTarget)
            {
                if (effectedTarget.myHud != null)
                {
                    effectedTarget.myHud.AddText(Translation.GetStr(textVnum), Color.white, 0, 0, 0);
                }
            }
        }

        return result;
    }

    public override void DeleteBuff()
    {
        // Undoes the resist increase from CastBuffTo before the base removes the buff, so the
        // target's resist level goes back to its value from before the shield.
        effectedTarget.AddedEffectResistLevel -= incResistLv;
        base.DeleteBuff();
    }
}
#endregion

//野生貴婦人・헨리엣 전용 유닛 클래스
public class HenrietteObj : CharObj
{
    /// <summary>
    /// Prefab templates looked up in Start. They are cloned by HenrietteAuto1 and HenriettePassive1
    /// and are never used as live units themselves.
    /// </summary>
    CharObj findObj1;   //누루 오브젝트 저장용
    CharObj findObj2;   //눈토 오브젝트 저장용
    /// <summary>
    /// The live clone spawned from findObj1. SkillProcess uses it for AUTO1, and SetDead sets it
    /// back to null.
    /// </summary>
    CharObj NuluChar;   //누루 캐릭터 오브젝트

    //Unity Life Cycle Func
    public HenrietteObj() : base() { }

    public override void Start()
    {
        base.Start();
        // Outside a battle there is no battle manager, so no buffs, summons or coroutine are set
        // up.
        if (BattleMgr.s_Instance == null)
            return;

        HenriettePartyBuffCast();       //조우 : 헨리엣

        // The templates must be fetched before HenrietteAuto1 and HenriettePassive1 run, because
        // both return early when their template is null.
        findObj1 = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(@"WorldObj/Player/1106_Nulu");
        findObj2 = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(@"WorldObj/Player/1107_Nuto");

        HenrietteAuto1();   //보조 : 누루
        HenriettePassive1();    //고유 : 눈토
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        bool bFire = true;
        if (BattleMgr.s_Instance != null)
        {
            // A copy is taken, so the shooter or the hit code can hold on to the list without
            // seeing later changes to skill.objList.
            List<CharObj> targetList = new List<CharObj>(skill.objList);

            BulletShooter shooter = null;
            // When a shooter exists, only ATTACK is fired through it. For any other skill type
            // nothing happens in this branch, and because bFire stays true, EffectSkillProcess
            // below is skipped as well.
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                bFire = false;

            if (bFire)
            {
                switch (skill.m_eSkillType)
                {//슈터로 발사
                    case eSkillType.ATTACK:
                        shooter.ShootBullet(this, skill.targetPos, targetList, skill, SetAttackHit);
                        break;
                }
            }
            else
            {//기존방식으로 발동
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        SetAttackHit(targetList, skill);
                        break;
                    case eSkillType.AUTO1:  //보조 : 누루
                        // Null when AUTO1 was not learned or its template was missing, or after
                        // SetDead; in those cases the skill does nothing here.
                        if (NuluChar != null)
                        {
                            NuluChar.NuluHealStart();
                        }
                        break;
                    case eSkillType.FINAL:  //궁극 : 실드
                        for (int i = 0; i < targetList.Count; i++)
                        {
                            if (targetList[i] == null || targetList[i].IsDead() == true)
                                continue;
                            // maxRatio is passed as the shield's critical ratio and scales each
                            // shield's amount by the same percentage.
                            HenrietteShield.CastBuffTo(skill, this, targetList[i], maxRatio);
                        }
                        break;
                    default://스킬
                        SetSkillHit(targetList, skill);
                        break;
                }
            }
        }
        else
        { //Normalattack
            // Viewer path with no battle: only ATTACK maps to a shooter type. Every other skill
            // looks up None and normally ends up in EffectSkillProcess.
            eShooterType shooterType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    shooterType = eShooterType.Attack;
                    break;
            }

            BulletShooter shooter = null;
            if (shooterDic.TryGetValue(shooterType, out shooter) == true)
                shooter.ShootBulletInViewer(this, null);
            else
                bFire = false;
        }

        // Effect playback runs whenever no shooter fired, in either branch.
        if (!bFire)
            EffectSkillProcess(skill, iEffectIdx);
    }

    #region enhance function
    void HenriettePartyBuffCast()
    {
        //조우 : 헨리엣
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        // The PARTY skill is required. PARTY2 is checked separately for each ally and only adds
        // the legend buff on top.
        if (skill == null || skill.learnSkill == false)
            return;

        //궁극 : 조우 + 헨리엣
        ProtoSkill skill2 = baseObj.GetSkill(eSkillType.PARTY2);

        List<CharObj> teamMembers = GetAllyPlayerList();

        for (int i = 0; i < teamMembers.Count; ++i)
        {
            CharObj target = teamMembers[i];
            if (target == null || target.IsDead() == true)
                continue;

            //조우 : 헨리엣
            HenriettePartyBuff.CastBuffTo(skill, this, target);

            if (skill2 != null && skill2.learnSkill == true)
            {
                //궁극 : 조우 + 헨리엣
                HenrietteLegendPartyBuff.CastBuffTo(skill2, this, target);
            }
        }
    }

    void HenrietteAuto1()
    {//보조 : 누루
        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);
        if (skill == null || skill.learnSkill == false)
            return;
        
        if(findObj1 == null)
        {
            return;
        }

        // The clone is placed at chasePoint1 and uses this unit's rotation. Its BaseObj is rebuilt
        // from its own vnum and then takes the owner's hero level.
        GameObject obj = Instantiate(findObj1.gameObject, chasePoint1.transform.position, this.transform.rotation) as GameObject;
        CharObj comp = obj.GetComponent<CharObj>();

        RuntimeAnimAdder runtimeComp = obj.GetComponent<RuntimeAnimAdder>();
        comp.animNameList = runtimeComp.AddClipsFromResources();
        comp.baseObj = new BaseObj(comp.m_iVnum);
        comp.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;
        comp.ownerObj = this;
        comp.bSummon = true;
        comp.summonData.bMove = true;
        comp.summonData.bWithDead = true;

        // The summon takes the owner's side. If the owner is neither a player nor a monster,
        // m_iObjType keeps the value set by the new BaseObj.
        if (this.IsPlayer() == true)    //플레이어면
            comp.baseObj.m_iObjType = 0;     //소환수 자체도 플레이어
        else if (this.IsMonster() == true)  //몬스터면
            comp.baseObj.m_iObjType = 1;     //소환수 자체도 몬스터

        summonList.Add(comp);
        NuluChar = comp;

        comp.baseObj.m_eHeroClass = eHeroClass.Support;
        comp.baseObj.m_eHeroRace = eHeroRace.Spirit;
        comp.baseObj.m_bFlight = true;
        comp.baseObj.m_fAttackRange = 0.2f;
        comp.baseObj.m_fAttackSpeed = 3.5f;
        // The summon's attack comes from the skill's first value, and its hit points are set to
        // 9999. InitCharacter is called last, after every field above has been set.
        comp.baseObj.heroStatus.AttackDamage = skill.skillinfo.val[0];
        comp.baseObj.heroStatus.HitPoint = 9999.0f;
        comp.InitCharacter();
    }

    void HenriettePassive1()
    {//고유 : 눈토
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;

        if (findObj2 == null)
        {
            return;
        }

        // Same setup as HenrietteAuto1 but spawned at chasePoint2. This clone is only tracked
        // through summonList, not in a field.
        GameObject obj = Instantiate(findObj2.gameObject, chasePoint2.transform.position, this.transform.rotation) as GameObject;
        CharObj comp = obj.GetComponent<CharObj>();

        RuntimeAnimAdder runtimeComp = obj.GetComponent<RuntimeAnimAdder>();
        comp.animNameList = runtimeComp.AddClipsFromResources();
        comp.baseObj = new BaseObj(comp.m_iVnum);
        comp.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;
        comp.ownerObj = this;
        comp.bSummon = true;
        comp.summonData.bMove = true;
        comp.summonData.bWithDead = true;

        if (this.IsPlayer() == true)    //플레이어면
            comp.baseObj.m_iObjType = 0;     //소환수 자체도 플레이어
        else if (this.IsMonster() == true)  //몬스터면
            comp.baseObj.m_iObjType = 1;     //소환수 자체도 몬스터

        summonList.Add(comp);

        comp.baseObj.m_eHeroClass = eHeroClass.Support;
        comp.baseObj.m_eHeroRace = eHeroRace.Spirit;
        comp.baseObj.m_bFlight = true;
        comp.baseObj.m_fAttackRange = 0.2f;
        comp.baseObj.m_fAttackSpeed = 3.5f;
        comp.baseObj.heroStatus.AttackDamage = skill.skillinfo.val[0];
        comp.baseObj.heroStatus.HitPoint = 9999.0f;
        comp.InitCharacter();

        // skill.skillinfo.val[1] becomes the wait between successful casts in CoNutoBadBuffDel.
        StartCoroutine(CoNutoBadBuffDel(skill.skillinfo.val[1]));//스킬에 설정해 놓은 애니메이션 시간마다 체크하기 위해 
    }

    private IEnumerator CoNutoBadBuffDel(float time)
    {//고유 : 눈토
        // Starts at zero, so the first check happens on the first frame in which the battle is
        // playing.
        float fNowTime = 0f;
        while (IsDead() == false)
        {
            // While the battle is paused the timer does not run, so only playing time counts
            // toward the interval.
            if (BattleMgr.s_Instance.IsPlaying() == false)
            {
                yield return null;
                continue;
            }

            fNowTime -= Time.deltaTime;
            if (fNowTime <= 0f)
            {
                int iIdx = -1;
                // The summon is searched for again each time the timer runs out. If no summon with
                // vnum 1107 is found, the loop ends for good.
                for (int i = 0; i < summonList.Count; i++)
                {
                    if (summonList[i].m_iVnum == 1107)
                    {
                        iIdx = i;
                        break;
                    }
                }

                if (iIdx < 0)
                    break;

                if (summonList[iIdx] != null)
                {
                    bool bCasting = summonList[iIdx].NutoBadBuffDelStart();
                    // The timer is reset only after a successful cast; a refused cast is tried
                    // again on the next frame. With time = 5, casts are at least about five
                    // seconds of playing time apart.
                    if (bCasting == true)
                        fNowTime = time;
                }
            }

            yield return null;
        }
    }

    public override bool SetDead(bool notifyAction = true)
    {
        // Summons are cleaned up only when the base actually marks this unit dead.
        bool isDead = base.SetDead(notifyAction);
        if(isDead)
        {
            for (int i = 0; i < summonList.Count; i++)
            {
                CharObj summon = summonList[i];
                // Skips summons that are gone, already dead, not flagged to die with their owner,
                // or owned by another unit. The rest are killed with notifyAction false.
                if (summon == null || summon.IsDead() || !summon.summonData.bWithDead)
                    continue;
                else if (summon.ownerObj != this)
                    continue;

                if (!summon.IsDead())
                    summon.SetDead(false);
            }

            NuluChar = null;
        }
        return isDead;
    }

    /// <summary>
    /// 라운드가 끝나고 다시 시작됐을 때
    /// </summary>
    public override void OnNextRoundAwake()
    {
        base.OnNextRoundAwake();
        // Vnum 1106 returns to chasePoint1 and 1107 to chasePoint2, the same points used when they
        // were spawned.
        if (summonList.Count > 0)
        {
            for (int i = 0; i < summonList.Count; i++)
            {
                if (summonList[i].m_iVnum == 1106)
                {
                    summonList[i].gameObject.transform.position = chasePoint1.transform.position;
                }
                else if (summonList[i].m_iVnum == 1107)
                {
                    summonList[i].gameObject.transform.position = chasePoint2.transform.position;
                }
            }
        }
    }

    /// <summary>
    /// 라운드 끝났을 때
    /// </summary>
    /// <param name="gameEnd">true (해당 라운드가 끝났을 때 마지막 라운드면)(해당라운드가 끝났을 때 마지막 라운드가 아니면)</param>
    public override void RoundClear(bool gameEnd = true)
    {
        // These two summons are hidden only when gameEnd is true. Between rounds they stay active
        // and are moved by OnNextRoundAwake instead.
        for (int i = 0; i < summonList.Count; i++)
        {
            CharObj summon = summonList[i];
            if (summon.m_iVnum == 1106 || summon.m_iVnum == 1107)
            {
                if (gameEnd == true)
                {
                    summon.gameObject.SetActive(false);
                }
            }
        }

        base.RoundClear(gameEnd);
    }
    #endregion
}
