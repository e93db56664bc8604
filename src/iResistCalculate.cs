/// <summary>
/// Buff hook that returns resistance adjusted against an attacker.
/// </summary>
public interface iResistCalculate
{
    int BuffIndex { get; }
    float CalcResist(CharObj attacker, float resistVal);
}
