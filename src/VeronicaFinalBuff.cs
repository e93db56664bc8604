/*
 * Buff for Veronica's final skill. While it lasts it raises attack and speeds up attacks, ties the
 * target's mana to the time left, and forces every other buff off the target. It uses two effects
 * from BuffEffGroup0: entry 0 is the base effect and entry 1 is a sword aura on its own bone.
 * CastBuffTo changes the target's attack speed, and DeleteBuff gives back the same amount.
 */
using UnityEngine;

[System.Serializable]
public class VeronicaFinalBuff : VFXBuffAttribute
                                   , iAttackCalculate
                                   , iAttackSpeed
{
    GameObject swordAuraVfx;
    GameObject swordAuraVfxResource;
    Transform swordAuraBone;

    /// <summary>
    /// Amount taken off fAddAttackSpeed when cast and added back in DeleteBuff, so the two calls
    /// cancel out.
    /// </summary>
    float incAttackSpeed;
    float attackAmount;

    //***********************************//
    //생성자============================//
    //***********************************//
    protected VeronicaFinalBuff(ProtoSkill _skill, CharObj _Caster, CharObj _effectedTarget, float _criticalRate)
        : base(_skill, _Caster, _effectedTarget)
    {

        // vfxLifeTime -1 keeps the effect from expiring on a timer; it lasts until the buff is
        // removed.
        vfxLifeTime = -1;
        VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
        liveVfxBone = _skill.effectPlayer.BuffEffGroup0[0].bone;
        swordAuraVfxResource = _skill.effectPlayer.BuffEffGroup0[1].preResource; 
        swordAuraBone = _skill.effectPlayer.BuffEffGroup0[1].bone;
        isShowOnWorldPos = true;
        lifeTime = buffData.mf_Value3;


        deadlyVfxLifeTime = -1;

        isPermanent = false;

        //공격속도 가감
        if (buffData.mf_Value2 >= 0)
        {
            // Example: m_fAttackSpeed 2.0 gives incAttackSpeed 1.7. When mf_Value2 is negative,
            // incAttackSpeed stays 0, so DeleteBuff restores nothing.
            float maxAttribute = 0.85f;
            //범위 내의 동작속도 획득
            incAttackSpeed =
                effectedTarget.baseObj.m_fAttackSpeed * maxAttribute;
        }
        else
        {
            DBG.LogError("Veronica final value2 is 0");
        }

        // Critical rate is a percentage that scales the attack bonus, e.g. mf_Value1 50 with rate
        // 20 gives 50 × 1.2 = 60.
        if (_criticalRate == 0)
        {
            attackAmount = buffData.mf_Value1;
        }
        else
        {
            attackAmount = buffData.mf_Value1 * (1 + _criticalRate / 100);
        }
    }




    int _index = 1;
    public int BuffIndex { get { return _index; } }

    //static func//
    public static VeronicaFinalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRate)
    {
        if (effectedTarget == null
          || effectedTarget.IsDead())
            return null;

        VeronicaFinalBuff newVeronicaFinalBuff = new VeronicaFinalBuff(skill, buffCaster, effectedTarget, criticalRate);
        if (BuffCastChecker.IsDeniedCastBuff(newVeronicaFinalBuff,effectedTarget))
            return null;

        // Same condition as in the constructor, so the speed is changed only when incAttackSpeed
        // was computed. ClearAttackDelay lets the new speed take effect at once.
        if (newVeronicaFinalBuff.buffData.mf_Value2 >= 0)
        {
            //최대치를 뺀 동작속도 적용
            effectedTarget.fAddAttackSpeed -=
                newVeronicaFinalBuff.incAttackSpeed;

            effectedTarget.ClearAttackDelay();
        }
        //기존 버프들 제거
        for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
        {
            effectedTarget.buffAttrList[i].ReleaseBuff();
        }

        effectedTarget.buffAttrList.Clear();
        effectedTarget.AddBuffAttr(newVeronicaFinalBuff);
        newVeronicaFinalBuff.OnDrawBuff();


        BuffMgr casterBuffMgr = effectedTarget.myBuff;
        if (casterBuffMgr != null)
        {
            // Registered with the target's BuffMgr as an attack calculator, which is how
            // CalcAttack's bonus reaches damage.
            casterBuffMgr.InjectNewBuff((iAttackCalculate)newVeronicaFinalBuff, newVeronicaFinalBuff.isDebuff);
        }


        return newVeronicaFinalBuff;
    }

    /// <summary>
    /// The sword aura spawns at swordAuraBone's position and is parented to it. It is destroyed in
    /// DeleteBuff, not on a timer.
    /// </summary>
    protected override GameObject OnDrawBuff()
    {
        //swordaura
        swordAuraVfx = Instantiate(swordAuraVfxResource, swordAuraBone.position, liveVfxRot) as GameObject;

        Fx_ParentDummy newDummy = swordAuraVfx.GetComponent<Fx_ParentDummy>();
        newDummy = newDummy ?? swordAuraVfx.AddComponent<Fx_ParentDummy>();
        if (swordAuraBone != null)
        {
            newDummy.ParentDummy = swordAuraBone;
        }
        newDummy.ParentObj = effectedTarget;
        newDummy.needRotation = isNeedRotation;
       
        return base.OnDrawBuff();
    }

    public void RemoveBuff()
    {
        ReleaseBuff();
    }

    //공격력 증가
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        return attackAmount;
    }

    override public void DeleteBuff()
    {
        //기존 공속으로 되돌림
        effectedTarget.fAddAttackSpeed += incAttackSpeed;

        if (swordAuraVfx != null)
        {
            DestroyObject(swordAuraVfx);
        }

        base.DeleteBuff();
    }

    /// <summary>
    /// Mana follows the time left, e.g. with 5 seconds left the target has half its max mana, and
    /// with 10 or more seconds it has at least all of it. The loop runs from the end down to index
    /// 1 and force-deletes every other buff added meanwhile; index 0 is not examined.
    /// </summary>
    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);

        effectedTarget.ManaPoint =
            effectedTarget.MaxManaPoint * (lifeTime / 10);


        if (effectedTarget.buffAttrList.Count > 1)
        {
            for (int i = effectedTarget.buffAttrList.Count - 1; i > 0; i--)
            {
                if(effectedTarget.buffAttrList[i] != this)
                {
                    effectedTarget.buffAttrList[i].ForceDeleteBuff();
                }
            }
        }
    }
}
