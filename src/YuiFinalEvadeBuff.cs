/*
 * Defines a 1.5-second evade buff. CastBuffTo attaches it to a living target and returns null when
 * the target is null or dead, or when BuffCastChecker denies it. The buff reports a dispel ratio
 * of 100 and does nothing after a dispel.
 */
using UnityEngine;

[System.Serializable]
public class YuiFinalEvadeBuff : iBuffAttribute, iBuff, iDispelCrowdControl
{
    private int _index = 1;

    protected YuiFinalEvadeBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {
        isPermanent = false;
        lifeTime = 1.5f;
    }
    public int BuffIndex { get { return _index; } }

    public static YuiFinalEvadeBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        YuiFinalEvadeBuff newBuff = new YuiFinalEvadeBuff(skill, buffCaster, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
            return null;
        effectedTarget.AddBuffAttr(newBuff);

        return newBuff;
    }

    public void AfterDispelAction()
    {
    }

    public float dispelRatio { get { return 100; } }
}
