/// <summary>
/// Skill kinds; the AUTO kinds start at 11, so 8 to 10 are not members.
/// </summary>
public enum eSkillType
{
    ATTACK = 0,
    FINAL = 1,
    ACTIVE = 2,
    PASSIVE = 3,
    PASSIVE2 = 4,
    PASSIVE3 = 5,
    PARTY = 6,
    PARTY2 = 7,
    AUTO1 = 11,
    AUTO2 = 12,
    AUTO3 = 13,
}
