/// <summary>
/// Item vnums: the gold key, the auto battle ticket.
/// </summary>
public enum eITEM_ID
{
    GOLD_KEY = 60700,
}
