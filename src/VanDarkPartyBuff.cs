/*
 * Party buff that VanDarkObj casts on allies. Whether it takes hold is decided by
 * CompareAfterApply on the target's fResistByParty value.
 */
using UnityEngine;

[System.Serializable]
public class VanDarkPartyBUff : HumanTypePartyBuff
{
    //***********************************//
    //생성자============================//
    //***********************************//
    protected VanDarkPartyBUff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {
    }

    int _index = 1;
    /// <summary>
    /// Always 1; no code shown here changes _index.
    /// </summary>
    public int BuffIndex { get { return _index; } }


    //static func//
    public static VanDarkPartyBUff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        // Null or dead targets get nothing, and callers receive null whenever the buff was not
        // applied.
        if (effectedTarget == null
           || effectedTarget.IsDead())
            return null;

        VanDarkPartyBUff newVanDarkParryBuff = new VanDarkPartyBUff(skill, buffCaster, effectedTarget);
        if (newVanDarkParryBuff.CompareAfterApply
        (skill, effectedTarget, ref effectedTarget.fResistByParty))
        {
            return newVanDarkParryBuff;
        }
        else
        {
            return null;
        }
    }

    //static func// 
}
