/// <summary>
/// Hero list order by attack damage, highest first.
/// </summary>
public class HeroSelectAttack : HeroSelectCompare
{
    protected override int CompareKey(BaseObj x, BaseObj y)
    {
        return y.heroStatus.AttackDamage.CompareTo(x.heroStatus.AttackDamage);
    }
}
