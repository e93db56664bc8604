/// <summary>
/// Secondary magic damage hook with the same method name and parameter types as iMagicDmgCalculate.
/// </summary>
public interface iSubMagicDmgCalculate
{
    int BuffIndex { get; }
    float CalcMagicDamage(CharObj hitTarget, float attack);
}
