/// <summary>
/// Buff hook that returns an attack value adjusted for the hit target.
/// </summary>
public interface iAttackCalculate
{
    int BuffIndex { get; }
    float CalcAttack(CharObj hitTarget, float attack);
}
