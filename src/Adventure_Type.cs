/// <summary>
/// Adventure stage kinds by StageInfo.iBattleType: normal stages, elite (second) stages and hero
/// adventure stages.
/// </summary>
public enum Adventure_Type
{
    NORMAL = 0,
    SECOND = 1,
    HERO = 2,
}
