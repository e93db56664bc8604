/*
 * Renders one row of a raid participant list from the info passed to OnVisible, which stores it
 * and redraws every field from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidJoinUserInfoCell : MonoBehaviour {

    public Image rankIcon;
    public Text rankText;

    public Image charIcon;
    public Text levelText;
    public Text nameText;
    public Text joinText;
    public Text damageText;



    RaidJoinUserInfoCellInfo myInfo;

    public void OnVisible(RaidJoinUserInfoCellInfo info) 
    {
        myInfo = info;

        SettingCell();
    }

    void SettingCell() 
    {
        // Ranks 1 to 4 get their own arena ranker badge, and every other rank, including 0 or a
        // negative value, uses badge 5; rank 7, for example, shows badge 5 with the text "7".
        switch (myInfo.rank) {
        case 1:
            rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon (1);
            break;
        case 2:
            rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon (2);
            break;
        case 3:
            rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon (3);
            break;
        case 4:
            rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon (4);
            break;
        default:
            rankIcon.sprite = EpicTales.s_Instance.getArenaRankerBadgeIcon (5);
            break;
        }
        rankText.text = myInfo.rank.ToString ();

        // The icon name comes from heroElementDic keyed by myInfo.icon, so that key must exist
        // there.
        charIcon.sprite = EpicTales.s_Instance.getHeroIcon (EpicTales.s_Instance.m_protoDataMgr.heroElementDic [myInfo.icon].heroIcon);
        // Level, join count and damage are placed into translated format strings, whose
        // placeholders decide how each value appears.
        levelText.text = string.Format(Translation.GetStr(2314), myInfo.level);
        nameText.text = myInfo.name;
        joinText.text = string.Format(Translation.GetStr(2339), myInfo.joinNum);
        damageText.text = string.Format(Translation.GetStr(2340), myInfo.damage);
    }

}
