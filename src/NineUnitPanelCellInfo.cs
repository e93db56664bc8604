/// <summary>
/// One hero or monster placed on (or offered for) the nine-unit board. idx is the board slot or
/// the row position in the hero list; arenaHero is set only for arena opponents.
/// </summary>
public class NineUnitPanelCellInfo
{
    public int idx;
    public int charVNum;
    public ArenaSystem.ArenaHero arenaHero;
}
