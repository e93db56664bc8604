using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Seven-day beginner login calendar. It shares the day cell with the monthly attendance
/// calendar; the cell claims today's reward by itself and then closes this popup.
/// </summary>
public class BeginnerLoginRewardPopup : UIPopup
{
    public Sprite enableBG;
    public Sprite disableBG;
    public Sprite enableUpperBG;
    public Sprite disableUpperBG;

    public RectTransform grid;
    public DayRewardItem dayRewardItemCell;
    public List<DayRewardItem> rewardItemList = new List<DayRewardItem>();
    public Text mt_LoginCount;

    /// <summary>
    /// One cell per entry of the beginner login table, created on first open.
    /// </summary>
    public void SettingPopup()
    {
        List<AttendRewardData> list = EpicTales.s_Instance.m_protoDataMgr.beginnerLoginList;

        while (rewardItemList.Count < list.Count && dayRewardItemCell != null)
        {
            DayRewardItem cell = GameObject.Instantiate(dayRewardItemCell);
            cell.transform.SetParent(grid);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            rewardItemList.Add(cell);
        }

        int loginCount = EpicTales.s_Instance.m_BeginnerLoginCount;
        bool claimedToday = EpicTales.s_Instance.m_BeginnerLoginReward;

        for (int i = 0; i < rewardItemList.Count && i < list.Count; i++)
        {
            DayrewardItemInfo info = new DayrewardItemInfo();
            info.num = i + 1;
            info.rewardItem = list[i];
            info.bDayReward = false;
            // Days before today are taken; today is taken only once claimed and is the current
            // cell otherwise.
            info.bGetCheck = i < loginCount || (i == loginCount && claimedToday);
            info.bCurrentCheck = i == loginCount && !claimedToday;
            rewardItemList[i].SettingItem(info);
        }

        mt_LoginCount.text = string.Format("{0}/{1}", Mathf.Min(loginCount + (claimedToday ? 1 : 0), list.Count), list.Count);
    }

    public void HidePopup()
    {
        EpicTales.s_Instance.isBeginnerLoginReward = false;
        UIManager.s_Instance.HidePopup(POPUPNAME_E.BeginnerLoginRewardPopup);
    }
}
