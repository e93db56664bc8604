/// <summary>
/// States and inputs of a fighter's state machine (FSMMgr). The state numbers are the
/// eStateType values CharObj asks for: NONE is stand (1), Wait is search (2), Hit is hit (3),
/// Attack is attack (4) and Idle is chase (6). The inputs are the numbers CharObj sends: 1 leaves
/// stand for search, 4 goes from search to chase once a target is found, 6 from chase to attack
/// once in range, 9 back to search from chase or attack when the target is lost.
/// </summary>
public enum AllState
{
	AllState_NONE = 1,
	AllState_Wait = 2,
	AllState_Hit = 3,
	AllState_Attack = 4,
	AllState_Idle = 6,

	AllState_NoneToWait = 1,
	AllState_Wait_To_Idle = 4,
	AllState_Wait_To_Attack = 5,
	AllState_Wait_To_Hit = 7,
	AllState_Idle_To_Attack = 6,
	AllState_Idle_To_Wait = 9,
	AllState_Attack_To_Wait = 9,
	AllState_Attack_To_Idle = 8,
	AllState_Attack_To_Hit = 10
}
