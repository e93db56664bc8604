namespace Protocol_Arena
{
    /// <summary>
    /// How an arena battle is fought, sent with getOtherArenaOPR: a ranked arena challenge.
    /// </summary>
    public enum _BattleMethod : byte
    {
        Arena = 1,
    }
}
