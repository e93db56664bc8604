/// <summary>
/// Buff hook that returns armor penetration adjusted for a hit target.
/// </summary>
public interface iArmorPenetration
{
    int BuffIndex { get; }
    float CalcArmorPenetration(CharObj hitTarget, float armorPenetraionVal);
}
