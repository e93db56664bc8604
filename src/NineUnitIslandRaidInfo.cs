using UnityEngine;

/// <summary>
/// Island boss raid part of the pre-battle panel with two tabs: 0 the boss and its reward
/// (the start button shows only here), 1 the raid's challenge history.
/// </summary>
public class NineUnitIslandRaidInfo : MonoBehaviour
{
    public NineUnitRaidChallengeInfo challengeInfo;
    public NineUnitRaidChallengeHistory challengeHistory;
    public GameObject[] tabOnList;

    [HideInInspector]
    public int currentBtnIdx = 0;

    public void SettingInfo()
    {
        currentBtnIdx = 0;
        ShowTab();
    }

    public void ClickTab(int idx)
    {
        if (currentBtnIdx == idx)
            return;
        currentBtnIdx = idx;
        ShowTab();

        // The start button and the guild skill countdown follow the tab.
        NineUnitSelectPopup popup = UIManager.s_Instance.m_NineUnitSelectPopup;
        popup.fiveEnemyTabManager.SetBattleStartBtn();
        popup.fiveEnemyTabManager.SettingIslandInfo();
    }

    void ShowTab()
    {
        challengeInfo.gameObject.SetActive(currentBtnIdx == 0);
        challengeHistory.gameObject.SetActive(currentBtnIdx == 1);

        if (tabOnList != null)
        {
            for (int i = 0; i < tabOnList.Length; i++)
                tabOnList[i].SetActive(i == currentBtnIdx);
        }

        if (currentBtnIdx == 0)
            challengeInfo.SettingInfo();
        else
            challengeHistory.SettingInfo();
    }
}
