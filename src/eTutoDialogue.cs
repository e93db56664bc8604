/// <summary>
/// Dialogue numbers (EpicTales.TutoDialogue) the opening tutorial plays between its steps.
/// AwakeningAfter is dialogue 30, after which the tutorial end popup opens.
/// </summary>
public static class eTutoDialogue
{
    public const int AchievementMenuAfter = 22;
    public const int HeroPlaceMenu = 23;
    public const int ReinforcementPopup = 24;
    public const int StageRight1Select = 25;
    public const int GradeUp = 28;
    public const int AwakeningAfter = 30;
}
