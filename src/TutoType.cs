/// <summary>
/// Tutorial bits (EpicTales.IsTutorial) named by content.
/// </summary>
public static class TutoType
{
    public const int heroStory = 44;
}
