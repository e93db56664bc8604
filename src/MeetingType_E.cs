/// <summary>
/// How a guild holds its dinner (Guild.MeetingType): all together, or each member on their own.
/// </summary>
public enum MeetingType_E
{
    Together = 0,
    EachAlone = 1,
}
