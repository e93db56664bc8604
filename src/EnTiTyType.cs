/// <summary>
/// The side numbers of BaseObj.m_iObjType as int constants (same values as OBJ_TYPE).
/// </summary>
public static class EnTiTyType
{
	public const int E_TYPE_HERO = (int)OBJ_TYPE.TYPE_HERO;

	public const int E_TYPE_MONSTER = (int)OBJ_TYPE.TYPE_MON;
}
