/// <summary>
/// Crowd control dispel: a ratio plus an action run after the dispel.
/// </summary>
public interface iDispelCrowdControl
{
    float dispelRatio { get; }

    void AfterDispelAction();
}
