/// <summary>
/// Hero list order by rank (rarity), highest first.
/// </summary>
public class HeroSelectRare : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.m_eHeroRank.CompareTo(x.m_eHeroRank);
    }
}
