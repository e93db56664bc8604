/*
 * Runs the Mudcella hero in battle. Start casts the party buff on living allies and, when this
 * hero is a skill summon, loads the illusion prefab into findObj. SkillProcess places an AUTO1
 * illusion ahead of the caster through SetAuto1Skill. It also records whether the current FINAL
 * pass is the first effect, and SetEffectApply reads that flag to decide whether to paralyze the
 * hit target. SetAuto1Skill clones the prefab, scales its stats from this hero by AUTO1 skill
 * values, and gives the illusion its own HUD and buff boxes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MudcellaObj : CharObj
{
    /// <summary>
    /// Illusion prefab, set only in Start when the base object is a skill summon; while it is null,
    /// SetAuto1Skill spawns nothing.
    /// </summary>
    private CharObj findObj = null;
    public bool firstFinalHit = false;
    public Vector3 summonDirVec = new Vector3();

    public override void Start()
    {
        base.Start();

        // Without a battle manager Start stops here, so neither the party buff nor the illusion
        // prefab is set up.
        if (BattleMgr.s_Instance == null)
            return;

        MudcellaPartyBuffCast();

        if (EpicTales.s_Instance.IsSkillSummon(baseObj))
        {
            findObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1003_Mudcella_Illusion");
        }
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx = 0)
    {
        if (BattleMgr.s_Instance == null)
        {
            base.SkillProcess(skill, iEffectIdx);
            return;
        }

        if (skill.m_eSkillType == eSkillType.AUTO1)
        {
            // Only summonDirVec.x is used, as a distance along the horizontal part of the caster's
            // forward. y stays 0, so the illusion spawns at the caster's height. Example: forward
            // (0,0,1) with summonDirVec.x 3 gives an offset of (0,0,3).
            Vector3 dirMagnet = new Vector3();
            dirMagnet.x = myTransform.forward.x * summonDirVec.x;
            dirMagnet.z = myTransform.forward.z * summonDirVec.x;

            Vector3 summonPos = (dirMagnet + myTransform.position);

            SetAuto1Skill(summonPos);
        }

        // Only effect index 0 of FINAL sets firstFinalHit. Any later index clears the flag and is
        // passed to the base as 0, so every FINAL pass runs effect 0 but only the first pass can
        // paralyze.
        if (skill.m_eSkillType == eSkillType.FINAL && iEffectIdx == 0)
        {
            firstFinalHit = true;
        }
        else if (skill.m_eSkillType == eSkillType.FINAL)
        {
            firstFinalHit = false;
            iEffectIdx = 0;
        }

        base.SkillProcess(skill, iEffectIdx);
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Paralysis is applied only to hits from a FINAL pass marked as first; this override does
        // not call the base SetEffectApply.
        if (IsActiveChar(hitTarget))
        {
            if (hitSkill.m_eSkillType == eSkillType.FINAL && firstFinalHit == true)
            {
                MudcellaParalyzeDebuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }

    private void SetAuto1Skill(Vector3 pos)
    {
        // 스킬들에 대한 데미지, 자리를 정해준다.
        ProtoSkill auto1Skill = baseObj.GetSkill(eSkillType.AUTO1);
        // auto1Skill is read before these checks. The spawn is skipped when there is no battle,
        // when the game is over, or when no prefab was loaded.
        if (BattleMgr.s_Instance == null)
            return;

        if (BattleMgr.s_Instance.IsGameOver())
            return;

        if (findObj == null)
            return;

        GameObject bulletObj = Instantiate(findObj.gameObject, pos, myTransform.rotation) as GameObject;
        MudcellaIllusionObj newObj = bulletObj.GetComponent<MudcellaIllusionObj>();

        RuntimeAnimAdder creater = bulletObj.GetComponent<RuntimeAnimAdder>();
        newObj.animNameList = creater.AddClipsFromResources();

        // The illusion gets a fresh BaseObj for its own m_iVnum and takes only the hero level from
        // this hero at this point.
        newObj.baseObj = new BaseObj(newObj.m_iVnum);
        newObj.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;

        newObj.ownerObj = this;
        newObj.bSummon = true;
        newObj.summonData.bMove = true;
        newObj.summonData.bBump = true;
        newObj.summonData.bShortTarget = true;
        newObj.summonData.bLongTarget = true;
        newObj.summonData.bRangeTarget = true;
        newObj.summonData.bSkillTarget = true;
        newObj.summonData.bExtinction = true;
        newObj.summonData.bWithDead = true;
        newObj.summonData.bGoodEffect = true;
        newObj.summonData.bHeal = true;
        newObj.summonData.bSheild = true;
        newObj.summonData.bBadEffect = true;
        newObj.summonData.bControl = true;
        newObj.summonData.bContinueDamage = true;
        newObj.summonData.bRegion = true;

        newObj.fAttackByTokko = fAttackByTokko;
        newObj.fAttackDecByTokko = fAttackDecByTokko;
        newObj.fArmorByTokko = fArmorByTokko;

        // The object type follows the owner, so a monster Mudcella's illusion counts as a monster.
        // If neither check passes, the type stays as the new BaseObj set it.
        if (IsPlayer())
        {
            newObj.baseObj.m_iObjType = EnTiTyType.E_TYPE_HERO;
        }
        else if (IsMonster())
        {
            newObj.baseObj.m_iObjType = EnTiTyType.E_TYPE_MONSTER;
        }

        summonList.Add(newObj);

        //스킬정보 및 스탯정보를 넣어줌
        newObj.baseObj.m_eHeroClass = eHeroClass.Fight;
        newObj.baseObj.m_eHeroRace = eHeroRace.Devil;

        newObj.baseObj.m_fAttackRange = baseObj.m_fAttackRange;
        newObj.baseObj.m_fAttackSpeed = baseObj.m_fAttackSpeed;
        newObj.baseObj.m_iTargetType = baseObj.m_iTargetType;
        // AUTO1 values 0 and 1 are percentages of the owner's attack and HP. Example: AttackDamage
        // 200 with val[0] of 40 gives the illusion 80.
        newObj.baseObj.heroStatus.AttackDamage = baseObj.heroStatus.AttackDamage * (auto1Skill.skillinfo.val[0] / 100f);
        newObj.baseObj.heroStatus.HitPoint = baseObj.heroStatus.HitPoint * (auto1Skill.skillinfo.val[1] / 100f);

        newObj.InitCharacter();

        // Runs after InitCharacter; the illusion's attack slot takes the AUTO1 skill's third
        // value.
        newObj.baseObj.attackSlot.skillinfo.val[0] = auto1Skill.skillinfo.val[2];

        // HUD 박스
        HudMgr bullentHud = Instantiate<GameObject>(BattleMgr.s_Instance.hudText.gameObject).GetComponent<HudMgr>();
        bullentHud.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
        bullentHud.gameObject.transform.localPosition = Vector3.zero;
        bullentHud.gameObject.transform.localScale = Vector3.one;

        bullentHud.charObj = newObj;
        newObj.myHud = bullentHud;

        // BUFF 박스
        BuffMgr bulletBuff = Instantiate<GameObject>(BattleMgr.s_Instance.buffMgr.gameObject).GetComponent<BuffMgr>();
        bulletBuff.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
        bulletBuff.gameObject.transform.localPosition = Vector3.zero;
        bulletBuff.gameObject.transform.localScale = Vector3.one;

        bulletBuff.charObj = newObj;
        newObj.myBuff = bulletBuff;

        newObj.passiveActive = true;

    }

    private void MudcellaPartyBuffCast()
    {
        // Runs only if the PARTY skill exists and has been learned; null or dead allies are
        // skipped.
        ProtoSkill pSkill = baseObj.GetSkill(eSkillType.PARTY);
        if (pSkill == null || pSkill.learnSkill == false)
            return;

        List<CharObj> allyList = GetAllyPlayerList();
        for (int i = 0; i < allyList.Count; i++)
        {
            CharObj target = allyList[i];
            if (target == null || target.IsDead() == true)
                continue;

            MudcellaPartyBuff.CastBuffTo(pSkill, this, target);
        }
    }

    #region PARTY
    [Serializable]
    private class MudcellaPartyBuff : DevilTypePartyBuff
    {
        private MudcellaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
        {
        }

        /// <summary>
        /// The private constructor makes this the only way to create the buff. It returns the
        /// instance only when CompareAfterApply accepts it against the target's fAbilityByParty,
        /// which is passed by ref; otherwise it returns null.
        /// </summary>
        public static MudcellaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            MudcellaPartyBuff instance = new MudcellaPartyBuff(skill, buffCaster, effectedTarget);

            if (instance.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAbilityByParty))
            {
                return instance;
            }

            return null;
        }
    }
    #endregion

    #region ATTACK
    [Serializable]
    private class MudcellaParalyzeDebuff : ParalyzeAttr
    {
        private MudcellaParalyzeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
        {
            // The level comes from buff value 2 and the duration from buff value 3, making this a
            // timed debuff.
            SetBuffLv(_skill, buffData.mf_Value2);

            isPermanent = false;
            lifeTime = buffData.mf_Value3;
        }

        public static MudcellaParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
        {
            MudcellaParalyzeDebuff instance = new MudcellaParalyzeDebuff(skill, caster, effectedChar);
            // The debuff is drawn and attached only when both the crowd-control check and the
            // dispel check pass; otherwise null is returned.
            if (instance.CheckCrowdControlApply() && instance.CheckDispel())
            {
                instance.OnDrawBuff();
                effectedChar.AddBuffAttr(instance);
                return instance;
            }

            return null;
        }
    }

    #endregion
}
