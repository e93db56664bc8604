/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) of the hero place screen.
/// </summary>
public static class TutorialName_e
{
    /// <summary>Hero upgrade (limit break) step of the opening tutorial.</summary>
    public const int Right_3 = 8;
    public const int TutorialHeroPlaceEnable = 46;
    public const int TutorialHeroPlaceSoliInfo = 47;
}
