/// <summary>
/// Buff hook that computes heal power from the target, healer, amount and ability.
/// </summary>
public interface iHealPowerCalculate
{
    int BuffIndex { get; }
    float CalcHealPower(CharObj hitTarget, CharObj healer, float healAmount, float ability);
}
