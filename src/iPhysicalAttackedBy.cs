/// <summary>
/// Buff hook that adjusts incoming physical damage from an attacker.
/// </summary>
public interface iPhysicalAttackedBy
{
    int BuffIndex { get; }
    float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg);
}
