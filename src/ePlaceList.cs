/// <summary>
/// Map numbers of the places the reward screen names.
/// </summary>
public enum ePlaceList
{
    GoldDungeon = 2001,
    GiantDungeon = 2002,
}
