/// <summary>
/// Which grade-up effect a hero gets: wake-up (grade up within its rank) or evolution (to the next
/// rank).
/// </summary>
public enum CharacterGetType_E
{
    WakeUp = 0,
    Evolution = 1,
}
