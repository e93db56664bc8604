/// <summary>
/// Damage-over-time dispel: a ratio plus an action run after the dispel.
/// </summary>
public interface iDispelDoT
{
    float dispelRatio { get; }

    void AfterDispelAction();
}
