using System;
using Locus.NetMessage;

namespace ArenaSystem
{
    /// <summary>
    /// The owner of a hero story team: the player whose arena team the story stage borrows.
    /// LordInfo fills it through SyncMyInfoToArenaStory.
    /// </summary>
    public class ArenaStoryBase : SyncInfo
    {
        public ArenaStoryBase()
        {
            PlayerName = string.Empty;
        }

        [LidParam]
        public virtual long Id { get; set; }

        [LidParam]
        public virtual string PlayerName { get; set; }

        [LidParam]
        public virtual int LordLevel { get; set; }

        [LidParam]
        public virtual int LordIcon { get; set; }
    }
}
