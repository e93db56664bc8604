/*
 * Adds a support hero that places two kinds of totem, heals hurt allies on a timer and buffs the
 * party, plus the buff types those totems and the party skill use. Start applies the PARTY buff,
 * caches the PARTY2 skill and its tick interval, and loads the totem prefabs for the summon slots
 * the hero has. SkillProcess sends ATTACK to a bullet shooter, and without a shooter it sends
 * FINAL to the heal-totem summon and AUTO1 to the defence-totem summon. Update counts up to the
 * PARTY2 interval, then heals every ally below half health through SetYawmanuHeal.
 */
using UnityEngine;
using System.Collections.Generic;

public class YawmanuObj : CharObj
{
    /// <summary>
    /// Heal-totem prefab, loaded in Start only when summon slot 0 applies; YawmanuFinal summons
    /// nothing while it is null.
    /// </summary>
    private CharObj findObj1;
    /// <summary>
    /// Defence-totem prefab for summon slot 1; YawmanuAuto1 returns early while it is null.
    /// </summary>
    private CharObj findObj2;

    /// <summary>
    /// Seconds since the last PARTY2 heal tick; Update resets it to 0 on each tick.
    /// </summary>
    public float currGlobalPassiveTickTime;
    /// <summary>
    /// Tick interval, read from the PARTY2 skill's val[1] in LegendSkillSetup; it stays at its
    /// serialized value if that skill is not learned.
    /// </summary>
    public float globalPassiveTickTime;
    /// <summary>
    /// Set only by LegendSkillSetup when PARTY2 is learned; while it is null, Update never ticks.
    /// </summary>
    ProtoSkill globalPassiveSkill;
    private GameObject partySkillVFX;  // 전설 패시브 : 워맨누의 폭풍 파티 이펙트
    public override void Start()
    {
        // The early return below skips all battle setup when no BattleMgr exists, such as in a
        // viewer.
        base.Start();
        if (BattleMgr.s_Instance == null)
            return;

        YawmanuLeader();
        LegendSkillSetup();  // 전설 패시브 : 워맨누의 폭풍 기술을 셋업합니다.     


        // Each prefab is cached only for a summon slot this hero has, so a hero without slot 0 or
        // 1 never creates that totem.
        if (EpicTales.s_Instance.IsSkillSummon(baseObj, 0))
            findObj1 = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1119_Totem_Heal");
        if (EpicTales.s_Instance.IsSkillSummon(baseObj, 1))
            findObj2 = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1120_Totem_Defense");
    }    
    
    /// <summary>
    /// With a shooter for the skill, only ATTACK fires here; FINAL and AUTO1 reach their totem
    /// handlers only through the no-shooter branch. Outside battle, only ATTACK maps to a shooter
    /// type, and any other skill falls back to EffectSkillProcess.
    /// </summary>
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null) return;
        bool canInvoke = true;        

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter cShooter = null;
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out cShooter))
                canInvoke = false;

            // The target list is copied so the shooter or hit handler can change it without
            // touching skill.objList.
            List<CharObj> targetObj = new List<CharObj>(skill.objList);
            if (canInvoke)
            {
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        cShooter.ShootBullet(this, skill.targetPos, targetObj, skill, SetAttackHit);
                        break;
                }
            }
            else
            {
                if (skill.m_eSkillType == eSkillType.ATTACK)
                    SetAttackHit(targetObj, skill);
                else if (skill.m_eSkillType == eSkillType.FINAL)
                    YawmanuFinal(targetObj, skill);
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                    YawmanuAuto1(targetObj, skill);
                else
                    SetSkillHit(targetObj, skill);
            }
        }
        else
        {
            eShooterType cType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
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

        // EffectSkillProcess runs only when no shooter handled the skill, in both battle and
        // viewer paths.
        if (!canInvoke)
        {
            if (skill != null) EffectSkillProcess(skill, iEffectIdx);
        }

    }

    /// <summary>
    /// Summons the heal totem between the nearest and farthest non-summon allies, measured from a
    /// fixed point on the enemy side. If a heal totem still has heal time left, it is refreshed to
    /// 10 and moved to targetPos (when set) instead, and no second totem is made.
    /// </summary>
    void YawmanuFinal(List<CharObj> list, ProtoSkill skill)
    {
        if (BattleMgr.s_Instance.IsGameOver()) return;
        for (int i = 0; i < summonList.Count; i++)
        {
            if (summonList[i] == null) continue;
            // 치유의 토템
            if (summonList[i].m_iVnum == 1119 && summonList[i].fTotemHealTime > 0)
            {
                summonList[i].fTotemHealTime = 10;
                if (targetPos != Vector3.zero)
                    summonList[i].gameObject.transform.position = targetPos;
                return;
            }
        }

        // The team list and reference point depend on the caster's side; a caster that is neither
        // player nor monster gets no totem.
        List<CharObj> teamList = new List<CharObj>();
        Vector3 enemyPos = Vector3.zero;

        if (IsPlayer())
        {
            enemyPos = new Vector3(10, 1f, -2);
            teamList = BattleMgr.s_Instance.arrPlayerList;
        }
        else if (IsMonster())
        {
            enemyPos = new Vector3(-10, 1f, -2);
            teamList = BattleMgr.s_Instance.arrMonsterList;
        }
        else
        {
            return;
        }

        if (teamList.Count > 0)
        {
            CharObj closeObj = null;
            CharObj farObj = null;

            // 적 방향 기준으로 가장 가까운 아군
            float closeDistance = 999;
            for (int i = 0; i < teamList.Count; i++)
            {
                if (teamList[i].IsSummon()) continue;
                float distance = Vector3.Distance(enemyPos, teamList[i].transform.position);

                if (distance < closeDistance)
                {
                    closeDistance = distance;
                    closeObj = teamList[i];
                }
            }

            // 적 방향 기준으로 가장 먼 아군
            closeDistance = 0;
            for (int i = 0; i < teamList.Count; i++)
            {
                if (teamList[i].IsSummon()) continue;
                float distance = Vector3.Distance(enemyPos, teamList[i].transform.position);

                if (distance > closeDistance)
                {
                    closeDistance = distance;
                    farObj = teamList[i];
                }
            }

            Vector3 closePos = Vector3.zero;
            Vector3 farPos = Vector3.zero;

            Vector3 tartPos = Vector3.zero;

            // Both are equal when only one non-summon ally exists, or when every member is a
            // summon and both stay null; the totem then goes 0.8 units behind the caster.
            // Otherwise it goes to the x/z midpoint at y 0, for example allies at (2,0,0) and
            // (-4,0,2) give (-1,0,1).
            if (closeObj == farObj)
                tartPos = this.transform.position - this.gameObject.transform.forward * 0.8f; 
            else
            {
                closePos = closeObj.transform.position;
                farPos = farObj.transform.position;
                tartPos = new Vector3((closePos.x + farPos.x) / 2, 0, (closePos.z + farPos.z) / 2);
            }

            // A nonzero targetPos overrides the computed placement.
            if (targetPos != Vector3.zero)
                tartPos = targetPos;

            if (findObj1 == null)
                return;

            GameObject charObj = Instantiate(findObj1.gameObject, tartPos, findObj1.gameObject.transform.rotation) as GameObject;
            CharObj cGuardian = charObj.GetComponent<CharObj>();
            RuntimeAnimAdder runtimeAnimAdd = charObj.GetComponent<RuntimeAnimAdder>();

            cGuardian.animNameList = runtimeAnimAdd.AddClipsFromResources();
            // The totem gets its own BaseObj from its m_iVnum but takes the caster's hero level,
            // and it is linked back to the caster as owner.
            cGuardian.baseObj = new BaseObj(cGuardian.m_iVnum);
            cGuardian.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;
            cGuardian.ownerObj = this;
            cGuardian.bSummon = true;
            cGuardian.summonData.bRangeTarget = true;
            cGuardian.summonData.bExtinction = true;
            cGuardian.summonData.bWithDead = true;

            // Object type follows the caster: 0 for the player side, 1 for the monster side.
            if (IsPlayer())
                cGuardian.baseObj.m_iObjType = 0;
            else if (IsMonster())
                cGuardian.baseObj.m_iObjType = 1;

            // The totem is added to summonList, which the refresh check at the top of this method
            // scans on later casts.
            summonList.Add(cGuardian);

            cGuardian.baseObj.m_eHeroClass = eHeroClass.Support;
            cGuardian.baseObj.m_eHeroRace = eHeroRace.Spirit;

            //패시브 스킬에 따른 토템의 추가 회복량
            ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
            float passiveAddHp = 0;
            if (passiveSkill != null && passiveSkill.learnSkill)
            {
                passiveAddHp = passiveSkill.skillinfo.val[0];
            }

            // Totem HP comes from the skill's val[1], with 10 when that value is zero or less. It
            // is set before InitCharacter.
            if (skill.skillinfo.val[1] > 0)
                cGuardian.baseObj.heroStatus.HitPoint = skill.skillinfo.val[1];
            else
                cGuardian.baseObj.heroStatus.HitPoint = 10;


            cGuardian.InitCharacter();

            // These attack-slot values are assigned after InitCharacter, overriding whatever the
            // slot held after initialization.
            cGuardian.baseObj.attackSlot.skillinfo.val[0] = skill.skillinfo.val[0] + passiveAddHp;
            cGuardian.baseObj.attackSlot.m_fDamageDiv = skill.m_fDamageDiv;
            cGuardian.baseObj.attackSlot.m_fSplashRange = skill.m_fSplashRange;

            // Each totem gets its own copies of the HP text and buff display, parented under the
            // battle canvases and linked both ways with the totem.
            HudMgr cHud = (GameObject.Instantiate(BattleMgr.s_Instance.hudText.gameObject) as GameObject).GetComponent<HudMgr>();
            cHud.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
            cHud.gameObject.transform.localPosition = Vector3.zero;
            cHud.gameObject.transform.localScale = Vector3.one;
            cHud.charObj = cGuardian;
            cGuardian.myHud = cHud;
            
            BuffMgr cBuff = (GameObject.Instantiate(BattleMgr.s_Instance.buffMgr.gameObject) as GameObject).GetComponent<BuffMgr>();
            cBuff.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
            cBuff.gameObject.transform.localPosition = Vector3.zero;
            cBuff.gameObject.transform.localScale = Vector3.one;
            cBuff.charObj = cGuardian;
            cGuardian.myBuff = cBuff;

            // The heal coroutine runs on the totem itself, with 10 and the caster's maxRatio.
            cGuardian.StartCoroutine(cGuardian.CoTotemHeal(10, maxRatio));           
        }
    }

    /// <summary>
    /// Summons a defence totem 2 units behind skill.targetPos along the caster's forward direction.
    /// It is set up the same way as the heal totem, but its HP and coroutine values come from other
    /// skill and passive slots.
    /// </summary>
    void YawmanuAuto1(List<CharObj> list, ProtoSkill skill)
    {
        List<CharObj> teamList = new List<CharObj>();
        Vector3 enemyPos = Vector3.zero;

        if (IsPlayer())
        {
            enemyPos = new Vector3(-10, 1f, -2);
            teamList = BattleMgr.s_Instance.arrPlayerList;
        }
        else if (IsMonster())
        {
            enemyPos = new Vector3(10, 1f, -2);
            teamList = BattleMgr.s_Instance.arrMonsterList;
        }
        else
        {
            return;
        }

        if (teamList.Count > 0)
        {
            if (findObj2 == null)
                return;

            if (BattleMgr.s_Instance.IsGameOver())
                return;

            // Placement ignores the team list; the list only has to be non-empty.
            GameObject charObj = Instantiate(findObj2.gameObject, skill.targetPos - transform.forward * 2f, findObj2.gameObject.transform.rotation) as GameObject;
            CharObj cGuardian = charObj.GetComponent<CharObj>();
            RuntimeAnimAdder runtimeAnimAdd = charObj.GetComponent<RuntimeAnimAdder>();

            cGuardian.animNameList = runtimeAnimAdd.AddClipsFromResources();
            cGuardian.baseObj = new BaseObj(cGuardian.m_iVnum);
            cGuardian.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;
            cGuardian.ownerObj = this;
            cGuardian.bSummon = true;
            cGuardian.summonData.bRangeTarget = true;
            cGuardian.summonData.bExtinction = true;
            cGuardian.summonData.bWithDead = true;


            if (IsPlayer())
                cGuardian.baseObj.m_iObjType = 0;
            else if (IsMonster())
                cGuardian.baseObj.m_iObjType = 1;

            summonList.Add(cGuardian);

            cGuardian.baseObj.m_eHeroClass = eHeroClass.Support;
            cGuardian.baseObj.m_eHeroRace = eHeroRace.Spirit;

            // Totem HP is the skill's val[2] plus the learned passive's val[0]; for example 300
            // plus 50 gives 350.
            ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
            if (passiveSkill != null && passiveSkill.learnSkill)
            {
                cGuardian.baseObj.heroStatus.HitPoint = skill.skillinfo.val[2] + passiveSkill.skillinfo.val[0];
            }
            else
            {
                cGuardian.baseObj.heroStatus.HitPoint = skill.skillinfo.val[2];
            }


            cGuardian.InitCharacter();

            // The totem's attack slot carries the skill's val[0], val[1] and splash range.
            cGuardian.baseObj.attackSlot.skillinfo.val[0] = skill.skillinfo.val[0];
            cGuardian.baseObj.attackSlot.skillinfo.val[1] = skill.skillinfo.val[1];
            cGuardian.baseObj.attackSlot.m_fSplashRange = skill.m_fSplashRange;


            HudMgr cHud = (GameObject.Instantiate(BattleMgr.s_Instance.hudText.gameObject) as GameObject).GetComponent<HudMgr>();
            cHud.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
            cHud.gameObject.transform.localPosition = Vector3.zero;
            cHud.gameObject.transform.localScale = Vector3.one;
            cHud.charObj = cGuardian;
            cGuardian.myHud = cHud;


            BuffMgr cBuff = (GameObject.Instantiate(BattleMgr.s_Instance.buffMgr.gameObject) as GameObject).GetComponent<BuffMgr>();
            cBuff.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
            cBuff.gameObject.transform.localPosition = Vector3.zero;
            cBuff.gameObject.transform.localScale = Vector3.one;
            cBuff.charObj = cGuardian;
            cGuardian.myBuff = cBuff;            

            // The passive's val[1] and val[2] go into the defence coroutine as extra values and
            // stay 0 when the passive is not learned.
            float passiveVal = 0;
            float passiveVal2 = 0;

            ProtoSkill passiveSkill2 = baseObj.GetSkill(eSkillType.PASSIVE);
            if (passiveSkill2 != null && passiveSkill2.learnSkill)
            {
                passiveVal = passiveSkill2.skillinfo.val[1];
                passiveVal2 = passiveSkill2.skillinfo.val[2];
            }
            cGuardian.StartCoroutine(cGuardian.CoTotemDefence(10, passiveVal, passiveVal2));            
        }
    }
    
    
    public override void Update() // 클라에서 아군 HP 체크후 회복
    {
        // The tick runs only while the global passive flag is set and this hero is active. Because
        // the timer is reset before the frame's deltaTime is added, each interval starts with one
        // frame already counted.
        base.Update();
        if (BattleMgr.s_Instance == null) return;

        if (globalPassiveSkill != null && BattleMgr.IsGolbalPassiveSure && IsActiveChar(this))
        {
            if (globalPassiveSkill.learnSkill
            && currGlobalPassiveTickTime >= globalPassiveTickTime)
            {
                YawmanuLeaderStart();
                currGlobalPassiveTickTime = 0;
            }

            currGlobalPassiveTickTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// The storm VFX is hidden only when the base death handling returns true.
    /// </summary>
    public override bool SetDead(bool notifyAction) // 전설 패시브 : 워맨누의 폭풍의 특수 기능들을 끕니다.
    {
        bool bBlock = base.SetDead(notifyAction);
        if (bBlock && partySkillVFX != null)
            partySkillVFX.SetActive(false);
        return bBlock;
    }

    /// <summary>
    /// Heals each living ally below half health with the PARTY2 skill. Summons count only when
    /// their summonData allows healing.
    /// </summary>
    public void YawmanuLeaderStart()
    {
        ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PARTY2);
        List<CharObj> targetPlayers = GetAllyCharList();

        for (int i = 0; i < targetPlayers.Count; i++)
        {
            CharObj cTarget = targetPlayers[i];
            if (cTarget == null || cTarget.IsDead())
                continue;

            if (cTarget.IsSummon() && !cTarget.summonData.bHeal)
                continue;
            //체력이 반 밑일 때 회복            
            if (cTarget.Hp / cTarget.MaxHp < 0.5f)
            {
                // SetYawmanuHeal caps the amount so the target ends at no more than half its max
                // HP.
                SetYawmanuHeal(cTarget, passiveSkill);
            }
        }
    }

    /// <summary>
    /// Applies the PARTY skill as a party buff to each living non-summon ally, once, from Start.
    /// </summary>
    private void YawmanuLeader()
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
            if (cTarget.IsSummon())
                continue;
            YawmanuPartyBuff.CastBuffTo(skill, this, cTarget);
        }
    }

    // 전설 패시브 : 워맨누의 폭풍
    private void LegendSkillSetup()
    {
        DBG.Log("start legend Skiill set");
        // Without a learned PARTY2 skill, globalPassiveSkill stays null and Update never heals.
        ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PARTY2);
        if (passiveSkill == null || !passiveSkill.learnSkill)
        {
            DBG.Log("not found legend skill");
            return;
        }

        globalPassiveSkill = passiveSkill;

        globalPassiveTickTime = passiveSkill.skillinfo.val[1];

        // A missing child named partySkillVFX is skipped silently. When found, it starts hidden.
        Transform partySkillVFXObj = this.transform.FindChild("partySkillVFX");
        if(partySkillVFXObj != null)
        {
            partySkillVFX = partySkillVFXObj.gameObject;
            if(partySkillVFX == null)
            {
                DBG.LogError("not found partyskill VFX");
                return;
            }
            partySkillVFX.SetActive(false);
        }        
    }

    /// <summary>
    /// The heal starts from skill val[0]. It adds the caster's ability-buff and heal-power-buff
    /// results, the target's heal-power-buff results, fAddHp and AbilityPower, then divides by
    /// m_fDamageDiv. For example 100 + AbilityPower 50 with no buffs and m_fDamageDiv 2 gives 75.
    /// </summary>
    private void SetYawmanuHeal(CharObj obj, ProtoSkill skill)
    {
        if (obj.IsDead())
            return;
        if (this.IsDead() || obj.IsDead() || obj.isOnHealDisturb)
            return;

        //회복력을 계산한다.
        float fHealVal = skill.skillinfo.val[0];
        float fHealAmount = fHealVal;

        float fAddAbility = 0;
        float fAddValue = 0;

        for (int i = 0; i < buffAttrList.Count; i++)
        {
            if (buffAttrList[i] is iAbilityCalculate)
            {
                float fTempAbility = 0;
                iAbilityCalculate calc = buffAttrList[i] as iAbilityCalculate;
                if (calc != null)
                    fTempAbility = calc.CalcAbility(obj, baseObj.heroStatus.AbilityPower);

                fAddAbility += fTempAbility;
            }
            if (buffAttrList[i] is iHealPowerCalculate)
            {
                float fTempHeal = 0;
                iHealPowerCalculate calc = buffAttrList[i] as iHealPowerCalculate;
                if (calc != null)
                    fTempHeal = calc.CalcHealPower(obj, this, fHealAmount, baseObj.heroStatus.AbilityPower);

                fAddValue += fTempHeal;
            }
        }

        //대상이 가진 버프 공격 기반의 회복력
        for (int i = 0; i < obj.buffAttrList.Count; i++)
        {
            if (obj.buffAttrList[i] is iHealPowerCalculate)
            {
                float fTempHeal = 0;
                iHealPowerCalculate calc = obj.buffAttrList[i] as iHealPowerCalculate;
                if (calc != null)
                    fTempHeal = calc.CalcHealPower(obj, this, fHealAmount, baseObj.heroStatus.AbilityPower);
                // When the target is the caster, both loops read the same buff list, so positive
                // values here would count a second time.
                if (obj == this && fTempHeal > 0)
                    continue;
                fAddValue += fTempHeal;
            }
        }

        //총 회복력 합산
        fHealVal = fHealVal + fAddHp + fAddAbility + fAddValue + baseObj.heroStatus.AbilityPower;

        //힐 계수 적용
        fHealVal = fHealVal / skill.m_fDamageDiv;
        //최대치 절반 까지만 회복하도록 최대치 방식 수정.
        float fMaxHeal = obj.MaxHp / 2;
        // Healing stops at half max HP. For example, with MaxHp 1000, Hp 400 and a heal of 150,
        // the heal is cut to 100. A target already at or above half gets nothing.
        if (fMaxHeal < obj.Hp + fHealVal)
            fHealVal = fMaxHeal - obj.Hp;

        if (fHealVal <= 0)
            return;

        obj.SetHeal(this, fHealVal, 0);
        EffectHitProcess(obj, skill);
    }
}

[System.Serializable]
public class YawmanuPartyBuff : SpiritTypePartyBuff
{
    protected YawmanuPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        : base(_skill, _caster, _effectedTarget) { }

    new public static YawmanuPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        // The buff is returned only when CompareAfterApply succeeds against the target's
        // fArmorByParty, which it receives by reference; otherwise the result is null.
        if (effectedTarget == null || effectedTarget.IsDead()) return null;

        YawmanuPartyBuff yab = new YawmanuPartyBuff(skill, buffCaster, effectedTarget);
        if (yab.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fArmorByParty))
            return yab;

        return null;
    }
}

/////////////////////////////////
///  추가된 유닛 버프
/////////////////////////////////

// 치유의 토템 크리티컬(회복) 버프
[System.Serializable]
public class TotemOfHealCriticalBuff : iBuffAttribute, iHealPowerCalculate
{
    /// <summary>
    /// Stored as a fraction: CastBuffTo with 50 gives 0.5.
    /// </summary>
    private float criticalRatio;
    private int _index = 1;

    protected TotemOfHealCriticalBuff(float _criticalRatio, CharObj _caster, CharObj _attacedChar)
        : base(null, _caster, _attacedChar)
    {
        criticalRatio = _criticalRatio / 100;
    }

    public int BuffIndex { get { return _index; } }

    public static TotemOfHealCriticalBuff CastBuffTo(float criticalRatio, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        TotemOfHealCriticalBuff tocb = new TotemOfHealCriticalBuff(criticalRatio, buffCaster, effectedTarget);

        effectedTarget.AddBuffAttr(tocb);

        return tocb;
    }

    /// <summary>
    /// Adds healAmount times the ratio, so 0.5 on a 100 heal adds 50. Each call also sets
    /// forceDestroy.
    /// </summary>
    public float CalcHealPower(CharObj hitTarget, CharObj healer, float healAmount, float ability)  // 치유의 토템 회복효과 버프 계산
    {
        forceDestroy = true;
        return healAmount * criticalRatio;
    }
}

// 수호의 토템 버프
[System.Serializable]
public class TotemOfDefenceBuff : iBuffAttribute, iArmorCalculate, iResistCalculate
{
    private float addDef = 0;
    private float addReg = 0;
    private int _buffIndex = 1;

    private TotemOfDefenceBuff(ProtoSkill skill, CharObj _caster, CharObj _attachChar, float _addDef, float _addReg)
        : base(skill, _caster, _attachChar)
    {
        // lifeTime is fixed at 1 for each cast.
        lifeTime = 1;
        addDef = _addDef;
        addReg = _addReg;
    }

    public int BuffIndex { get { return _buffIndex; } }

    /// <summary>
    /// There is no null or death check here, unlike the other CastBuffTo methods; the buff is added
    /// to whatever target is passed.
    /// </summary>
    public static TotemOfDefenceBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float addDef, float addReg)
    {
        TotemOfDefenceBuff dfb = new TotemOfDefenceBuff(skill, buffCaster, effectedTarget, addDef, addReg);

        effectedTarget.AddBuffAttr(dfb);

        return dfb;
    }

    /// <summary>
    /// Returns the buff data's first value plus the totem's extra defence. The incoming armorVal is
    /// not used.
    /// </summary>
    public float CalcArmor(CharObj attacker, float armorVal)
    {
        return buffData.mf_Value1 + addDef;
    }

    /// <summary>
    /// Same as CalcArmor, with the second value and the extra resist.
    /// </summary>
    public float CalcResist(CharObj attacker, float resistVal)
    {
        return buffData.mf_Value2 + addReg;
    }
}
