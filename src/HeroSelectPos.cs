/// <summary>
/// Hero list order by battle position: front, center, rear, free.
/// </summary>
public class HeroSelectPos : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return x.m_eBattlePosition.CompareTo(y.m_eBattlePosition);
    }
}
