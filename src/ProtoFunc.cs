/// <summary>
/// Names of game server operations that are sent from more than one place or under a shared name.
/// Each value is the operation name itself, in the server's naming.
/// </summary>
public static class ProtoFunc
{
    /// <summary>Wake-up / evolution of a hero (grade up).</summary>
    public const string SendHeroGradeUp = "SendHeroGradeUp";
    /// <summary>Limit break of a hero (upgrade).</summary>
    public const string sendHeroUpgrade = "sendHeroUpgrade";
    /// <summary>Reincarnation of an avatar hero.</summary>
    public const string SendAvatarReincarnation = "SendAvatarReincarnation";
    /// <summary>Putting a hero into the training school.</summary>
    public const string SendHeroTraining = "SendHeroTraining";
    /// <summary>Exchanging seeds for evolution stones.</summary>
    public const string SendEvolStoneExchange = "SendEvolStoneExchange";
    /// <summary>Test: adds soul stones to every hero.</summary>
    public const string SendAllHeroSoulStoneAddTest = "SendAllHeroSoulStoneAddTest";
}
