/// <summary>
/// Buff hook that computes damage-over-time damage from an attacker.
/// </summary>
public interface iDOTattr
{
    int BuffIndex { get; }
    float CalcDotDamage(CharObj attacker);
}
