using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroller row of a ranking event's list (the volcano island's top 100): rank, lord icon, name,
/// level, guild and points.
/// </summary>
public class RankingCell : MonoBehaviour
{
    public Text rankText;
    public Image iconImage;
    public Text nameText;
    public Text levelText;
    public Text guildText;
    public Text pointText;

    public void OnVisible(RankingCellInfo info)
    {
        rankText.text = info.rank.ToString();
        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(info.iconId))
            iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.iconId].heroIcon);
        nameText.text = info.name;
        levelText.text = string.Format("Lv.{0}", info.level);
        guildText.text = string.IsNullOrEmpty(info.guildName) ? "-" : info.guildName;
        pointText.text = info.point.ToString("n0");
    }
}
