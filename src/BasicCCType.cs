/// <summary>
/// Crowd control a fighter's basic attack can carry (OnAttackController), also shown on a
/// monster's info.
/// </summary>
public enum BasicCCType
{
	None,
	Stun,
	Paralyze,
	Freeze,
	Silence,
	Captivate,
	Deportation,
	Bleeding
}
