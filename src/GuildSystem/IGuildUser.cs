/*
 * Extends IUser with two methods that each take a GuildUserInfo and return a bool.
 */
using Common.Database.Vo;

namespace GuildSystem
{
    public interface IGuildUser : IUser
    {
        bool SyncMyInfoToGuild(GuildUserInfo guildUserInfo);
        bool SyncGuildInfoToMyInfo(GuildUserInfo guildUserInfo);
    }
}
