/*
 * Permanent buff Veronica casts on herself. It gives extra armor against Spirit-race attackers and
 * extra attack against Spirit-race targets, taken from mf_Value1 and mf_Value2. Unlike
 * VanDarkPersonalBuff, CastBuffTo does not ask BuffCastChecker before adding it.
 */
using UnityEngine;

[System.Serializable]
public class VeronicaPersonalBuff : iBuffAttribute
                                    , iArmorCalculate
                                    ,iSubAttackCalculate
{
    //***********************************//
    //생성자============================//
    //***********************************//
    
    

    protected VeronicaPersonalBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {
        isPermanent = true;
    }

    int _index = 1;
    public int BuffIndex { get { return _index; } }
 
    //static func//
    public static VeronicaPersonalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null
            || effectedTarget.IsDead())
            return null;

        VeronicaPersonalBuff tmpBuff = new VeronicaPersonalBuff(skill, buffCaster, effectedTarget);

        effectedTarget.AddBuffAttr(tmpBuff);
           
        return tmpBuff;
    }
    //static func// 

    #region iArmorCalculate 구현
    public float CalcArmor(CharObj attacker, float armorVal)
    {
        // Returns only the bonus, mf_Value1 against a Spirit attacker and otherwise 0; armorVal is
        // not read.
        if(attacker.baseObj.m_eHeroRace == eHeroRace.Spirit)
        {
            return buffData.mf_Value1;
        }

        return 0f;
    }
    #endregion

    #region iSubAttackCalculate 구현

    public float CalcAttack(CharObj hitTarget, float attack)
    {
        // mf_Value2 when the target is Spirit, otherwise 0; the attack argument is not read.
        if (hitTarget.baseObj.m_eHeroRace == eHeroRace.Spirit)
        {
            return buffData.mf_Value2;
        }

        return 0f;
    }
    #endregion

}
