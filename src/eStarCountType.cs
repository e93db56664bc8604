/// <summary>
/// Names of eAdventureClear results (EpicTales.GetAdventureClear) as the item source cells use them.
/// </summary>
public static class eStarCountType
{
    /// <summary>The stage can be played and has not been cleared out yet.</summary>
    public const eAdventureClear Empty = eAdventureClear.None;
}
