using GuildSystem;

/// <summary>
/// Scroller row for one guild in the guild lists (recommended guilds and the guilds the player
/// has asked to join).
/// </summary>
public class AllianceCellInfo
{
    public Guild guild;
}
