/// <summary>
/// Side of a fighter (BaseObj.m_iObjType): 0 the player's heroes, 1 the monsters.
/// </summary>
public enum OBJ_TYPE
{
	TYPE_HERO = 0,
	TYPE_MON = 1
}
