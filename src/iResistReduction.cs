/// <summary>
/// Buff hook that reduces a resistance value, given the attacker.
/// </summary>
public interface iResistReduction
{
    int BuffIndex { get; }
    float CalcResistReduction(CharObj attacker, float resistVal);
}
