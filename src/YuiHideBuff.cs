/*
 * Hides a character for a configured time. Casting adds the buff and switches the target to an
 * invisible skin, every update reasserts the hide and invincible flags, and DeleteBuff clears both
 * flags and restores the skin. Each update also runs CheckCancelState and releases the buff early
 * when every living ally is already deported, in a tornado or invincible. Shortly before the buff
 * ends, a smoke effect is spawned once on the target.
 */
using UnityEngine;

[System.Serializable]
public class YuiHideBuff : VFXBuffAttribute, iBuff, iCancelTrigger
{
    /// <summary>
    /// Guards BeforeReturnEffect so the smoke spawns only once per buff.
    /// </summary>
    private bool isRemoveInto = false;

    protected YuiHideBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        : base(_skill, _caster, _effectedTarget)
    {
        this.isPermanent = false;
        lifeTime = buffData.mf_Value3;
    }

    public new static YuiHideBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        YuiHideBuff newBuff = new YuiHideBuff(skill, buffCaster, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
            return null;

        effectedTarget.AddBuffAttr(newBuff);
        newBuff.OnDrawBuff();


        return newBuff;
    }

    protected override GameObject OnDrawBuff()
    {
        effectedTarget.SetInvisibleSkin(true, true);

        return null;
    }

    public override void DeleteBuff()
    {
        effectedTarget.yuiHide = false;
        effectedTarget.invincible = false;
        // Set before the skin is restored so UpdateTimeDelta stops re-setting yuiHide and
        // invincible afterwards.
        forceDestroy = true;
        effectedTarget.SetInvisibleSkin(false, true);

        base.DeleteBuff();
    }

    public bool CheckCancelState(bool isbNew)
    {
        // The count compares against living allies only, and only living allies add to
        // denyCount.
        var originalCharList = effectedTarget.GetAllyCharList();
        var denyCount = 0;
        var liveCount = 0;
        for (int i = 0; i < originalCharList.Count; i++)
        {
            var charObj = originalCharList[i];

            if (charObj == null || charObj.IsDead())
                continue;

            ++liveCount;

            if (charObj.IsDeportation == true || charObj.isTornado == true || charObj.invincible == true)
                ++denyCount;
        }

        var isNew = 0;

        if (isbNew == true)
            isNew = 1;

        if (denyCount <= 0)
            return true;

        // Example with isbNew false: if all 3 living allies are invincible, 3 >= 3 and the method
        // returns false, but with only 2 invincible it returns true. With isbNew true, 2 of 3
        // already returns false.
        if (denyCount + isNew >= liveCount) // + 1은 신규 버프(Hide)를 받아야 할 사람, 혹은 원래 그 사람
            return false;                               // 모두 죽었을 때나 자신만 대표로 은신이라면 false 리턴 아니라면 true 리턴

        return true;

    }
    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);

        if (effectedTarget != null && !effectedTarget.IsDead() && !forceDestroy)
        {
            effectedTarget.yuiHide = true;
            effectedTarget.invincible = true;
        }

        if (CheckCancelState(false) == false)
            ReleaseBuff();

        // Fires when lifeTime is above 0 and at most 0.3, so the smoke plays just before the hide
        // ends.
        if (!isRemoveInto && lifeTime > 0.0f && lifeTime <= 0.3f)
        {
            BeforeReturnEffect();
            isRemoveInto = true;
        }
    }

    protected void BeforeReturnEffect()
    {
        VfxResource = Resources.Load("Prefabs/Effect/Common/FX_Smoke_003") as GameObject;
        liveVfx = GameObject.Instantiate(VfxResource, effectedTarget.transform.position, liveVfxRot) as GameObject;
        Fx_ParentDummy parentDummy = liveVfx.GetComponent<Fx_ParentDummy>();
        if (parentDummy == null)
            parentDummy = liveVfx.AddComponent<Fx_ParentDummy>();
        parentDummy.ParentDummy = effectedTarget.transform;
        parentDummy.ParentObj = effectedTarget;
        parentDummy.needRotation = false;
        parentDummy.bFixedPosition = true;
        // The smoke object is destroyed one second after it is created, apart from the buff's own
        // removal.
        GameObject.Destroy(liveVfx, 1.0f);
    }
}
