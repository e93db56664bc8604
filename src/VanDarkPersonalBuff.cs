/*
 * Permanent buff that VanDarkObj casts on itself. It gives extra armor against Devil-race
 * attackers and extra attack against Devil-race targets, taken from mf_Value1 and mf_Value2.
 */
using UnityEngine;

[System.Serializable]
public class VanDarkPersonalBuff : iBuffAttribute
                                   , iArmorCalculate
                                   , iSubAttackCalculate
{
    //***********************************//
    //생성자============================//
    //***********************************//
    protected VanDarkPersonalBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {
        isPermanent = true;
    }

    int _index = 1;
    public int BuffIndex { get { return _index; } }


    //static func//
    public static VanDarkPersonalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null
            || effectedTarget.IsDead())
            return null;

        VanDarkPersonalBuff tmpBuff = new VanDarkPersonalBuff(skill, buffCaster, effectedTarget);

        // BuffCastChecker can refuse the buff; only when it does not is the buff added to the
        // target's list.
        if (BuffCastChecker.IsDeniedCastBuff(tmpBuff, effectedTarget))
            return null;
        else
        {
            effectedTarget.AddBuffAttr(tmpBuff);

            return tmpBuff;
        }
    }
    //static func// 
    #region  iArmorCalculate 구현

    public float CalcArmor(CharObj attacker, float armorVal)
    {
        if (attacker.baseObj.m_eHeroRace == eHeroRace.Devil)
        {
            return buffData.mf_Value1;
        }

        return 0f;

    }
    #endregion

    #region iSubAttackCalculate 구현

    /// <summary>
    /// Same pattern for attack: mf_Value2 against Devil targets, otherwise 0. The attack argument
    /// is not read.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        if (hitTarget.baseObj.m_eHeroRace == eHeroRace.Devil)
        {
            return buffData.mf_Value2;
        }

        return 0f;
    }
    #endregion





}
