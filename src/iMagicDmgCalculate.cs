/// <summary>
/// Buff hook that returns magic damage adjusted for the hit target.
/// </summary>
public interface iMagicDmgCalculate
{
    int BuffIndex { get; }
    float CalcMagicDamage(CharObj hitTarget, float magicDamage);
}
