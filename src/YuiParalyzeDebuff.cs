/// <summary>
/// Paralysis debuff whose level comes from mf_Value2 and whose duration comes from mf_Value4.
/// CastBuffTo draws and attaches it only when both the crowd-control check and the dispel check
/// pass, and otherwise returns null.
/// </summary>
[System.Serializable]
class YuiParalyzeDebuff : ParalyzeAttr
{
    private YuiParalyzeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
        : base(_skill, _Caster, _attacedChar)
    {
        SetBuffLv(_skill, buffData.mf_Value2);
        this.isPermanent = false;
        lifeTime = buffData.mf_Value4;
    }

    public static YuiParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
    {
        YuiParalyzeDebuff newBuff = new YuiParalyzeDebuff(skill, caster, effectedChar);
        if (newBuff.CheckCrowdControlApply() && newBuff.CheckDispel())
        {
            newBuff.OnDrawBuff();
            effectedChar.AddBuffAttr(newBuff);
            return newBuff;
        }
        return null;
    }
}
