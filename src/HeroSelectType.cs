/// <summary>
/// Hero list order by class in eHeroClass order.
/// </summary>
public class HeroSelectType : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return x.m_eHeroClass.CompareTo(y.m_eHeroClass);
    }
}
