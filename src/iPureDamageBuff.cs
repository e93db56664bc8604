/// <summary>
/// Buff hook that adjusts pure damage by attacker and skill type.
/// </summary>
public interface iPureDamageBuff
{
    int BuffIndex { get; }
    float CalcPureDamage(CharObj attacker, float pureDamage, eSkillType atkType);
}
