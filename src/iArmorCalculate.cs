/// <summary>
/// Buff hook that returns an armor value adjusted for a given attacker.
/// </summary>
public interface iArmorCalculate
{
    int BuffIndex { get; }
    float CalcArmor(CharObj attacker, float armorVal);
}
