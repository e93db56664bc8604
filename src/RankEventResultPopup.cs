/*
 * Fills the rank event result popup from BattleMgr's rank record: old and new scores, rank, and
 * whether the reward notice shows. The record must be filled before SettingPopup is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankEventResultPopup : MonoBehaviour
{
    public Text oldPoint;
    public Text currentPoint;
    public Text myRank;

    public GameObject rewardDiscObj;

    public void SettingPopup()
    {
        SettingOldPoint();
        SettingCurrentPoint();
        SettingMyRank();
        SetRewardDiscObj();
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }

    void SetRewardDiscObj()
    {
        rewardDiscObj.gameObject.SetActive(BattleMgr.s_Instance.bReachRankPoint);
    }

    void SettingCurrentPoint()
    {
        currentPoint.text = BattleMgr.s_Instance.myRankRecord.rankScore.ToString();
    }

    void SettingOldPoint()
    {
        oldPoint.text = BattleMgr.s_Instance.myRankRecord.rankOldScore.ToString();
    }

    void SettingMyRank()
    {
        // Rich text: a rank of 12 becomes "12" followed by string 4398 at size 32.
        myRank.text = string.Format("{0}<size=32>{1}</size>", BattleMgr.s_Instance.myRankRecord.rankVal, Translation.GetStr(4398));
    }
}
