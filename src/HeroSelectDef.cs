/// <summary>
/// Hero list order by armor, highest first.
/// </summary>
public class HeroSelectDef : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.heroStatus.Armor.CompareTo(x.heroStatus.Armor);
    }
}
