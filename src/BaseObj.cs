/*
 * Holds one combat unit's identity, growth counters, equipment, skill slots and computed stats,
 * and derives those stats from prototype tables reached through
 * EpicTales.s_Instance.m_protoDataMgr. The constructor fills identity fields and skill slots from
 * the hero table. For ids 1001–1999 it builds only the attack slot and leaves heroElement null, so
 * both stat builders return early for them. Each setter of level, grade, upgrade, absorption,
 * transcendence or training reruns SetUpdateCharStat, which layers base, growth, upgrade,
 * training, equipment and soul-stone values into heroStatus and then refreshes m_iBattlePower.
 * Monsters instead take table rows by stage type or level through SetUpdateMonsterStat, and server
 * values can overwrite heroStatus directly. Experience methods advance the level against per-rank
 * tables, and a UI pair previews gains on separate working fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity serialization covers the public fields of this class, including the *Value backing fields,
/// but not the computed properties built on them.
/// </summary>
[System.Serializable]
public class BaseObj {

    public float m_fBigger = 1f;
    //----------------------------------------------------------------------
    public float m_fHpRatio = 1f;
    public int m_iVnum = 0;
    public int m_lSlotKey = 0;
    public int m_iObjType = 0;
    public bool m_bBoss = false;
    public short m_HeroStoryHp = 100;   //평정모드 몬스터 Hp
    public short m_HeroStoryMp = 0;    //평정모드 몬스터 Mp 
    /// <summary>
    /// Prototype row for m_iVnum. It stays null when the id is in 1001–1999 or absent from
    /// heroElementDic, and SetUpdateCharStat, SetUpdateMonsterStat and IsCharType each treat null
    /// as nothing to compute.
    /// </summary>
    public HeroElement heroElement;
    public eRankType m_eHeroRank;
    public int m_iHeroLevelValue = 0;
    public string m_sHeroName = "None";
    public string m_sHeroTitle = "None";
    public eHeroRace m_eHeroRace = eHeroRace.Human;
    public eHeroClass m_eHeroClass = eHeroClass.Fight;
    public eBattleType m_eBattleType = eBattleType.Short;
    public eBattlePosition m_eBattlePosition = eBattlePosition.Front;
    public int m_iBattleMastery = 1;
    /// <summary>
    /// Threshold used by m_iSoldierUILevel; a level above it is shown offset by grade.
    /// </summary>
    public int m_iSoldierMaxLevel = 20;
    /// <summary>
    /// Final stats after every layer. Each SetUpdate and SetServerUpdate call clears and rewrites
    /// it, and GetBattlePower reads it.
    /// </summary>
    public ProtoAbility heroStatus = new ProtoAbility();//현재 상태
    /// <summary>
    /// Stats from base, level growth, upgrade and training only. SetUpdateCharStat builds it before
    /// gear and soul stones, and every percentage bonus scales from it.
    /// </summary>
    public ProtoAbility heroOriginStatus = new ProtoAbility();
    /// <summary>
    /// Difference between heroStatus and heroOriginStatus taken right after soul stones, before
    /// CriticalDamage is rewritten.
    /// </summary>
    public ProtoAbility heroAddStatus = new ProtoAbility();

    /// <summary>
    /// These public fields back the properties below. Assigning them directly skips the
    /// SetUpdateCharStat recompute that the properties trigger.
    /// </summary>
    public int m_iGradeValue = 0;               // 등급
    public int m_iUpgradeValue = 0;             // 강화
    public int m_iAbsorptionValue = 0;          // 흡수령 사용 횟수
    public int m_iTranscendenceValue = 0;       // 초월
    public int m_iTrainingValue = 0;            // 훈련
    public int m_iSoulStone = 0;
    public int m_iTranscendenceStone = 0;
    public int m_iTrainingPt = 0;
    /// <summary>
    /// Holds five equipment slots, filled with fresh ProtoEquip objects only for units found in
    /// heroElementDic. Ids 1001–1999 keep nulls here, and the equipment loop skips them.
    /// </summary>
    public ProtoEquip[] equipSlot = new ProtoEquip[5];
    public int[] mi_EquipVnum = new int[4];
    public ItemElement[] m_ReincarnationItem = new ItemElement[5];
    public ProtoSkill attackSlot;
    /// <summary>
    /// Holds five skill slots, filled at indices 0–4 by the constructor. Entries can be null, so
    /// every lookup below skips nulls.
    /// </summary>
    public ProtoSkill[] skillSlot = new ProtoSkill[5];
    public bool m_bFlight = false;
    public float m_fAttackSpeed = 0f;
    public float m_fAttackRange = 0f;
    public int m_iTargetType = 0;
    public float m_fSplashRange = 0f;
    public int m_iBattlePower = 0;
    public int m_iHeroExp = 0;                   // 경험치
    public bool mb_useGoldenIsland;
    /// <summary>
    /// Working copies used only by UIAddHeroExp, so a preview of experience gain leaves the real
    /// level, exp and stats untouched.
    /// </summary>
    [HideInInspector]
    public int mi_UIHeroLevel;
    [HideInInspector]
    public int mi_UIHeroExp;
    /// <summary>
    /// With m_iSoldierMaxLevel 20, level 45 at grade 3 shows 45 - (3-1)*20 = 5. A level of 20 or
    /// less is shown unchanged.
    /// </summary>
    public int m_iSoldierUILevel {
        get { if (m_iHeroLevel > m_iSoldierMaxLevel) { return (m_iHeroLevel - ((m_iGrade - 1) * 20)); } return m_iHeroLevel; }
    }

    private int m_iSoldierViewLevel = 0;

    /// <summary>
    /// Subtracted from heroStatus in getNoAddValue. It is a separate object from heroAddStatus,
    /// which SetUpdateCharStat rebuilds.
    /// </summary>
    public ProtoAbility AddheroStatus = new ProtoAbility();
    public ProtoAbility SoulStoneStatus = new ProtoAbility();
    public Dictionary<int, ProtoAbility> m_AddHeroStatusDic = new Dictionary<int, ProtoAbility>();

    /// <summary>
    /// Sets up identity and slots without computing any stats. heroStatus means nothing until a
    /// level or grade setter runs SetUpdateCharStat or a SetUpdate or SetServerUpdate method is
    /// called.
    /// </summary>
    public BaseObj(int Vnum) {
        m_iVnum = Vnum;

        // Ids strictly between 1000 and 2000, the range IsCharType calls Summon, never touch the
        // hero table. heroElement and every equipSlot entry stay null, and only the attack slot
        // plus, for three ids, skill slot 2 are created.
        if (Vnum > 1000 && Vnum < 2000) {
            attackSlot = new ProtoSkill(this.m_iVnum, -1);

            //==============
            // 흉폭한 공격 스킬은 모두 배웠어요.
            if (this.m_iVnum == 1104 || this.m_iVnum == 1103 || this.m_iVnum == 1102) {
                // Other summon ids keep all five skill slots null, so GetSkill returns null and
                // GetSkillIndex returns -1 for them.
                skillSlot[2] = new ProtoSkill(this.m_iVnum, 2);
            }
        }
        else {
            // An id missing from heroElementDic returns here with every field at its default and
            // no skill slots, so later skill lookups find nothing.
            if (!EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(m_iVnum)) {
                return;
            }

            heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_iVnum];

            m_fAttackSpeed = heroElement.attackSpeed;
            m_fAttackRange = heroElement.attackRange;
            m_iTargetType = heroElement.targetType;
            m_fSplashRange = heroElement.splashRange;

            m_sHeroName = heroElement.heroName;
            m_sHeroTitle = heroElement.heroTitle;
            m_eHeroRank = heroElement.heroRank;
            m_eHeroRace = heroElement.heroRace;
            m_eHeroClass = heroElement.heroClass;
            m_eBattleType = heroElement.battleType;
            m_eBattlePosition = heroElement.battlePosition;
            m_bFlight = heroElement.flight;
            // A fresh ProtoEquip in each slot lets the equipment loop in SetUpdateCharStat reach
            // its grade check instead of its null skip.
            for (int iLoop = 0; iLoop < equipSlot.Length; iLoop++) {
                equipSlot[iLoop] = new ProtoEquip();
            }
            // The attack slot uses index -1 and the five skills use 0–4, matching their skillSlot
            // positions.
            attackSlot = new ProtoSkill(this.m_iVnum, -1);
            skillSlot[0] = new ProtoSkill(this.m_iVnum, 0);
            skillSlot[1] = new ProtoSkill(this.m_iVnum, 1);
            skillSlot[2] = new ProtoSkill(this.m_iVnum, 2);
            skillSlot[3] = new ProtoSkill(this.m_iVnum, 3);
            skillSlot[4] = new ProtoSkill(this.m_iVnum, 4);
        }

    }

    #region Get/Set	
    /// <summary>
    /// Every setter in this region writes its backing field and then reruns SetUpdateCharStat.
    /// Assigning several in a row therefore recomputes once per assignment, and intermediate
    /// results mix old and new values.
    /// </summary>
    public int m_iHeroLevel {
        get { return this.m_iHeroLevelValue; }
        set { this.m_iHeroLevelValue = value; SetUpdateCharStat(); }
    }

    public int m_iGrade {
        get { return this.m_iGradeValue; }
        set { this.m_iGradeValue = value; SetUpdateCharStat(); }
    }

    public int m_iUpgrade {
        get { return this.m_iUpgradeValue; }
        set { this.m_iUpgradeValue = value; SetUpdateCharStat(); }
    }

    public int m_iAbsorption {
        get { return this.m_iAbsorptionValue; }
        set { this.m_iAbsorptionValue = value; SetUpdateCharStat(); }
    }

    public int m_iTranscendence {
        get { return this.m_iTranscendenceValue; }
        set { this.m_iTranscendenceValue = value; SetUpdateCharStat(); }
    }

    public int m_iTraining {
        get { return this.m_iTrainingValue; }
        set { this.m_iTrainingValue = value; SetUpdateCharStat(); }
    }

    /// <summary>
    /// The cap equals the current level, for example 30 at level 30.
    /// </summary>
    public int m_iMaxTrainingCount {
        get { return (m_iHeroLevel * 1); }
    }

    /// <summary>
    /// Sum of spent points and completed training steps, read through the m_iTraining getter.
    /// </summary>
    public int m_iCurrentDoneTraininCount {
        get { return (m_iTrainingPt + m_iTraining); }
    }


    #endregion

    /// <summary>
    /// Clears heroStatus and copies in the fifteen listed stats. heroOriginStatus, heroAddStatus
    /// and m_iBattlePower are left as they were.
    /// </summary>
    public void SetServerUpdateMonsterStat( ProtoAbility ability ) {
        this.heroStatus.Clear();
        this.heroStatus.AttackDamage = ability.AttackDamage;
        this.heroStatus.AbilityPower = ability.AbilityPower;
        this.heroStatus.HitPoint = ability.HitPoint;
        this.heroStatus.Armor = ability.Armor;
        this.heroStatus.Resistance = ability.Resistance;

        this.heroStatus.CriticalChance = ability.CriticalChance;
        this.heroStatus.CriticalDamage = ability.CriticalDamage;
        this.heroStatus.ArmorPenetration = ability.ArmorPenetration;
        this.heroStatus.ResistReduction = ability.ResistReduction;
        this.heroStatus.Dodge = ability.Dodge;

        this.heroStatus.HPRecovery = ability.HPRecovery;
        this.heroStatus.MPRecovery = ability.MPRecovery;
        this.heroStatus.HPSteal = ability.HPSteal;
        this.heroStatus.HPGrow = ability.HPGrow;

        this.heroStatus.Hit = ability.Hit;
    }

    /// <summary>
    /// Loads monster stats from a single table row instead of layering growth, and returns with
    /// heroStatus unchanged when heroElement is null.
    /// </summary>
    public void SetUpdateMonsterStat() {
        if (heroElement == null) { return; }
        StatData statData;
        // Stage type is checked first. In Abyss, HeroStory and BossRaid stages every unit, hero or
        // not, uses that stage's row, and only other stage types fall through to the hero and
        // battle-position rows.
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
        {
            // Abyss and BossRaid rows are keyed by the current map and stage indices. Every other
            // branch is keyed by m_iHeroLevel, so monsterElementDic needs an entry for that level.
            statData = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].abyssData;
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
        {
            // HeroStory ignores battle position and uses the heroStoryData column of the level
            // row.
            statData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[m_iHeroLevel].heroStoryData;
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid) {
            statData = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].abyssData;
        }
        else if (EpicTales.s_Instance.IsHero(m_iVnum)) {
            // Heroes outside those stages use the heroData column. Non-heroes pick their column
            // from heroElement.battlePosition, not from m_eBattlePosition.
            statData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[m_iHeroLevel].heroData;
        }
        else if (heroElement.battlePosition == eBattlePosition.Center) {
            statData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[m_iHeroLevel].monsterCenterData;
        }
        else if (heroElement.battlePosition == eBattlePosition.Rear) {
            statData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[m_iHeroLevel].monsterRearData;
        }
        else {
            // Front and any other position value fall through to monsterFrontFreeData.
            statData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[m_iHeroLevel].monsterFrontFreeData;
        }

        this.heroStatus.Clear();
        this.heroStatus.AttackDamage = statData.AttackDamage;
        this.heroStatus.AbilityPower = statData.AbilityPower;
        // A table HitPoint of 1000 with m_fHpRatio 1.5 gives 1500; no other stat is scaled.
        this.heroStatus.HitPoint = statData.HitPoint * m_fHpRatio;
        this.heroStatus.Armor = statData.Armor;
        this.heroStatus.Resistance = statData.Resistance;

        this.heroStatus.CriticalChance = statData.CriticalChance;
        this.heroStatus.CriticalDamage = statData.CriticalDamage;
        this.heroStatus.ArmorPenetration = statData.ArmorPenetration;
        this.heroStatus.ResistReduction = statData.ResistReduction;
        this.heroStatus.Dodge = statData.Dodge;

        this.heroStatus.HPRecovery = statData.HPRecovery;
        this.heroStatus.MPRecovery = statData.MPRecovery;
        this.heroStatus.HPSteal = statData.HPSteal;
        this.heroStatus.HPGrow = statData.HPGrow;

        this.heroStatus.Hit = statData.Hit;
    }

    /// <summary>
    /// Performs the same overwrite as SetServerUpdateMonsterStat. It also leaves the origin and
    /// added snapshots and battle power as they were.
    /// </summary>
    public void SetServerUpdateCharStat( ProtoAbility ability ) {
        this.heroStatus.Clear();
        this.heroStatus.AttackDamage = ability.AttackDamage;
        this.heroStatus.AbilityPower = ability.AbilityPower;
        this.heroStatus.HitPoint = ability.HitPoint;
        this.heroStatus.Armor = ability.Armor;
        this.heroStatus.Resistance = ability.Resistance;

        this.heroStatus.CriticalChance = ability.CriticalChance;
        this.heroStatus.CriticalDamage = ability.CriticalDamage;
        this.heroStatus.ArmorPenetration = ability.ArmorPenetration;
        this.heroStatus.ResistReduction = ability.ResistReduction;
        this.heroStatus.Dodge = ability.Dodge;

        this.heroStatus.HPRecovery = ability.HPRecovery;
        this.heroStatus.MPRecovery = ability.MPRecovery;
        this.heroStatus.HPSteal = ability.HPSteal;
        this.heroStatus.HPGrow = ability.HPGrow;
        this.heroStatus.Hit = ability.Hit;
    }

    /// <summary>
    /// Rebuilds heroStatus in layers: base row, per-level growth, upgrade, training, then equipment
    /// and soul stones when grade is above 0, then the CriticalDamage formula and battle power.
    /// Each layer adds to the last, and the order decides which values feed the percentage bonuses.
    /// </summary>
    public void SetUpdateCharStat() {
        if (heroElement == null) { return; }
        // Refetches the row by m_iVnum, so heroElementDic must still hold this id whenever a
        // setter runs.
        heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_iVnum];

        m_fAttackSpeed = heroElement.attackSpeed;
        m_fAttackRange = heroElement.attackRange;
        m_iTargetType = heroElement.targetType;
        m_fSplashRange = heroElement.splashRange;

        m_sHeroName = heroElement.heroName;
        m_sHeroTitle = heroElement.heroTitle;
        m_eHeroRank = heroElement.heroRank;
        m_eHeroRace = heroElement.heroRace;
        m_eHeroClass = heroElement.heroClass;
        m_eBattleType = heroElement.battleType;
        m_eBattlePosition = heroElement.battlePosition;
        m_bFlight = heroElement.flight;

        //-------------------------------------------------------
        heroStatus.Clear();

        // Base values come straight from heroInitData; the Clear above discards the previous
        // result first.
        heroStatus.AttackDamage = heroElement.heroInitData.AttackDamage;
        heroStatus.AbilityPower = heroElement.heroInitData.AbilityPower;
        heroStatus.HitPoint = heroElement.heroInitData.HitPoint;
        heroStatus.Armor = heroElement.heroInitData.Armor;
        heroStatus.Resistance = heroElement.heroInitData.Resistance;

        heroStatus.CriticalChance = heroElement.heroInitData.CriticalChance;
        heroStatus.CriticalDamage = heroElement.heroInitData.CriticalDamage;
        heroStatus.ArmorPenetration = heroElement.heroInitData.ArmorPenetration;
        heroStatus.ResistReduction = heroElement.heroInitData.ResistReduction;
        heroStatus.Dodge = heroElement.heroInitData.Dodge;

        heroStatus.HPRecovery = heroElement.heroInitData.HPRecovery;
        heroStatus.MPRecovery = heroElement.heroInitData.MPRecovery;
        heroStatus.HPSteal = heroElement.heroInitData.HPSteal;
        heroStatus.HPGrow = heroElement.heroInitData.HPGrow;

        heroStatus.Hit = heroElement.heroInitData.Hit;
        //-------------------------------------------------------

        StatData iGrow = heroElement.heroGrowData[m_iGrade];
        // The growth row is chosen by grade and scaled by levels beyond the first. Grow
        // AttackDamage 5 at level 10 adds 5*9 = 45, level 1 adds nothing, and level 0 skips the
        // block. heroGrowData must have an entry at index m_iGrade.
        if (m_iHeroLevel > 0) {
            //-------------------------------------------------------
            heroStatus.AttackDamage += iGrow.AttackDamage * (m_iHeroLevel - 1);
            heroStatus.AbilityPower += iGrow.AbilityPower * (m_iHeroLevel - 1);
            heroStatus.HitPoint += iGrow.HitPoint * (m_iHeroLevel - 1);
            heroStatus.Armor += iGrow.Armor * (m_iHeroLevel - 1);
            heroStatus.Resistance += iGrow.Resistance * (m_iHeroLevel - 1);

            heroStatus.CriticalChance += iGrow.CriticalChance * (m_iHeroLevel - 1);
            heroStatus.CriticalDamage += iGrow.CriticalDamage * (m_iHeroLevel - 1);
            heroStatus.ArmorPenetration += iGrow.ArmorPenetration * (m_iHeroLevel - 1);
            heroStatus.ResistReduction += iGrow.ResistReduction * (m_iHeroLevel - 1);
            heroStatus.Dodge += iGrow.Dodge * (m_iHeroLevel - 1);

            heroStatus.HPRecovery += iGrow.HPRecovery * (m_iHeroLevel - 1);
            heroStatus.MPRecovery += iGrow.MPRecovery * (m_iHeroLevel - 1);
            heroStatus.HPSteal += iGrow.HPSteal * (m_iHeroLevel - 1);
            heroStatus.HPGrow += iGrow.HPGrow * (m_iHeroLevel - 1);

            heroStatus.Hit += iGrow.Hit * (m_iHeroLevel - 1);
            //-------------------------------------------------------
        }

        // The ratio is the table value divided by 100. A table value of 30 gives 0.3, so a
        // reinforcementMaxData AttackDamage of 200 adds 60. heroUpgradeRatio needs an entry for
        // the upgrade count.
        if (m_iUpgrade > 0) {
            StatData iReinforce = heroElement.reinforcementMaxData;

            float upgradeRatio = EpicTales.s_Instance.m_protoDataMgr.heroUpgradeRatio[m_iUpgrade] / 100f;

            //-------------------------------------------------------
            heroStatus.AttackDamage += iReinforce.AttackDamage * upgradeRatio;
            heroStatus.AbilityPower += iReinforce.AbilityPower * upgradeRatio;
            heroStatus.HitPoint += iReinforce.HitPoint * upgradeRatio;
            heroStatus.Armor += iReinforce.Armor * upgradeRatio;
            heroStatus.Resistance += iReinforce.Resistance * upgradeRatio;

            heroStatus.CriticalChance += iReinforce.CriticalChance * upgradeRatio;
            heroStatus.CriticalDamage += iReinforce.CriticalDamage * upgradeRatio;
            heroStatus.ArmorPenetration += iReinforce.ArmorPenetration * upgradeRatio;
            heroStatus.ResistReduction += iReinforce.ResistReduction * upgradeRatio;
            heroStatus.Dodge += iReinforce.Dodge * upgradeRatio;

            heroStatus.HPRecovery += iReinforce.HPRecovery * upgradeRatio;
            heroStatus.MPRecovery += iReinforce.MPRecovery * upgradeRatio;
            heroStatus.HPSteal += iReinforce.HPSteal * upgradeRatio;
            heroStatus.HPGrow += iReinforce.HPGrow * upgradeRatio;

            heroStatus.Hit += iReinforce.Hit * upgradeRatio;
            //-------------------------------------------------------
        }

        if (m_iTraining > 0) {
            StatData iTraining = heroElement.heroTrainingData;

            int totalPoint = 0;
            // Training step i takes trainingList[(i-1)/5].Level, so steps 1–5 use entry 0 and
            // steps 6–10 use entry 1. With m_iTraining 7 and levels 1 and 2, totalPoint is 5*1 +
            // 2*2 = 9, which then multiplies every heroTrainingData stat.
            for (int i = 1; i < m_iTraining + 1; i++) {
                totalPoint += EpicTales.s_Instance.m_protoDataMgr.trainingList[(i - 1) / 5].Level;
            }
            float realTraining = totalPoint;

            //-------------------------------------------------------
            heroStatus.AttackDamage += iTraining.AttackDamage * realTraining;
            heroStatus.AbilityPower += iTraining.AbilityPower * realTraining;
            heroStatus.HitPoint += iTraining.HitPoint * realTraining;
            heroStatus.Armor += iTraining.Armor * realTraining;
            heroStatus.Resistance += iTraining.Resistance * realTraining;

            heroStatus.CriticalChance += iTraining.CriticalChance * realTraining;
            heroStatus.CriticalDamage += iTraining.CriticalDamage * realTraining;
            heroStatus.ArmorPenetration += iTraining.ArmorPenetration * realTraining;
            heroStatus.ResistReduction += iTraining.ResistReduction * realTraining;
            heroStatus.Dodge += iTraining.Dodge * realTraining;

            heroStatus.HPRecovery += iTraining.HPRecovery * realTraining;
            heroStatus.MPRecovery += iTraining.MPRecovery * realTraining;
            heroStatus.HPSteal += iTraining.HPSteal * realTraining;
            heroStatus.HPGrow += iTraining.HPGrow * realTraining;

            heroStatus.Hit += iTraining.Hit * realTraining;
            //-------------------------------------------------------
        }

        // Built at this point so gear, soul stones and affiliation percentages scale from level,
        // upgrade and training stats only, never from each other.
        heroOriginStatus = new ProtoAbility(heroStatus);

        // Equipment and soul stones are applied only when grade is above 0; at grade 0, heroStatus
        // equals the origin layers.
        if (m_iGrade > 0) {
            for (int iLoop = 0; iLoop < equipSlot.Length; iLoop++) {
                ProtoEquip equip = equipSlot[iLoop];
                if (equip == null)
                    continue;
                // Gear whose equipElement grade is 0 or below is skipped. Other gear recomputes
                // its own stats before its main, sub and option parts are added.
                if (equip.equipElement.EquipGrade <= 0)
                    continue;
                equip.SetUpdateEquipStat();

                this.heroStatus += equip.equipMainStatus;
                this.heroStatus += equip.equipSubStatus;
                this.heroStatus += equip.equipOptionStatus;
            }

            // Soul stones apply only to hero ids that have an entry in equipedSoulStone, keyed by
            // the id cast to short.
            if (EpicTales.s_Instance.IsHero(m_iVnum) && EpicTales.s_Instance.equipedSoulStone.ContainsKey((short)m_iVnum))
            {
                int[] iAffiliation = new int[9];
                ProtoOptionAbility optionAbility = new ProtoOptionAbility();
                optionAbility.Clear();
                SoulStoneElementDic soulStones = EpicTales.s_Instance.equipedSoulStone[(short)m_iVnum];
                // Socket keys 1 to 4 are checked, and a missing key is an empty socket. A stone's
                // subStatus goes straight into heroStatus, while mainStatus is pooled in
                // optionAbility and only its five flat and percentage pairs are used below.
                for (long iLoop = 1; iLoop < 5; iLoop++) {
                    if (soulStones.ContainsKey(iLoop)) {
                        ProtoSoulStone soulStone = soulStones[iLoop];
                        soulStone.SetUpdateSoulStoneStat();

                        this.heroStatus += soulStone.subStatus;
                        optionAbility += soulStone.mainStatus;

                        // Affiliation values 1–9 become indices 0–8 of iAffiliation, and values of
                        // 0 or below add nothing. Each stone can count toward two affiliations.
                        int affili1 = soulStone.soulStoneElement.Affiliation1 - 1;
                        if (affili1 >= 0)
                            iAffiliation[affili1] = iAffiliation[affili1] + 1;

                        int affili2 = soulStone.soulStoneElement.Affiliation2 - 1;
                        if (affili2 >= 0)
                            iAffiliation[affili2] = iAffiliation[affili2] + 1;
                    }
                }

                // Each of the five stats gets the pooled flat value plus a percentage of
                // heroOriginStatus. An origin AttackDamage of 400 with AttackDamagePer 10 adds 40.
                this.heroStatus.AttackDamage += optionAbility.AttackDamage;
                this.heroStatus.AttackDamage += ( heroOriginStatus.AttackDamage * ( optionAbility.AttackDamagePer / 100f ) );

                this.heroStatus.AbilityPower += optionAbility.AbilityPower;
                this.heroStatus.AbilityPower += ( heroOriginStatus.AbilityPower * ( optionAbility.AbilityPowerPer / 100f ) );

                this.heroStatus.HitPoint += optionAbility.HitPoint;
                this.heroStatus.HitPoint += ( heroOriginStatus.HitPoint * ( optionAbility.HitPointPer / 100f ) );

                this.heroStatus.Armor += optionAbility.Armor;
                this.heroStatus.Armor += ( heroOriginStatus.Armor * ( optionAbility.ArmorPer / 100f ) );

                this.heroStatus.Resistance += optionAbility.Resistance;
                this.heroStatus.Resistance += ( heroOriginStatus.Resistance * ( optionAbility.ResistancePer / 100f ) );

                // Scans the nine affiliation counters; soulStoneAffiliationElementDic is keyed by
                // index + 1, so it needs keys 1–9 for any counter that is reached.
                for (int iLoop = 0; iLoop < iAffiliation.Length; iLoop++) {
                    if (iAffiliation[iLoop] <= 0)
                        continue;

                    // Integer division turns counts into pairs: a count of 1 is skipped, 2 and 3
                    // give one pair, and 4 gives two. The bonus is AffiliationValue times the
                    // number of pairs.
                    if (iAffiliation[iLoop] % 2 == 0 || iAffiliation[iLoop] > 2) {
                        int count = iAffiliation[iLoop] / 2;
                        float value = (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[iLoop + 1].AffiliationValue * count);

                        // Value type 1 adds the bonus as a flat amount to the matching stat.
                        if (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[iLoop + 1].AffiliationValueType == 1) {
                            switch (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[iLoop + 1].AffiliationType) {
                                case eAbilityType.HitPoint:
                                    this.heroStatus.HitPoint += (value);
                                    break;
                                case eAbilityType.AttackDamage:
                                    this.heroStatus.AttackDamage += (value);
                                    break;
                                case eAbilityType.AbilityPower:
                                    this.heroStatus.AbilityPower += (value);
                                    break;
                                case eAbilityType.Armor:
                                    this.heroStatus.Armor += (value);
                                    break;
                                case eAbilityType.Resistance:
                                    this.heroStatus.Resistance += (value);
                                    break;
                                case eAbilityType.HPRecovery:
                                    this.heroStatus.HPRecovery += (value);
                                    break;
                                case eAbilityType.MPRecovery:
                                    this.heroStatus.MPRecovery += (value);
                                    break;
                                case eAbilityType.CriticalChance:
                                    this.heroStatus.CriticalChance += (value);
                                    break;
                                case eAbilityType.CriticalDamage:
                                    this.heroStatus.CriticalDamage += (value);
                                    break;
                                case eAbilityType.ArmorPenetration:
                                    this.heroStatus.ArmorPenetration += (value);
                                    break;
                                case eAbilityType.ResistReduction:
                                    this.heroStatus.ResistReduction += (value);
                                    break;
                                case eAbilityType.Dodge:
                                    this.heroStatus.Dodge += (value);
                                    break;
                                case eAbilityType.HPSteal:
                                    this.heroStatus.HPSteal += (value);
                                    break;
                                case eAbilityType.HPGrow:
                                    this.heroStatus.HPGrow += (value);
                                    break;
                                case eAbilityType.Hit:
                                    this.heroStatus.Hit += (value);
                                    break;
                                // Ability types not listed add nothing.
                                default:
                                    break;
                            }
                        }
                        else {
                            // Any other value type treats the bonus as a percent of
                            // heroOriginStatus. A value of 10 on an origin HitPoint of 2000 adds
                            // 200.
                            switch (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[iLoop + 1].AffiliationType) {
                                case eAbilityType.HitPoint:
                                    this.heroStatus.HitPoint += (this.heroOriginStatus.HitPoint * ((value / 100f)));
                                    break;
                                case eAbilityType.AttackDamage:
                                    this.heroStatus.AttackDamage += (this.heroOriginStatus.AttackDamage * ((value / 100f)));
                                    break;
                                case eAbilityType.AbilityPower:
                                    this.heroStatus.AbilityPower += (this.heroOriginStatus.AbilityPower * ((value / 100f)));
                                    break;
                                case eAbilityType.Armor:
                                    this.heroStatus.Armor += (this.heroOriginStatus.Armor * ((value / 100f)));
                                    break;
                                case eAbilityType.Resistance:
                                    this.heroStatus.Resistance += (this.heroOriginStatus.Resistance * ((value / 100f)));
                                    break;
                                case eAbilityType.HPRecovery:
                                    this.heroStatus.HPRecovery += (this.heroOriginStatus.HPRecovery * ((value / 100f)));
                                    break;
                                case eAbilityType.MPRecovery:
                                    this.heroStatus.MPRecovery += (this.heroOriginStatus.MPRecovery * ((value / 100f)));
                                    break;
                                case eAbilityType.CriticalChance:
                                    this.heroStatus.CriticalChance += (this.heroOriginStatus.CriticalChance * ((value / 100f)));
                                    break;
                                case eAbilityType.CriticalDamage:
                                    this.heroStatus.CriticalDamage += (this.heroOriginStatus.CriticalDamage * ((value / 100f)));
                                    break;
                                case eAbilityType.ArmorPenetration:
                                    this.heroStatus.ArmorPenetration += (this.heroOriginStatus.ArmorPenetration * ((value / 100f)));
                                    break;
                                case eAbilityType.ResistReduction:
                                    this.heroStatus.ResistReduction += (this.heroOriginStatus.ResistReduction * ((value / 100f)));
                                    break;
                                case eAbilityType.Dodge:
                                    this.heroStatus.Dodge += (this.heroOriginStatus.Dodge * ((value / 100f)));
                                    break;
                                case eAbilityType.HPSteal:
                                    this.heroStatus.HPSteal += (this.heroOriginStatus.HPSteal * ((value / 100f)));
                                    break;
                                case eAbilityType.HPGrow:
                                    this.heroStatus.HPGrow += (this.heroOriginStatus.HPGrow * ((value / 100f)));
                                    break;
                                case eAbilityType.Hit:
                                    this.heroStatus.Hit += (this.heroOriginStatus.Hit * ((value / 100f)));
                                    break;
                                // Ability types not listed add nothing here either.
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        // Hero에 장착된 SoulStone에 의한 Hero 능력치가 더해진 이후, heroAddStatus를 계산한다.
        heroAddStatus = heroStatus - heroOriginStatus;

        //천부적 소질
        heroStatus.CriticalDamage = ((this.heroOriginStatus.AttackDamage * 0.5f) + this.heroOriginStatus.CriticalDamage) + ((this.heroAddStatus.AttackDamage * 0.5f) + this.heroAddStatus.CriticalDamage);

        // Runs last so the score uses the finished heroStatus. The line above replaces
        // CriticalDamage with half of origin plus added AttackDamage, plus origin and added
        // CriticalDamage: origin AttackDamage 400, CriticalDamage 50, added 100 and 10 give 200 +
        // 50 + 50 + 10 = 310.
        GetBattlePower();
    }

    /// <summary>
    /// Hero Status 에서 강화, 레벨업에 따른 능력치 상승은 제외하고 가져옴 흡수령에서 사용
    /// </summary>
    /// <returns></returns>
    public ProtoAbility getNoAddValue() {
        //-------------------------------------------------------
        ProtoAbility noAbility = new ProtoAbility();
        //-------------------------------------------------------
        //강화와 레벨업에 따른 능력치 상승은 제외하고 계산함
        //-------------------------------------------------------
        ProtoAbility AddValue = new ProtoAbility();
        // Growth here uses the row one grade below the current one, and only when grade is above
        // 0. At grade 0, AddValue stays as constructed.
        if (m_iGrade > 0) {
            StatData iGrow = heroElement.heroGrowData[m_iGrade - 1];

            if ( m_iHeroLevel > 0 ) {
                //-------------------------------------------------------
                AddValue.AttackDamage += iGrow.AttackDamage * ( m_iHeroLevel - 1 );
                AddValue.AbilityPower += iGrow.AbilityPower * ( m_iHeroLevel - 1 );
                AddValue.HitPoint += iGrow.HitPoint * ( m_iHeroLevel - 1 );
                AddValue.Armor += iGrow.Armor * ( m_iHeroLevel - 1 );
                AddValue.Resistance += iGrow.Resistance * ( m_iHeroLevel - 1 );

                AddValue.CriticalChance += iGrow.CriticalChance * ( m_iHeroLevel - 1 );
                AddValue.CriticalDamage += iGrow.CriticalDamage * ( m_iHeroLevel - 1 );
                AddValue.ArmorPenetration += iGrow.ArmorPenetration * ( m_iHeroLevel - 1 );
                AddValue.ResistReduction += iGrow.ResistReduction * ( m_iHeroLevel - 1 );
                AddValue.Dodge += iGrow.Dodge * ( m_iHeroLevel - 1 );

                AddValue.HPRecovery += iGrow.HPRecovery * ( m_iHeroLevel - 1 );
                AddValue.MPRecovery += iGrow.MPRecovery * ( m_iHeroLevel - 1 );
                AddValue.HPSteal += iGrow.HPSteal * ( m_iHeroLevel - 1 );
                AddValue.HPGrow += iGrow.HPGrow * ( m_iHeroLevel - 1 );

                AddValue.Hit += iGrow.Hit * ( m_iHeroLevel - 1 );
                //-------------------------------------------------------
            }
        }

        // The result is heroStatus minus AddheroStatus plus that growth, so heroStatus must
        // already be computed when this is called.
        noAbility = heroStatus - AddheroStatus + AddValue;
        return noAbility;
    }

    /// <summary>
    /// 해당하는 스킬을 가져옴
    /// </summary>
    public ProtoSkill GetSkill(eSkillType skillType) {
        // Returns the first non-null slot whose type matches, or null when none does.
        for (int iLoop = 0; iLoop < skillSlot.Length; iLoop++) {
            if (skillSlot[iLoop] == null)
                continue;
            if (skillSlot[iLoop].m_eSkillType == skillType) {
                return skillSlot[iLoop];
            }
        }
        return null;
    }

    /// <summary>
    /// 해당하는 스킬의 id를 가져옴
    /// </summary>
    public int GetSkillIndex(eSkillType skillType) {
        // Scans the same way and returns the slot index 0–4, or -1 when no slot matches.
        for (int iLoop = 0; iLoop < skillSlot.Length; iLoop++) {
            if (skillSlot[iLoop] == null) { continue; }
            if (skillSlot[iLoop].m_eSkillType == skillType) {
                return iLoop;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the learnSkill flag of the first matching slot; a missing skill reads as not
    /// learned.
    /// </summary>
    public bool GetSkillLearned(eSkillType skillType) {
        for (int iLoop = 0; iLoop < skillSlot.Length; iLoop++) {
            if (skillSlot[iLoop] == null)
                continue;
            if (skillSlot[iLoop].m_eSkillType == skillType) {
                return skillSlot[iLoop].learnSkill;
            }
        }
        return false;
    }

    /// <summary>
    /// 소환수 최대 레벨 ( 진화횟수에 따라 )
    /// </summary>
    /// <returns></returns>
    public int GetSummonRealMaxLevel() {
        // Grades 1–5 cap at 20 per grade, so grade 3 gives 60. Grade 6, grade 0, negative grades
        // and grades above 6 all get Const.c_iMaxSummonLevel.
        if (m_iGrade == 1) { return 20; }
        else if (m_iGrade == 2) { return 40; }
        else if (m_iGrade == 3) { return 60; }
        else if (m_iGrade == 4) { return 80; }
        else if (m_iGrade == 5) { return 100; }
        else if (m_iGrade == 6) { return Const.c_iMaxSummonLevel; }

        return Const.c_iMaxSummonLevel;
    }

    /// <summary>
    /// Uses the same table as GetSummonRealMaxLevel.
    /// </summary>
    public int GetUISummonRealMaxLevel() {
        if (m_iGrade == 1) { return 20; }
        else if (m_iGrade == 2) { return 40; }
        else if (m_iGrade == 3) { return 60; }
        else if (m_iGrade == 4) { return 80; }
        else if (m_iGrade == 5) { return 100; }
        else if (m_iGrade == 6) { return Const.c_iMaxSummonLevel; }
        return Const.c_iMaxSummonLevel;
    }

    public int GetRealMaxLevel() {
        // Ten levels per grade plus ten: grade 0 caps at 10 and grade 3 at 40. AddHeroExp stops at
        // this value.
        return m_iGrade * 10 + 10;
    }

    public int GetUIRealMaxLevel() {
        return m_iGrade * 10 + 10;
    }

    public int GetTranscendencMaxLevel() {
        // Adds four levels per transcendence to the base cap; two transcendences add 8.
        int maxLevel = Const.c_iMaxHeroLevel + (m_iTranscendence * 4);
        return maxLevel;
    }

    public bool IsTranscendence() {
        // True only when level has reached Const.c_iMaxHeroLevel, grade is 5 or more, and
        // absorption has been used at least once.
        if (m_iHeroLevel >= Const.c_iMaxHeroLevel && m_iGrade >= 5 && m_iAbsorption >= 1)
            return true;
        else
            return false;
    }

    public bool IsAbsorption() {
        // Below grade 6, absorption is allowed until its first use; at grade 6, up to five uses;
        // above grade 6, never.
        if (m_iGrade < 6 && m_iAbsorption < 1) { return true; }
        else if (m_iGrade == 6 && m_iAbsorption < 5) { return true; }
        else { return false; }
    }

    /// <summary>
    /// Adds the gained exp, then levels up while the stored exp covers the next level's
    /// requirement, carrying the remainder each time.
    /// </summary>
    public eExpType AddHeroExp(int iExp) {
        eExpType result = eExpType.None;

        //--------------------------------
        this.m_iHeroExp += iExp;
        int maxExp = 0;
        // The requirement list is chosen by rank and indexed by the level being reached, so it
        // needs entries up to the cap.
        List<int> levelList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_eHeroRank + 2].level);
        while (true) {
            // Reaching the cap zeroes exp and returns MaxLevel, even if levels were already gained
            // earlier in the same call.
            if (this.m_iHeroLevel == GetRealMaxLevel()) {
                m_iHeroExp = 0;
                return eExpType.MaxLevel;
            }

            int heroLevel = this.m_iHeroLevel + 1;

            // With level 5, exp 0, a gain of 250, levelList[6] of 100 and [7] of 200: the first
            // pass levels to 6 with 150 left, and the second pass breaks because 150 < 200,
            // returning LevelUp.
            maxExp = levelList[heroLevel];
            if (this.m_iHeroExp >= maxExp) {
                // Goes through the m_iHeroLevel setter, so stats are rebuilt once for every level
                // gained.
                this.m_iHeroLevel = this.m_iHeroLevel + 1; //LevelUp
                this.m_iHeroExp -= maxExp; //Exp Reset
                result = eExpType.LevelUp;
            }
            else { break; }
        }
        //--------------------------------

        return result;
    }

    /// <summary>
    /// Runs the same loop on mi_UIHeroLevel and mi_UIHeroExp, reseeded from the real values on each
    /// call. No setter runs, so real level, exp and stats stay untouched; the cap comes from
    /// GetUIRealMaxLevel.
    /// </summary>
    public eExpType UIAddHeroExp(int iExp) {
        eExpType result = eExpType.None;

        mi_UIHeroExp = m_iHeroExp;
        mi_UIHeroLevel = m_iHeroLevel;

        //--------------------------------
        this.mi_UIHeroExp += iExp;
        int maxExp = 0;
        List<int> levelList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_eHeroRank + 2].level);
        while (true) {
            if (this.mi_UIHeroLevel == GetUIRealMaxLevel()) {
                mi_UIHeroExp = 0;
                return eExpType.MaxLevel;
            }

            int heroLevel = mi_UIHeroLevel + 1;

            maxExp = levelList[heroLevel];
            if (this.mi_UIHeroExp >= maxExp) {
                this.mi_UIHeroLevel = this.mi_UIHeroLevel + 1; //LevelUp
                this.mi_UIHeroExp -= maxExp; //Exp Reset
                result = eExpType.LevelUp;
            }
            else { break; }
        }
        //--------------------------------

        return result;
    }

    public eCharType IsCharType() {
        // A null heroElement, as the constructor leaves it for ids 1001–1999, gives None before
        // any id check.
        if (heroElement == null) {
            return eCharType.None;
        }

        // The hero check comes first; otherwise ids 1001–1999 are summons, ids 3000 and above are
        // monsters, and anything else is None.
        if (EpicTales.s_Instance.IsHero(heroElement.heroID))
            return eCharType.Hero;

        if (heroElement.heroID > 1000 && heroElement.heroID < 2000)
            return eCharType.Summon;

        if (heroElement.heroID >= 3000)
            return eCharType.Monster;

        return eCharType.None;
    }

    public int GetBattlePower() {
        float battlePower = 0;

        // Weighted sum of heroStatus: a HitPoint of 5000 contributes 400 and an AttackDamage of
        // 300 contributes 270. HPRecovery, MPRecovery, HPSteal and HPGrow contribute nothing.
        battlePower += (this.heroStatus.HitPoint * 0.08f);
        battlePower += (this.heroStatus.AttackDamage * 0.9f);
        battlePower += (this.heroStatus.AbilityPower * 0.7f);
        battlePower += (this.heroStatus.Armor * 0.8f);
        battlePower += (this.heroStatus.Resistance * 0.6f);

        battlePower += (this.heroStatus.CriticalChance * 0.4f);
        battlePower += (this.heroStatus.CriticalDamage * 0.2f);
        battlePower += (this.heroStatus.ArmorPenetration * 0.4f);
        battlePower += (this.heroStatus.ResistReduction * 0.35f);
        battlePower += (this.heroStatus.Dodge * 0.3f);

        battlePower += (this.heroStatus.Hit * 0.3f);


        int iReqLevelValue = 0;
        // For heroes with grade above 0, each non-null skill slot whose m_iVnum is below
        // m_iUpgrade adds three times its m_arrSkillReqLevel entry at that skill's current level.
        if (IsCharType() == eCharType.Hero && m_iGrade > 0) {
            if (this.skillSlot[0] != null && this.m_iUpgrade > this.skillSlot[0].m_iVnum)
                iReqLevelValue += this.skillSlot[0].m_arrSkillReqLevel[this.skillSlot[0].m_iLevel] * 3;
            if (this.skillSlot[1] != null && this.m_iUpgrade > this.skillSlot[1].m_iVnum)
                iReqLevelValue += this.skillSlot[1].m_arrSkillReqLevel[this.skillSlot[1].m_iLevel] * 3;
            if (this.skillSlot[2] != null && this.m_iUpgrade > this.skillSlot[2].m_iVnum)
                iReqLevelValue += this.skillSlot[2].m_arrSkillReqLevel[this.skillSlot[2].m_iLevel] * 3;
            if (this.skillSlot[3] != null && this.m_iUpgrade > this.skillSlot[3].m_iVnum)
                iReqLevelValue += this.skillSlot[3].m_arrSkillReqLevel[this.skillSlot[3].m_iLevel] * 3;
            if (this.skillSlot[4] != null && this.m_iUpgrade > this.skillSlot[4].m_iVnum)
                iReqLevelValue += this.skillSlot[4].m_arrSkillReqLevel[this.skillSlot[4].m_iLevel] * 3;
        }

        battlePower += iReqLevelValue;

        // The cast truncates toward zero. The result is stored as well as returned, so calling
        // this from SetUpdateCharStat refreshes m_iBattlePower as a side effect.
        m_iBattlePower = (int)battlePower;
        return m_iBattlePower;
    }
}
