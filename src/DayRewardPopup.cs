/*
 * Shows a month of attendance rewards as a fixed grid of 28 DayRewardItem cells. SettingPopup sets
 * the escape lock and the title, then SetDayRewardList gives each cell its reward and state.
 * Setting the cell for the current unclaimed day starts its claim. HidePopup works with
 * DayRewardItem through bNotClickEscape and bNoti.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class DayRewardPopup : UIPopup
{
    public Sprite enableBG;
    public Sprite disableBG;
    public Sprite enableUpperBG;
    public Sprite disableUpperBG;

    public RectTransform                grid;

    public LocalizedText titleText;

    public DayRewardItem dayRewardItemCell;

    public List<DayRewardItem> rewardItemList = new List<DayRewardItem>();

    /// <summary>
    /// A successful claim clears this so the close it triggers skips resetting m_bNotiPopup;
    /// HidePopup then restores it to true.
    /// </summary>
    public bool bNoti = true;

    void Awake()
    {
        // Cells are created once. SetDayRewardList reads attendRewardDataList[i] for every cell,
        // so each month's list needs at least 28 entries.
        for (int i = 0; i < 28; i++)
        {
            DayRewardItem rewardItem = GameObject.Instantiate(dayRewardItemCell);
            rewardItem.transform.SetParent(grid);
            rewardItem.transform.localScale = Vector3.one;

            rewardItemList.Add(rewardItem);
        }
    }

    public void HidePopup()
    {
        // While the escape lock is on, closing is refused; a successful claim clears it.
        if(GoodsCanvas.s_Instance != null && GoodsCanvas.s_Instance.bNotClickEscape)
        {
            return;
        }

        UIManager.s_Instance.HidePopup(POPUPNAME_E.DayRewardPopup);

        if (bNoti)
        {
            UIManager.s_Instance.m_bNotiPopup = false;
        }
        else
        {
            bNoti = true;
        }
    }

    public void SettingPopup(bool bFirst = false)
    {
        if (GoodsCanvas.s_Instance != null)
        {
            // bFirst true keeps the popup open until today's reward is claimed; any other call
            // removes the lock.
            GoodsCanvas.s_Instance.bNotClickEscape = bFirst;
        }

        SetDayRewardList();

        titleText.text = string.Format(Translation.GetStr(4174), EpicTales.s_Instance.m_AttendMonth);
    }

    void SetDayRewardList()
    {
        // Example: m_AttendCount 5 with m_AttendReward false checks cells 1 to 5, makes cell 6 the
        // current day (which claims on setup) and leaves cells 7 to 28 plain. With m_AttendReward
        // true, cell 6 is checked as well.
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            AttendRewardData rewardItem = EpicTales.s_Instance.m_protoDataMgr.attendRewardElementDic[EpicTales.s_Instance.m_AttendMonth].attendRewardDataList[i];

            DayrewardItemInfo info = new DayrewardItemInfo();

            // 28일에 다다른 경우 예외처리
            if (EpicTales.s_Instance.m_AttendCount >= EpicTales.s_Instance.m_protoDataMgr.attendRewardElementDic[EpicTales.s_Instance.m_AttendMonth].attendRewardDataList.Count)
            {
                // Once the count reaches the list length, every cell is drawn as claimed and none
                // can trigger a claim.
                info.num = i + 1;
                info.rewardItem = rewardItem;
                info.bGetCheck = true;
                info.bCurrentCheck = false;

                rewardItemList[i].SettingItem(info);

                continue;
            }

            // 서버에서 온값으로 체크
            if (i < EpicTales.s_Instance.m_AttendCount)
            {
                info.num = i + 1;
                info.rewardItem = rewardItem;
                info.bGetCheck = true;
                info.bCurrentCheck = false;

                rewardItemList[i].SettingItem(info);
            }
            // 보상을 받지 않은 경우에는 현재 일 아이템 활성화
            else if (i == EpicTales.s_Instance.m_AttendCount)
            {
                if (EpicTales.s_Instance.m_AttendReward)
                {
                    info.num = i + 1;
                    info.rewardItem = rewardItem;
                    info.bGetCheck = true;
                    info.bCurrentCheck = false;

                    rewardItemList[i].SettingItem(info);
                }
                else
                {
                    info.num = i + 1;
                    info.rewardItem = rewardItem;
                    info.bGetCheck = false;
                    info.bCurrentCheck = true;

                    rewardItemList[i].SettingItem(info);
                }
            }
            else
            {
                info.num = i + 1;
                info.rewardItem = rewardItem;
                info.bGetCheck = false;
                info.bCurrentCheck = false;

                rewardItemList[i].SettingItem(info);
            }
        }
    }
}
