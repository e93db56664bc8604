/// <summary>
/// Rank grades rise with value, so D is lowest and SS highest.
/// </summary>
public enum eRankType
{
    None = 0,
    Rank_D = 1,
    Rank_C = 2,
    Rank_B = 3,
    Rank_A = 4,
    Rank_S = 5,
    Rank_SS = 6,
    /// <summary>The first rank above normal.</summary>
    NORMAL_PLUS = Rank_C,
}
