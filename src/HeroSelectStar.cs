/// <summary>
/// Hero list order by grade (stars), highest first.
/// </summary>
public class HeroSelectStar : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.m_iGrade.CompareTo(x.m_iGrade);
    }
}
