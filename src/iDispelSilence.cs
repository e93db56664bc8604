/// <summary>
/// Silence dispel: a ratio plus an action run after the dispel.
/// </summary>
public interface iDispelSilence
{
    float dispelRatio { get; }

    void AfterDispelAction();
}
