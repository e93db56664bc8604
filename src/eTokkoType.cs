/// <summary>
/// Eight boost kinds numbered 0 to 7; the zero default is AttackUp.
/// </summary>
public enum eTokkoType
{
    AttackUp = 0,
    AttackUpAll = 1,
    ArmorUp = 2,
    ArmorUpAll = 3,
    EnemyAttackDown = 4,
    FinalSkill = 5,
    FinalSkillAll = 6,
    PointUp = 7,
}
