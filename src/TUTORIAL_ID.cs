/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) of the production screens: the port.
/// </summary>
public enum TUTORIAL_ID
{
    PRODUCTION_2 = 16,
}
