/*
 * Runs a character whose basic attack fires ghost swords as bullets from a shared shooter, whose
 * passive fires a volley at enemies, and who casts party and legend buffs. Start looks up five
 * sword models, their trail lines and their shoot bones under the character. It binds one return
 * callback per sword, shows the starting swords, casts the party buff and registers the passive
 * with the battle manager. SkillProcess fires sword 0 at the first target and each extra sword at
 * targets of the AUTO1 skill, hiding each sword as it leaves. The return callbacks decrement the
 * shared count xiaotianGhostSword. Outside battle, skills only play viewer effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class XiaotianObj : CharObj
{
    /// <summary>
    /// Counts the ghost swords in play. Start shows swords 0 to this value, the attack fires swords
    /// 1 to one less than this value, and each return callback decrements it.
    /// </summary>
    public int xiaotianGhostSword = 0;

    public BulletShooter passiveShooter;
    public GameObject[] xiaotianTrailObj = new GameObject[2];

    #region ghost sword
    GameObject[] ghostSword = new GameObject[5];
    GameObject[] ghostSwordLine = new GameObject[5];
    private Transform[] ghostSwordShootBone = new Transform[5];

    /// <summary>
    /// Holds one callback per sword, indexed like ghostSword. Each is assigned to the shooter's
    /// OnDestroy before that sword is fired.
    /// </summary>
    public BulletBase.VoidDelegate[] returnEvent = new BulletBase.VoidDelegate[5];
    #endregion

    public XiaotianObj()
    {
        
    }
    
    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;

        // Takes bones 1 to 5 by name and stores them at index i - 1. Each sword and its line start
        // hidden.
        for (int i = 1; i < 6; i++)
        {
            //유령 칼
            ghostSword[i - 1] = transform.FindChild("ShakeBone").FindChild("109_Xiaotian").FindChild("109_Xiaotian_wp0" + i.ToString()).gameObject;
            ghostSword[i - 1].SetActive(false);
            ghostSwordLine[i - 1] = transform.FindChild("ShakeBone").FindChild("109_Xiaotian").FindChild("line0" + i.ToString()).gameObject;
            ghostSwordLine[i - 1].SetActive(false);
            ghostSwordShootBone[i - 1] = transform.FindChild("ShakeBone").FindChild("109_Xiaotian").FindChild("b_wp0" + i.ToString());
        }

        returnEvent[0] = new BulletBase.VoidDelegate(ReturnGhostSword_1);
        returnEvent[1] = new BulletBase.VoidDelegate(ReturnGhostSword_2);
        returnEvent[2] = new BulletBase.VoidDelegate(ReturnGhostSword_3);
        returnEvent[3] = new BulletBase.VoidDelegate(ReturnGhostSword_4);
        returnEvent[4] = new BulletBase.VoidDelegate(ReturnGhostSword_5);

        // With the default count of 0, only sword 0 is shown. A count of n shows the first n + 1
        // swords.
        for (int i = 0; i < xiaotianGhostSword + 1; i++)
        {
            ghostSword[i].SetActive(true);
            ghostSwordLine[i].SetActive(true);
        }
        XiaotianLeader();

        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;

        // Hands the passive to the battle manager with the skill's configured time, for both
        // player and monster sides.
        if (skill != null && skill.learnSkill)
            BattleMgr.s_Instance.RegistXiaotian(IsPlayer(), this, skill.skillinfo.time);
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        bool bXiaotianLeader = true;

      

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooterComponent = null;
            // The flag stays true only when a shooter exists for this skill's shooter type. When
            // it stays true, only ATTACK is handled and EffectSkillProcess is skipped at the end.
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooterComponent))
                bXiaotianLeader = false;

            List<CharObj> healTarget = new List<CharObj>();
            List<CharObj> captivateList = new List<CharObj>();
            GetCaptivateList(ref healTarget, ref captivateList, skill.m_eSkillType);

            List<CharObj> list = new List<CharObj>(skill.objList);

            if (bXiaotianLeader)
            {
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        {
                            if (list.Count == 0)
                                return;

                            if (list[0] == null)
                                return;

                            shooterComponent.OnDestroy = returnEvent[0];

                            ghostSword[0].SetActive(false);
                            ghostSwordLine[0].SetActive(false);

                            //shooter bone을 직접 컨트롤한다
                            shooterComponent.shootBone = shooterComponent.attachBoneList[0];
                            // The aim point keeps the head's x and z but sets a fixed height: 1.5
                            // for dummy monsters and 0.5 otherwise.
                            Vector3 pos = list[0].headBone.position;
                            if (list[0].bDummyMon)
                                pos.y = 1.5f;
                            else
                                pos.y = 0.5f;

                            shooterComponent.freeAimPos = true;
                            shooterComponent.hitAlone = true;

                            shooterComponent.ShootBullet(this, pos, list, skill, SetAttackHit);

                            List<CharObj> xhit2 = new List<CharObj>();
                            // Each extra sword picks its target from the AUTO1 skill's hit list
                            // and falls back to the main target when that list is empty. A null
                            // first entry ends the whole attack.
                            for (int i = 1; i < xiaotianGhostSword; i++)
                            {
                                ProtoSkill autoskill = baseObj.GetSkill(eSkillType.AUTO1);
                                xhit2 = autoskill.GetHitPlayer(m_MainTarget, healTarget, captivateList);

                                if (xhit2.Count == 0)
                                    xhit2.Add(m_MainTarget);

                                if (xhit2[0] == null)
                                    return;
                                Vector3 pos2 = xhit2[0].headBone.position;
                                ghostSword[i].SetActive(false);
                                ghostSwordLine[i].SetActive(false);


                                shooterComponent.OnDestroy = returnEvent[i];

                                //shooter bone을 직접 컨트롤한다
                                shooterComponent.shootBone = shooterComponent.attachBoneList[i];

                                if (pos2.Equals(Vector3.zero))
                                {
                                    pos2 = xhit2[0].headBone.position;
                                }

                                // Unlike sword 0, the extra swords are lowered relative to the
                                // head. A head at y = 2.0 gives an aim height of 1.5, while dummy
                                // monsters get a fixed 1.5.
                                if (xhit2[0].bDummyMon)
                                    pos2.y = 1.5f;
                                else
                                    pos2.y -= 0.5f;

                                // Extra swords are fired with addManaActive off and use
                                // SetSkillHit as their hit handler instead of SetAttackHit.
                                shooterComponent.addManaActive = false;

                                shooterComponent.ShootBullet(this, pos2, autoskill.objList, autoskill, SetSkillHit);
                            }
                        }
                        break;
                }
            }
            else if (skill.m_eSkillType == eSkillType.ATTACK)
            {
                SetAttackHit(list, skill);
            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                // This branch runs when no shooter exists. A count of 4 or more returns early.
                // Otherwise the count is set to 5 and swords 1 to 4 are shown.
                if (xiaotianGhostSword >= 4)
                    return;

                xiaotianGhostSword = 5;
                for (int i = 1; i < xiaotianGhostSword; i++)
                {
                    ghostSword[i].SetActive(true);
                    ghostSwordLine[i].SetActive(true);
                }
            }
            else if (skill.m_eSkillType == eSkillType.AUTO2)
            {
                XiaotianLegendBuff.CastBuffTo(skill, this, this);
            }
            else
                SetSkillHit(list, skill);
        }
        else
        {

            BulletShooter shooterComponent = null;
            eShooterType eShooter = eShooterType.None;
            // The viewer path has no battle. Only AUTO2 and ATTACK map to a shooter, and any other
            // skill falls through to EffectSkillProcess.
            switch (skill.m_eSkillType)
            {
                case eSkillType.AUTO2:          eShooter = eShooterType.Auto2; break;
                case eSkillType.ATTACK:         eShooter = eShooterType.Attack; break;
                default: break;
            }

            if (shooterDic.TryGetValue(eShooter, out shooterComponent))
            {
                shooterComponent.ShootBulletInViewer(this);
            }
            else
                bXiaotianLeader = false;
        }

        if (bXiaotianLeader == false)
            EffectSkillProcess(skill, iEffectIdx);

    }
    public float XiaotianPassive()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);

        List<CharObj> list = new List<CharObj>(GetEnemyPlayerList());

        // In a dragon battle, one random enemy is targeted, which assumes the enemy list is not
        // empty.
        if (BattleMgr.IsDragonBattle())
        {
            CharObj target = list[UnityEngine.Random.Range(0, list.Count)];
            Vector3 pos = passiveShooter.transform.localPosition;

            target.ShotXiaotianPassive(this, skill, passiveShooter, pos);
        }
        else
        {
            int listCount = 0;

            // Otherwise the volley aims at living enemies of the Devil race. The loop stops at the
            // seventh match, so at most six are counted, and dummy monsters are counted but not
            // shot. The return value is the passive skill's configured time.
            for (int i = 0; i < list.Count; i++)
            {
                CharObj tempObj = list[i];

                if (tempObj == null || tempObj.IsDead() || tempObj.baseObj.m_eHeroRace != eHeroRace.Devil)
                    continue;
                listCount++;
                if (listCount > 6)
                    break;

                Vector3 pos = passiveShooter.transform.localPosition;

                if (!tempObj.bDummyMon)
                    tempObj.ShotXiaotianPassive(this, skill, passiveShooter, pos);
            }
        }

        return skill.skillinfo.time;
    }

    void XiaotianLeader()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || skill.learnSkill == false)
            return;

        List<CharObj> list = new List<CharObj>(GetAllyPlayerList());

        for (int i = 0; i < list.Count; i++)
        {
            CharObj tempObj = list[i];
            // The party buff is cast on every living ally, and the caster is not excluded by this
            // loop.
            if (tempObj == null || tempObj.IsDead())
                continue;

            XiaotianPartyBuff.CastBuffTo(skill, this, tempObj);
        }
    }

    /// <summary>
    /// The idx argument is ignored. Rotation only starts during a battle.
    /// </summary>
    private void OnRotation(int idx)
    {
        if (BattleMgr.s_Instance == null)
        {
            return;
        }

        StartCoroutine(RotateDir());
    }

    /// <summary>
    /// For 0.15 seconds of frame time, the character turns toward a point at x = 10 (or x = -10 for
    /// monsters) and y = 1. The value passed to RotateToDir grows by 5 each frame.
    /// </summary>
    IEnumerator RotateDir()
    {
        float totTime = 0.15f;
        float x = 10;

        if (IsMonster() == true)
            x *= -1;

        Vector3 dir = new Vector3(x, 1, transform.position.z) - transform.position;

        float stackTime = 0;

        while (totTime > 0)
        {
            stackTime += 5;
            RotateToDir(dir, stackTime);
            totTime -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Only the first callback shows its sword again. Every callback decrements the count.
    /// </summary>
    void ReturnGhostSword_1()
    {
        ghostSword[0].SetActive(true);
        ghostSwordLine[0].SetActive(true);
        xiaotianGhostSword--;
    }

    void ReturnGhostSword_2()
    {
        xiaotianGhostSword--;
    }

    void ReturnGhostSword_3()
    {
        xiaotianGhostSword--;
    }

    void ReturnGhostSword_4()
    {
        xiaotianGhostSword--;
    }

    void ReturnGhostSword_5()
    {
        xiaotianGhostSword--;
    }
    public override void OnNextRoundAwake()
    {
        base.OnNextRoundAwake();
        // The passive volley fires again at the start of every round after the first, when the
        // passive skill is learned.
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill != null && skill.learnSkill)
            XiaotianPassive();
    }
}

[Serializable]
public class XiaotianLegendBuff : VFXBuffAttribute, iAttackCalculate, iAttackSpeed, iBuff
{
    float incAttackSpeed;

    int _index = 1;

    /// <summary>
    /// Uses the first VFX entry from the skill's buff effect group when one exists, and a fixed
    /// resource path otherwise. The buff lasts 10 seconds.
    /// </summary>
    protected XiaotianLegendBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
            : base(_skill, _Caster, _attacedChar)
    {
        this.isPermanent = true;

        if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
        {
            this.VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            this.liveVfxBone = _skill.effectPlayer.transform;
        }
        else
        {
            this.VFXPath = "Skill/FX_014_Lycan_Skill_Auto_02";
            this.liveVfxBone = _skill.effectPlayer.transform;
        }

        this.lifeTime = 10;
        this.vfxLifeTime = 10;

        if (Mathf.Abs(buffData.mf_Value2) >= 0)
        {
            // The attack-speed change is a percentage of the base attack speed, subtracted from
            // fAddAttackSpeed. For example, a base of 1.0 with Value2 = 20 subtracts 0.2.
            // DeleteBuff adds the same amount back.
            incAttackSpeed = effectedTarget.baseObj.m_fAttackSpeed * (buffData.mf_Value2 / 100f);
            effectedTarget.fAddAttackSpeed -= incAttackSpeed;
        }
        else
            DBG.LogError("Xiaotian LegendBuff value2 is 0");
    }

    public int BuffIndex
    {
        get
        {
            return this._index;
        }
    }

    public static XiaotianLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        XiaotianLegendBuff buffInst = new XiaotianLegendBuff(skill, buffCaster, effectedTarget);

        // The constructor has already applied the attack-speed change, so a denied cast adds it
        // back before returning null.
        if (BuffCastChecker.IsDeniedCastBuff(buffInst, effectedTarget))
        {
            effectedTarget.fAddAttackSpeed += buffInst.incAttackSpeed;
            return null;
        }

        effectedTarget.AddBuffAttr(buffInst);
        buffInst.OnDrawBuff();

        BuffMgr buffMgr = effectedTarget.myBuff;
        if (buffMgr != null)
            buffMgr.InjectNewBuff(buffInst as iAttackCalculate, buffInst.isDebuff);

        return buffInst;
    }

    /// <summary>
    /// Returns Value1 whatever the hit target or incoming attack is.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        return buffData.mf_Value1;

    }

    public override void DeleteBuff()
    {
        effectedTarget.fAddAttackSpeed += incAttackSpeed;
        base.DeleteBuff();
    }
}

[Serializable]
class XiaotianPartyBuff : AllTypePartyBuff
{
    private XiaotianPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
    {

    }

    public static XiaotianPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        XiaotianPartyBuff buffInst = new XiaotianPartyBuff(skill, buffCaster, effectedTarget);

        // Works on the target's fCriticalChanceByParty field by reference. When the party
        // comparison fails, null is returned.
        if (!buffInst.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fCriticalChanceByParty))
            return null;

        return buffInst;
    }

}
