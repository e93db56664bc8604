/// <summary>
/// Secondary attack hook with the same method signature as iAttackCalculate.
/// </summary>
public interface iSubAttackCalculate
{
    int BuffIndex { get; }
    float CalcAttack(CharObj hitTarget, float attack);
}
