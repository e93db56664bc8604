/*
 * Drives one day cell of an attendance or beginner login reward grid. SettingItem stores the
 * DayrewardItemInfo and sets the check mark, the background sprites from whichever popup owns the
 * cell, the day number and the reward icon. It then tries to claim at once: only the cell whose
 * day matches the player's current count sends the request through SendOPREncrypted, and only
 * while that day's reward is untaken. A successful claim adds the item to the inventory, updates
 * the reward flag and notifications, plays this cell's check animation, closes the owning popup
 * and shows the reward result popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;

public class DayRewardItem : MonoBehaviour
{
    public Image checkIcon;
    public SummonResultItem rewardItem;
    public Image iconBG;
    public Image iconUpperBG;

    public Text numText;

    /// <summary>
    /// Set by SettingItem and changed in place by CoCheckIconAni once a claim succeeds.
    /// </summary>
    DayrewardItemInfo myInfo;

    public void SettingItem(DayrewardItemInfo info)
    {
        myInfo = info;

        SettingIcon();
        SettingNum();
        SettingRewardItem();

        // Claiming is part of setup, so building the grid is what sends the request for today's
        // cell; every other cell stops at the guards.
        GetRewardItem();
    }

    void SettingIcon()
    {
        checkIcon.gameObject.SetActive(myInfo.bGetCheck);

        // bDayReward picks which popup's sprites are used; bCurrentCheck picks the enabled pair
        // for the claimable day.
        if (myInfo.bDayReward)
        {
            iconBG.sprite   = myInfo.bCurrentCheck ? UIManager.s_Instance.m_DayRewardPopup.enableBG : UIManager.s_Instance.m_DayRewardPopup.disableBG;
            iconUpperBG.sprite = myInfo.bCurrentCheck ? UIManager.s_Instance.m_DayRewardPopup.enableUpperBG : UIManager.s_Instance.m_DayRewardPopup.disableUpperBG;
        }
        else
        {
            iconBG.sprite = myInfo.bCurrentCheck ? UIManager.s_Instance.m_BeginnerLoginRewardPopup.enableBG : UIManager.s_Instance.m_BeginnerLoginRewardPopup.disableBG;
            iconUpperBG.sprite = myInfo.bCurrentCheck ? UIManager.s_Instance.m_BeginnerLoginRewardPopup.enableUpperBG : UIManager.s_Instance.m_BeginnerLoginRewardPopup.disableUpperBG;
        }
    }

    void SettingNum()
    {
        numText.text = myInfo.num.ToString();
    }

    void SettingRewardItem()
    {
        SvrRewardItem reward = new SvrRewardItem();
        reward.Vnum = myInfo.rewardItem.ItemId;
        reward.Cnt = myInfo.rewardItem.ItemCnt;

        rewardItem.ItemSetting(reward);
    }

    void GetRewardItem()
    {
        if (myInfo.bDayReward)
        {
            ClickGetRewradItem();
        }
        else
        {
            ClickGetBeginnerRewardItem();
        }
    }

    public void ClickGetBeginnerRewardItem()
    {
        // num is 1-based, so num - 1 is compared with the 0-based count. With m_BeginnerLoginCount
        // 2 and the reward not yet taken, only the cell with num 3 goes on. A num past the end of
        // beginnerLoginList stops here.
        if (myInfo.num - 1 >= EpicTales.s_Instance.m_protoDataMgr.beginnerLoginList.Count)
            return;

        if (myInfo.num - 1 != EpicTales.s_Instance.m_BeginnerLoginCount)
        {
            return;
        }
        else if (myInfo.num - 1 == EpicTales.s_Instance.m_BeginnerLoginCount && EpicTales.s_Instance.m_BeginnerLoginReward)
        {
            return;
        }

        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoGetBeginnerRewardItem());
        }
    }

    IEnumerator CoGetBeginnerRewardItem()
    {
        // Sends the current count rather than this cell's num; the guards above make the two
        // equal. Result1 goes to the inventory and Result2 becomes the reward flag.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, bool>("sendBeginnerLoginReward", EpicTales.s_Instance.m_BeginnerLoginCount);

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.AddRewardItemToInven(response.Result1);
            EpicTales.s_Instance.m_BeginnerLoginReward = response.Result2;

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            List<SvrRewardItem> itemList = new List<SvrRewardItem>();
            itemList.Add(response.Result1);

            // The popup closes only after the animation's two-second wait, so the player sees the
            // check land first.
            yield return StartCoroutine(CoCheckIconAni());

            UIManager.s_Instance.m_BeginnerLoginRewardPopup.HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
            UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(itemList);
        }
        else if (response.ReturnCode == ReturnCode.Already_Completed_Attend)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4175));
        }
        else if (response.ReturnCode == ReturnCode.Dismatch_Target_DisplayKey)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
        }
        else if (response.ReturnCode == ReturnCode.Weekend_Maintenance_Notice_Message)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10202));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    public void ClickGetRewradItem()
    {
        // Same guards as the beginner path, checked against the current month's attendance list
        // and m_AttendCount.
        if (myInfo.num - 1 >= EpicTales.s_Instance.m_protoDataMgr.attendRewardElementDic[EpicTales.s_Instance.m_AttendMonth].attendRewardDataList.Count)
            return;

        if (myInfo.num - 1 != EpicTales.s_Instance.m_AttendCount)
        {
            return;
        }
        else if (myInfo.num - 1 == EpicTales.s_Instance.m_AttendCount && EpicTales.s_Instance.m_AttendReward)
        {
            return;
        }

        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoGetRewardItem());
        }
    }

    IEnumerator CoGetRewardItem()
    {
        var response    = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, bool>("sendAttendReward", EpicTales.s_Instance.m_AttendCount);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.AddRewardItemToInven(response.Result1);
            EpicTales.s_Instance.m_AttendReward = response.Result2;
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            GoodsCanvas.s_Instance.RefreshDayRewardNoti();

            List<SvrRewardItem> itemList = new List<SvrRewardItem>();
            itemList.Add(response.Result1);

            yield return StartCoroutine(CoCheckIconAni());

            if (GoodsCanvas.s_Instance != null)
            {
                // Must be cleared before HidePopup, because DayRewardPopup.HidePopup returns
                // without closing while bNotClickEscape is set.
                GoodsCanvas.s_Instance.bNotClickEscape = false;
            }

            // With bNoti false, DayRewardPopup.HidePopup leaves m_bNotiPopup unchanged and sets
            // bNoti back to true for the next close.
            UIManager.s_Instance.m_DayRewardPopup.bNoti = false;

            UIManager.s_Instance.m_DayRewardPopup.HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
            UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(itemList);
        }
        else if (response.ReturnCode == ReturnCode.Already_Completed_Attend)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4175));
        }
        else if (response.ReturnCode == ReturnCode.Dismatch_Target_DisplayKey)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
        }
        else if (response.ReturnCode == ReturnCode.Weekend_Maintenance_Notice_Message)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10202));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    IEnumerator CoCheckIconAni()
    {
        // Marks the info as claimed so the cell's state matches the check icon now shown.
        myInfo.bGetCheck        = true;
        myInfo.bCurrentCheck    = false;

        checkIcon.gameObject.SetActive(true);

        // Starts at three times size and bounces down to normal over 0.7 s; ignoretimescale makes
        // the tween run in real time regardless of Time.timeScale.
        checkIcon.gameObject.transform.localScale = Vector3.one * 3f;

        iTween.ScaleTo(checkIcon.gameObject, iTween.Hash(
            "scale", Vector3.one, "time", 0.7f, "ignoretimescale", true,
            "EaseType", iTween.EaseType.easeOutBounce));

        // The two-second wait outlasts the tween, giving it time to settle before the caller
        // continues.
        yield return new WaitForSeconds(2f);
    }
}
