/// <summary>
/// Dialogues shown the first time an event stage is cleared, by dialogue number.
/// </summary>
public enum eDialogueList
{
    First_Treasure = 40,
    First_PointExchange = 41,
}
