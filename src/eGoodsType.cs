/// <summary>
/// Item vnums of goods the stage screens show: the auto battle ticket (the gold key) and the grand
/// box of ranking events.
/// </summary>
public enum eGoodsType
{
    AUTOBATTLE_TICKET = 60700,
    GRANDBOX = 60800,
}
