/// <summary>
/// Fixed game limits.
/// </summary>
public static class Const
{
    /// <summary>Highest lord level (the last level-up reward step is at 100).</summary>
    public const int c_iMaxLordLevel = 100;
    /// <summary>Level cap of a grade 6 hero (grade * 10 + 10) and the base of the transcendence cap.</summary>
    public const int c_iMaxHeroLevel = 70;
    /// <summary>Level cap of a grade 6 summon (grades 1 to 5 cap at 20 per grade).</summary>
    public const int c_iMaxSummonLevel = 120;
}
