/// <summary>
/// Adventure chapters by map number (StageInfo.SetStageInfo's map index): the main story starts at
/// map 1001.
/// </summary>
public static class eStageChapterMode
{
    public const int Main = 1001;
}
