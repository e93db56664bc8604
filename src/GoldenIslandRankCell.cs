/*
 * Fills one ranking row from a GoldenIslandRankInfo, where type selects the row style. Type 0
 * shows the level, the frame and a hero icon. Type 1 hides the level and frame and uses a guild
 * mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldenIslandRankCell : MonoBehaviour {
    public Image heroIcon;
    public Image rankBg;
    public Text rank;
    public Text lordLv;
    public LocalizedText rankerNickname;
    public Text score;
    public Image frame;

    public void OnVisible(GoldenIslandRankInfo rankerInfo)
    {
        Sprite bgImage = null;
        // Ranks 1 to 4 get their own badge; every other rank, including 0 or negative values, uses
        // badge 5.
        switch (rankerInfo.rank)
        {
            case 1:
                bgImage = EpicTales.s_Instance.getArenaRankerBadgeIcon(1);
                break;
            case 2:
                bgImage = EpicTales.s_Instance.getArenaRankerBadgeIcon(2);
                break;
            case 3:
                bgImage = EpicTales.s_Instance.getArenaRankerBadgeIcon(3);
                break;
            case 4:
                bgImage = EpicTales.s_Instance.getArenaRankerBadgeIcon(4);
                break;
            default:
                bgImage = EpicTales.s_Instance.getArenaRankerBadgeIcon(5);
                break;
        }
		rankBg.sprite = bgImage;
		rank.text = rankerInfo.rank.ToString();
        rankerNickname.text = rankerInfo.name;

        score.text = string.Format(Translation.GetStr(2277), rankerInfo.score.ToString());

        // Any type other than 0 or 1 leaves the level, frame and icon as they were.
        if (rankerInfo.type == 1)
        {
            lordLv.gameObject.SetActive(false);
            frame.gameObject.SetActive(false);
        }
        else if (rankerInfo.type == 0)
        {
            lordLv.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
            lordLv.text = rankerInfo.level.ToString();
            // This assignment overwrites the one above, so the text reads in the form Lv.12.
            lordLv.text = "Lv." + rankerInfo.level;
        }
        if (rankerInfo.type == 0)
        {
            // An iconNum of 0 keeps the sprite already on the cell; otherwise the number is a
            // heroElementDic key whose heroIcon is looked up.
            if (rankerInfo.iconNum != 0)
            {
                heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[rankerInfo.iconNum].heroIcon);
            }
        }
        else if (rankerInfo.type == 1)
        {
            if (rankerInfo.iconNum != 0)
                heroIcon.sprite = EpicTales.s_Instance.getGuildMarkIcon(rankerInfo.iconNum);
        }
    }

    public void OnVisible(int i) {
    }
}
