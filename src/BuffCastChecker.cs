/// <summary>
/// Extension checks that refuse a debuff or buff for an inactive character, or for a summon whose
/// summon data disallows that kind of effect.
/// </summary>
public static class BuffCastChecker
{
    public static bool IsDeniedCastDebuff(this iDebuff lhd, CharObj obj)
    {
        if (!CharObj.IsActiveChar(obj))
        {
            return true;
        }
        if (obj.IsSummon() && !obj.summonData.bBadEffect)
        {
            return true;
        }
        return false;
    }

    public static bool IsDeniedCastBuff(this iBuff lhd, CharObj obj)
    {
        if (!CharObj.IsActiveChar(obj))
        {
            return true;
        }
        if (obj.IsSummon() && !obj.summonData.bGoodEffect)
        {
            return true;
        }
        return false;
    }
}
