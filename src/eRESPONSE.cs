/// <summary>
/// Game server result codes of feeding a hero (SendHeroExpUp); numbers as in ErrorCode.
/// </summary>
public enum eRESPONSE
{
    /// <summary>Not enough food items (ErrorCode.NotEnoughFood).</summary>
    NOT_ENOUGH_ITEM = 19,
    /// <summary>The hero cannot take the experience (ErrorCode.MaxSoldierInven).</summary>
    FAIL = 54,
}
