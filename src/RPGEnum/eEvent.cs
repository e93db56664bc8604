namespace RPGEnum
{
    /// <summary>
    /// Server events by number (EpicTales.IsEventPlaying).
    /// </summary>
    public enum eEvent
    {
        ARENA = 0,
    }
}
