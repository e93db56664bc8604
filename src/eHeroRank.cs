/// <summary>
/// Names of hero ranks (eRankType) as the party screens use them.
/// </summary>
public static class eHeroRank
{
    /// <summary>The first rank above normal; from it on a hero uses its fourth skill.</summary>
    public const eRankType heroic = eRankType.NORMAL_PLUS;
}
