/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) of the production menu.
/// </summary>
public enum TUTORIAL_INDEX
{
    FACILITY = 40,
}
