/// <summary>
/// Buff hook that returns a dodge value adjusted against an attacker.
/// </summary>
public interface iDodgeAccuracyCacluate
{
    int BuffIndex { get; }
    float CalcDodge(CharObj attacker, float dodge);
}
