/// <summary>
/// Names of eAbilityType values as the equipment screens use them.
/// </summary>
public static class Ability
{
    /// <summary>No ability: an empty option slot.</summary>
    public const eAbilityType NONE = eAbilityType.None;
}
