using PersonalBossSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the event boss damage or kill ranking: rank, lord portrait, name, level, guild and
/// the ranked value.
/// </summary>
public class EventBossRankingCell : MonoBehaviour
{
    /// <summary>
    /// Row data built from one entry of a ranking answer and the shared data of that player.
    /// </summary>
    public class Info
    {
        public int rank;
        public long value;
        public bool bDamage;
        public string name;
        public int level;
        public int icon;
        public string guildName;

        public Info(int rank, PersonalBossDamageRanking ranking, ShareData share, string guildName)
        {
            this.rank = rank;
            this.value = ranking != null ? ranking.totalDamage : 0;
            this.bDamage = true;
            SetShare(share, guildName);
        }

        public Info(int rank, PersonalBossFinishCnt finish, ShareData share, string guildName)
        {
            this.rank = rank;
            this.value = finish != null ? finish.finishCnt : 0;
            this.bDamage = false;
            SetShare(share, guildName);
        }

        void SetShare(ShareData share, string guildName)
        {
            this.guildName = guildName;
            if (share != null)
            {
                name = share.LordName;
                level = share.LordLevel;
                icon = share.LordIcon;
            }
        }
    }

    public Image rankIcon;
    public Text rankText;
    public Image charIcon;
    public Text nameText;
    public Text levelText;
    public Text guildText;
    public Text valueText;

    public void OnVisible(Info info)
    {
        // Ranks 1 to 4 get their badge, every other rank badge 5, as in the raid history.
        rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon(info.rank >= 1 && info.rank <= 4 ? info.rank : 5);
        rankText.text = info.rank.ToString();

        int icon = info.icon > 10000 ? info.icon : 11001;
        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(icon))
            charIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[icon].heroIcon);

        nameText.text = info.name;
        levelText.text = string.Format("Lv.{0}", info.level);
        guildText.text = string.IsNullOrEmpty(info.guildName) ? "-" : info.guildName;
        valueText.text = info.bDamage ? string.Format(Translation.GetStr(2387), info.value) : string.Format(Translation.GetStr(2393), info.value);
    }
}
