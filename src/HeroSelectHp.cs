/// <summary>
/// Hero list order by hit points, highest first.
/// </summary>
public class HeroSelectHp : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.heroStatus.HitPoint.CompareTo(x.heroStatus.HitPoint);
    }
}
