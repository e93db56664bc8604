/// <summary>
/// Shield hook that returns a float and passes the adjusted damage out through calcDmg.
/// </summary>
public interface iProtectByShield
{
    int BuffIndex { get; }
    float CalcProtectShield(float dmg, float addDmg, out float calcDmg);
}
