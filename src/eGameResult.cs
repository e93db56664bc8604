/// <summary>
/// Names of eAdventureClear results (EpicTales.GetAdventureClear) as the hero notices use them.
/// </summary>
public static class eGameResult
{
    /// <summary>The stage can be played.</summary>
    public const eAdventureClear GameResult_None = eAdventureClear.None;
}
