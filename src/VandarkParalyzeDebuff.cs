/*
 * Paralyze debuff that VanDarkObj's AUTO2 puts on Devil-race targets. It lasts mf_Value2 seconds
 * at the level set from skillinfo.val[1], and it shows an effect that lasts exactly as long.
 * ReleaseBuff removes that effect before the base release.
 */
using UnityEngine;

[System.Serializable]
class VandarkParalyzeDebuff : ParalyzeAttr
{

    protected VandarkParalyzeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {

        // SetBuffLv runs before buffData is read, so lifeTime below comes from the level set here.
        SetBuffLv(_skill, _skill.skillinfo.val[1]);

        //지속시간 버프용 값으로 변경

        lifeTime =
        buffData.mf_Value2;

        // The effect lifetime copies the debuff duration, so OnDrawBuff schedules the effect to be
        // destroyed when the debuff ends.
        vfxLifeTime = lifeTime;


        isNeedRotation = false;

    }

    /// <summary>
    /// No null or dead check is done here; callers pass only active targets. The debuff is applied
    /// only if both the dispel check and the crowd control check pass, and its effect is drawn
    /// before it is added to the target.
    /// </summary>
    public static VandarkParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj Caster, CharObj effectedChar)
    {
        VandarkParalyzeDebuff newParalyzeAttribute = new VandarkParalyzeDebuff(skill, Caster, effectedChar);
        if (newParalyzeAttribute.CheckDispel()
       && newParalyzeAttribute.CheckCrowdControlApply())
        {
            newParalyzeAttribute.OnDrawBuff();
            effectedChar.AddBuffAttr(newParalyzeAttribute);

            return newParalyzeAttribute;
        }

        return null;
    }

    /// <summary>
    /// Loads the effect prefab on first use and returns null with nothing spawned if it is missing.
    /// The spawn point is one of three: the bone's world position when isShowOnWorldPos is set, a
    /// scaled position from the bone's local offset, or the target's position when there is no
    /// bone.
    /// </summary>
    protected override GameObject OnDrawBuff()
    {

        if (VfxResource == null)
        {
            VfxResource = Resources.Load("Prefabs/Effect/" + VFXPath) as GameObject;
        }

        if (VfxResource == null)
            return null;

        if (deadlyVfxResource == null)
        {
            deadlyVfxResource = Resources.Load("Prefabs/Effect/" + deadlyVfxPath) as GameObject;
        }

        if (liveVfxBone != null)
        {

            if (isShowOnWorldPos)
                liveVfx = Instantiate(VfxResource, liveVfxBone.position, liveVfxRot) as GameObject;
            else
                liveVfx = Instantiate(VfxResource,
                    effectedTarget.ShakeTransByLocalPos(liveVfxBone.localPosition),
                    liveVfxRot) as GameObject;
        }

        else
            liveVfx = Instantiate(VfxResource,
                effectedTarget.transform.position,
                liveVfxRot) as GameObject;


        // The Fx_ParentDummy makes the effect follow the bone, or the target's transform when
        // there is no bone.
        Fx_ParentDummy newDummy = liveVfx.GetComponent<Fx_ParentDummy>();
        newDummy = newDummy ?? liveVfx.AddComponent<Fx_ParentDummy>();
        if (liveVfxBone != null)
        {
            newDummy.ParentDummy = liveVfxBone;
        }
        else
        {
            newDummy.ParentDummy = effectedTarget.transform;
        }

        newDummy.ParentObj = effectedTarget;
        newDummy.needRotation = isNeedRotation;

        // A lifetime of 0 or less skips timed destruction, leaving removal to ReleaseBuff.
        if (vfxLifeTime > 0)
            DestroyObject(liveVfx, vfxLifeTime);


        base.OnDrawBuff();
        
        return liveVfx;
    }

    /// <summary>
    /// 속박관련 버프가 해제되지 않을 수 있으므로 오버라이딩
    /// </summary>
    public override void ReleaseBuff()
    {



        if (liveVfx != null)
        {
            UnityEngine.Object.Destroy(liveVfx);
        }

        base.ReleaseBuff();
    }

}
