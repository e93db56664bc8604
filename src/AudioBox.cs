/// <summary>
/// Names for UI sound indices that AudioBoxMgr.PlayUISound takes.
/// </summary>
public static class AudioBox
{
    /// <summary>UI sounds played by name; each value is an index into the UI sound list.</summary>
    public enum eUISOUND_LIST
    {
        MINE_CLICK = 28,
        MINE_FINISH_ROCK = 29,
        POPUP_OPEN = 30,
    }
}
