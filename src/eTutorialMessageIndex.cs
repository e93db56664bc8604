/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) of the guild screens.
/// </summary>
public enum eTutorialMessageIndex
{
    clickNobilityBtn = 55,
}
