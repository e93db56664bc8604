/*
 * A plain user object whose fields sync both ways with a GuildUserInfo. The language is always
 * English, and id and level are returned unchanged for outside systems.
 */
using Common.Database.Vo;
using System;

namespace GuildSystem
{
	public class GuildUserSample : IUser, IGuildUser
	{
        public GuildUserSample(long id, int level, string playerName)
        {
            this.id = id;
            this.level = level;
            this.playerName = playerName;
            this.conTime = DateTime.UtcNow;
        }

		public virtual long id { get; set; }

		public virtual int level { get; set; }

		public virtual string playerName { get; set; }

		public virtual int armorVnum { get; set; }

		public virtual string guildName { get; set; }

		public virtual DateTime conTime { get; set; }

		public virtual long GetUserIdForExternalSystem() 
		{
			return id;
		}

		public virtual int GetLevelForExternalSystem()
		{
			return level;
		}
		
		public virtual eLanguage GetLanguageForExternalSystem()
		{
			return eLanguage.English;
		}

		public virtual bool SyncGuildInfoToMyInfo(GuildUserInfo guildUserInfo)
		{
			// A null GName is treated as an empty string, so a null and an empty guild name never
			// count as a change.
			string guildName = guildUserInfo.GName ?? string.Empty;
			if (this.guildName != guildName)
			{
				this.guildName = guildName;
				return true;
			}
			return false;
		}

		public virtual bool SyncMyInfoToGuild(GuildUserInfo guildUserInfo)
		{
			bool synced = false;
			// First pulls the guild name into this object, then copies id, level, name and
			// connection time into guildUserInfo. It returns true if at least one of those four
			// fields differed.
			SyncGuildInfoToMyInfo(guildUserInfo);

			if (guildUserInfo.Id != id)
			{
				guildUserInfo.Id = id;
				synced = true;
			}
			if (guildUserInfo.LordLevel != level)
			{
				guildUserInfo.LordLevel = level;
				synced = true;
			}
			if (guildUserInfo.PlayerName != playerName)
			{
				guildUserInfo.PlayerName = playerName;
				synced = true;
			}
			if (guildUserInfo.ConTime != conTime)
			{
				guildUserInfo.ConTime = conTime;
				synced = true;
			}
			return synced;
		}
	}
}
