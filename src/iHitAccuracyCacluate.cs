/// <summary>
/// Buff hook that returns hit accuracy adjusted for the hit target.
/// </summary>
public interface iHitAccuracyCacluate
{
    int BuffIndex { get; }
    float CalcHit(CharObj hitTarget, float hit);
}
