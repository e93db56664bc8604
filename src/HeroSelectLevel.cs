/// <summary>
/// Hero list order by level, highest first.
/// </summary>
public class HeroSelectLevel : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.m_iHeroLevel.CompareTo(x.m_iHeroLevel);
    }
}
