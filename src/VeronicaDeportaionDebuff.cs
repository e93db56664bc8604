/*
 * Deportation debuff that VeronicaObj's AUTO2 puts on Spirit-race targets. It is timed: mf_Value2
 * seconds at the level set from skillinfo.val[0].
 */
using UnityEngine;

class VeronicaDeportaionDebuff : DeportationAttr
{

    //***********************************//
    //생성자============================//
    //***********************************//

    public VeronicaDeportaionDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        : base(_skill, _caster, _attacedChar)
    {
        SetBuffLv(_skill, _skill.skillinfo.val[0]);

        isPermanent = false;
        lifeTime = buffData.mf_Value2;

    }

    //***********************************//
    //static func========================//
    //***********************************//
    public static VeronicaDeportaionDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null
        || effectedChar.IsDead())
            return null;

        VeronicaDeportaionDebuff newParalyzeAttribute = new VeronicaDeportaionDebuff
            (skill, buffCaster, effectedChar);
        // Crowd control is checked before dispel. Unlike the paralyze debuff, this one is added to
        // the target before its effect is drawn.
        if(newParalyzeAttribute.CheckCrowdControlApply()
        && newParalyzeAttribute.CheckDispel())
        {
            
            effectedChar.AddBuffAttr(newParalyzeAttribute);
            newParalyzeAttribute.OnDrawBuff();
            return newParalyzeAttribute;
        }

        return null;
    }
}
