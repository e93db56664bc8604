/// <summary>
/// What the adventure menu opens on: the act list, the ready states, or the current stage of the
/// normal, elite or hero adventure.
/// </summary>
public enum AdventureShowKind_E
{
    Adventure = 0,
    Ready = 1,
    NextReady = 2,
    CurrentAdventureNormal = 3,
    CurrentAdventureElite = 4,
    CurrentAdventureHero = 5,
}
