/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) of the first adventure and abyss results.
/// </summary>
public enum eTutorialCheck
{
    FirstAdventure = 52,
    FirstAbyss = 53,
    StartAbyss = 54,
}
