/*
 * Shows the remaining time of the island buff and hides itself when the stored buff time is not
 * positive. Update repeats the same refresh every frame, but only in the stage modes it checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class NineUnitRaidSkillInfo : MonoBehaviour
{
    public Text islandSkillTime;

    public void SettingInfo()
    {
        int time = UIManager.s_Instance.m_BlueIslandMenu.gBuffRemainTime;
        gameObject.SetActive(time > 0);
        if (gameObject.activeSelf)
        {
            // The stored value minus realtimeSinceStartup is shown as remaining seconds, so 3600
            // with 3000 elapsed displays 600.
            islandSkillTime.text = string.Format(Translation.GetStr(4371), EpicTales.s_Instance.RemainTimeToString3((int)(time - TimeManager.realtimeSinceStartup)));
        }
    }

	void Update () {
        if (EpicTales.s_Instance == null)
            return;
        // In a boss raid the label refreshes only while the select popup's current button index is
        // 0. In other stage types the label is left as it was.
        if ((EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid && UIManager.s_Instance.m_NineUnitSelectPopup.islandRaidInfo.currentBtnIdx == 0) ||
            EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
        {
            int time = UIManager.s_Instance.m_BlueIslandMenu.gBuffRemainTime;
            gameObject.SetActive(time > 0);
            if (gameObject.activeSelf)
            {
                islandSkillTime.text = string.Format(Translation.GetStr(4371), EpicTales.s_Instance.RemainTimeToString3((int)(time - TimeManager.realtimeSinceStartup)));
            }
        }
	}
}
