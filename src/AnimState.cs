/// <summary>
/// A fighter's animation states. The lower-case names are also the clip names (EnumNames.GetName
/// gives the clip to play). None, Idle and Wait belong to the state machine setup in CharObj,
/// where their numbers give the number of transitions of a state.
/// </summary>
public enum AnimState
{
	none,
	stand,
	stand_active,
	stand_pose,
	run,
	run_active,
	attack,
	attack_active,
	attack1,
	attack2,
	attack3,
	skill_active,
	skill_auto1,
	skill_auto2,
	skill_auto3,
	skill_final,
	hit,
	stun,
	deathblow,
	summon,
	habit1,
	habit2,
	habit3,
	victory,
	die,
	None,
	Idle,
	Wait
}
