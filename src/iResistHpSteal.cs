/// <summary>
/// HP steal resistance: a ratio plus an action run after resisting.
/// </summary>
public interface iResistHpSteal
{
    float dispelRatio { get; }

    void AfterResistAction();
}
