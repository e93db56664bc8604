/// <summary>
/// Hero list order by battle power, highest first.
/// </summary>
public class HeroSelectPower : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.m_iBattlePower.CompareTo(x.m_iBattlePower);
    }
}
