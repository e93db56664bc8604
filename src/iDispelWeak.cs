/// <summary>
/// Weakness dispel: a ratio plus an action run after the dispel.
/// </summary>
public interface iDispelWeak
{
    float dispelRatio { get; }

    void AfterDispelAction();
}
