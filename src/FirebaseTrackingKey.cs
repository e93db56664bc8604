/// <summary>
/// Keys of the tracked game events (EpicTales.SetTrackEvent).
/// </summary>
public static class FirebaseTrackingKey
{
    public const string hero_evolution = "hero_evolution";
    public const string hero_promotion = "hero_promotion";
}
