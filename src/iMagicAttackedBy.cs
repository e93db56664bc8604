/// <summary>
/// Buff hook that adjusts incoming magic damage using the attacker and the skill.
/// </summary>
public interface iMagicAttackedBy
{
    int BuffIndex { get; }
    float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill);
}
