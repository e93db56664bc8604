/// <summary>
/// Server events by number (EpicTales.IsEventPlaying): the event boss raid in its individual and
/// ranking forms.
/// </summary>
public static class PointEventType
{
    public const int EVENT_TYPE_BOSS_INDIVIDUAL = 2;
    public const int EVENT_TYPE_BOSS_RANKING = 3;
}
