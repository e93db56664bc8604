/// <summary>
/// Group numbers buffs report through iCheckEffectLv.GroupNum (buffs of one group are the same
/// kind of effect).
/// </summary>
public enum eBuffGroupNum
{
	DISTURB_HEAL = 204
}
