/// <summary>
/// Buff hook that adjusts damage-over-time damage coming from an attacker.
/// </summary>
public interface iDotAttackBy
{
    int BuffIndex { get; }
    float CalcDotAttackBy(CharObj attacker, float dotDmg);
}
