/// <summary>
/// Side of a fighter in the battle setup info (the same numbers as OBJ_TYPE).
/// </summary>
public enum eBattleObjType
{
	HERO = 0,
	MONSTER = 1
}
