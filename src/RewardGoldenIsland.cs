/*
 * Shows the golden island result. It always shows the remaining challenges out of 3. If play was
 * denied, it adds a notice with today's total and zero gold; otherwise it shows the point
 * breakdown, the gained points and the gained gold from BattleMgr.
 */
using UnityEngine;

public class RewardGoldenIsland : MonoBehaviour
{
    public AutoMakeSpriteNumber totalPointText;
    public AutoMakeSpriteNumber gainPointText;

    public LocalizedText basicPointText;
    public LocalizedText addPointText;
    public LocalizedText killPointText;
    public LocalizedText leftChallengeText;
    public LocalizedText gainGoldText;

    public GameObject deniedPlay;

    public void SetPoint(bool playSuccess = true)
    {
        // The denied notice is hidden first so a reused panel does not keep it from an earlier
        // call.
        deniedPlay.SetActive(false);

        if (EpicTales.s_Instance != null)
        {
            leftChallengeText.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_GoldenIslandChallengeCount, 3);
        }

        if (playSuccess == false)
        {
            deniedPlay.gameObject.SetActive(true);

            if (BattleMgr.s_Instance != null)
            {
                totalPointText.SetSpriteLong(EpicTales.s_Instance.m_goldenIslandTodayPoint, false);
                gainGoldText.text = "0";
            }

            // Returning here leaves the breakdown texts unchanged when play was denied.
            return;
        }

        if (BattleMgr.s_Instance != null)
        {
            basicPointText.text = BattleMgr.s_Instance.normalMonsterKillPoint.ToString();
            addPointText.text = BattleMgr.s_Instance.pointMonsterKillPoint.ToString();
            killPointText.text = BattleMgr.s_Instance.BonusKillPoint.ToString();
            gainPointText.SetSpriteNumber(BattleMgr.s_Instance.ResultKillPoint, false);
            totalPointText.SetSpriteLong(EpicTales.s_Instance.m_goldenIslandTodayPoint, false);
            // Gold equals the gained points, shown with digit grouping and no decimals, so 12345
            // appears as 12,345.
            gainGoldText.text = BattleMgr.s_Instance.ResultKillPoint.ToString("n0");
        }
    }

}
