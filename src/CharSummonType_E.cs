/// <summary>
/// How a summoned hero was received: a hero new to the player, a duplicate turned into soul stones,
/// or a duplicate that raised the hero's grade.
/// </summary>
public enum CharSummonType_E
{
    FirstGet = 0,
    HaveGet = 1,
    Evolution = 2,
}
