/*
 * A permanent self-buff that adds maximum and current HP once and then restores a share of maximum
 * mana on a repeating tick.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CamiPersonalBuff : VFXBuffAttribute
{
    float tickTime;

    // Delta
    float currentTickTime;

    protected CamiPersonalBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        : base(_skill, _caster, _effectedTarget)
    {
        // Raises both max and current HP by Value1, so the added capacity arrives already filled.
        effectedTarget.MaxHp += buffData.mf_Value1;
        effectedTarget.Hp += buffData.mf_Value1;
        // Value2 is the tick interval, which currentTickTime counts up toward.
        tickTime = buffData.mf_Value2;

        VFXPath = "Common/FX_Mana";
        vfxLifeTime = 1.5f;
        isPermanent = true;
    }

    /// <summary>
    /// Adds the buff to a living target and returns it. A null or dead target gets nothing.
    /// </summary>
    static public CamiPersonalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        CamiPersonalBuff appliedBuff = new CamiPersonalBuff(skill, buffCaster, effectedTarget);
        effectedTarget.AddBuffAttr(appliedBuff);

        return appliedBuff;
    }

    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);

        currentTickTime += timeDelta;

        if (currentTickTime >= tickTime)
        {
            // At full mana the timer is not reset, so the check repeats every frame and fires as
            // soon as mana drops.
            if (Math.Abs(effectedTarget.ManaPoint - effectedTarget.MaxManaPoint) < Mathf.Epsilon)
            {
                return;
            }

            // The gain is Value3 percent of max mana. For example, 5 with a max of 200 gives 10.
            float manaVal = effectedTarget.MaxManaPoint * (buffData.mf_Value3 / 100f);
            effectedTarget.AddMana(manaVal);

            currentTickTime = 0f;
            OnDrawBuff();
        }
    }
}
