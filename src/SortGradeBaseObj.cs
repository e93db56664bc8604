/// <summary>
/// The default hero list order: owned heroes first, then by rank, grade and level, highest
/// first.
/// </summary>
public class SortGradeBaseObj : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        int result = y.m_eHeroRank.CompareTo(x.m_eHeroRank);
        if (result != 0) return result;
        result = y.m_iGrade.CompareTo(x.m_iGrade);
        if (result != 0) return result;
        return y.m_iHeroLevel.CompareTo(x.m_iHeroLevel);
    }
}
