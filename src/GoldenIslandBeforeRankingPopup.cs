using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's golden island league standing as last reported by the server: rank, best and
/// today's score, the week's solo race and the challenges left today.
/// </summary>
public class GoldenIslandBeforeRankingPopup : UIPopup
{
    public Text mt_Rank;
    public Text mt_TotalPoint;
    public Text mt_TodayPoint;
    public Text mt_ChallengeCount;
    public Image mi_RaceIcon;

    public override void Show()
    {
        base.Show();

        EpicTales tales = EpicTales.s_Instance;
        mt_Rank.text = tales.m_goldenIslandLeagueRank > 0 ? string.Format(Translation.GetStr(4186), tales.m_goldenIslandLeagueRank) : Translation.GetStr(4185);
        mt_TotalPoint.text = tales.m_goldenIslandTotalPoint.ToString("n0");
        mt_TodayPoint.text = tales.m_goldenIslandTodayPoint.ToString("n0");
        mt_ChallengeCount.text = string.Format("{0}/{1}", tales.m_GoldenIslandChallengeCount, 3);
        mi_RaceIcon.sprite = tales.getHeroFrameRaceIcon(tales.m_goldenIslandSoloRaceType);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GoldenIslandBeforeRankingPopup);
    }
}
