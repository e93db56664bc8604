/// <summary>
/// Game server result codes of the skill level up (SendLevelUpSkill); numbers as in ErrorCode.
/// </summary>
public enum RETURN_FAIL
{
    GOLD = 8,
    INCORRECT_GRADE = 37,
    SKILL_LEVEL_MAX_ERROR = 38,
    SKILL_CANT_LEVELUP_BY_HERO_LEVEL = 45,
}
