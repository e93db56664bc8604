/// <summary>
/// Buff hook that returns an ability value adjusted for a hit target.
/// </summary>
public interface iAbilityCalculate
{
    int BuffIndex { get; }
    float CalcAbility(CharObj hitTarget, float abilityVal);
}
