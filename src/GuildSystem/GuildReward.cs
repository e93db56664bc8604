/*
 * Holds a guild reward as an item number, a count and soul-stone data. The constructor creates the
 * soul-stone object, so it is not null by default.
 */
using UnityEngine;
using Locus.NetMessage;

namespace GuildSystem
{
    public class GuildReward : SyncInfo
    {
        public GuildReward()
        {
            soulStoneInfo = new SvrSoulStone();
        }

        [LidParam]
        public virtual int itemVnum { get; set; }                   //아이템 버넘

        [LidParam]
        public virtual int itemCnt { get; set; }                    //아이템 갯수

        [LidParam]
        public virtual SvrSoulStone soulStoneInfo { get; set; }

        public virtual string getLog()
        {
            // For example, itemVnum 100 and itemCnt 5 produce "vnum:100 cnt:5".
            return string.Format("vnum:{0} cnt:{1}", itemVnum, itemCnt);
        }
    }

}
