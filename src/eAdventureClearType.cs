/// <summary>
/// Names of eAdventureClear results (EpicTales.GetAdventureClear) as the notice code uses them.
/// </summary>
public static class eAdventureClearType
{
    /// <summary>Nothing blocks the stage: it can be played.</summary>
    public const eAdventureClear NONE = eAdventureClear.None;
}
