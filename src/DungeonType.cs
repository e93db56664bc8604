/// <summary>
/// The three daily dungeons; sent with SendBuyDungeonCount. Gold is map 2001, Giant map 2002, and
/// Week every other dungeon map. None opens the dungeon menu on its default tab.
/// </summary>
public enum DungeonType
{
    None = 0,
    Gold = 1,
    Giant = 2,
    Week = 3,
}
