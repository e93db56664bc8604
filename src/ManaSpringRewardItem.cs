/*
 * Shows one guild attendance reward tier: its attendance threshold, the reward item, and whether
 * it is claimable or already claimed. SettingCell computes the threshold from the cell index and
 * refreshes the state. ClickGetRewardItem allows a claim only when the tier is the very next one
 * after the member's last claimed threshold. The server reply stores the new claimed threshold,
 * adds the item to the inventory and plays a fly-in animation of a duplicate item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

public class ManaSpringRewardItem : MonoBehaviour
{
    public Image activeImage;
    public Text manaNumText;
    public AchievementRewardItem rewardItem;
    public AchievementRewardItem animItem;
    public PositionAnimation posAnim;
    public Image getTitle;

    private int myIdx;
    /// <summary>
    /// The attendance count this tier needs, derived from myIdx by SetMyAttendNum.
    /// </summary>
    private int myAttendNum;

    void Awake()
    {
        // The animated duplicate stays hidden until a claim succeeds.
        animItem.gameObject.SetActive(false);
    }

    public void SettingCell(int idx, int vNum, int cnt)
    {
        animItem.gameObject.SetActive(false);
        myIdx = idx;
        SetMyAttendNum();

        SettingItem(vNum, cnt);
        CheckActiveImage();
    }

    void SettingItem(int vNum, int cnt)
    {
        rewardItem.SettingItem(vNum, cnt, false);
        animItem.SettingItem(vNum, cnt, false);
    }

    /// <summary>
    /// In the editor the thresholds step by one; elsewhere they step by five. Index 2 gives 3 in
    /// the editor and 15 on a device.
    /// </summary>
    void SetMyAttendNum()
    {
        if (Application.isEditor)
        {
            myAttendNum = myIdx + 1;
        }
        else
        {
            myAttendNum = (myIdx + 1) * 5;
        }

        manaNumText.text = myAttendNum.ToString();
    }

    public void CheckActiveImage()
    {
        // The member's AttendReward holds the highest threshold already claimed. Reaching this
        // tier's threshold marks it claimed. Otherwise the active highlight shows only when the
        // guild's AttendCount has reached the threshold.
        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MemberDic[EpicTales.s_Instance.m_Id].AttendReward >= myAttendNum) {
            activeImage.gameObject.SetActive(false);
            getTitle.gameObject.SetActive(true);
        }
        else {
            getTitle.gameObject.SetActive(false);
            if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount >= myAttendNum) {
                activeImage.gameObject.SetActive(true);
            }
            else {
                activeImage.gameObject.SetActive(false);
            }
        }
    }

    public void ClickGetRewardItem()
    {
        // The guild's attendance must first reach this tier. A state of 0 or -1 from
        // GetStateAttend then blocks the claim, and -1 also closes the alliance menu.
        if (myAttendNum > UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4129));
            return;
        }
        else if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateAttend(EpicTales.s_Instance.m_Id) == 0) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4130));
            return;
        }
        else if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateAttend(EpicTales.s_Instance.m_Id) == -1) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4075));
            UIManager.s_Instance.HideMenu(MENUNAME_E.AllianceMenu, false);
            return;
        }

        // Computes the threshold that follows the last claimed one. On a device: 0→5, 15→20,
        // 20→30, and 30 ends with notice 10168. In the editor: 0→1, 3→4, 4→6, and 6 ends.
        byte nextReward = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MemberDic[EpicTales.s_Instance.m_Id].AttendReward;
        if (Application.isEditor && nextReward == 4) {
            nextReward = 6;
        }
        else if (Application.isEditor && (nextReward < 4)) {
            ++nextReward;
        }
        else if (Application.isEditor && (nextReward == 6)) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
            return;
        }
        else if (!Application.isEditor && (nextReward == 20)) {
            nextReward = 30;
        }
        else if (!Application.isEditor && (nextReward < 20)) {
            nextReward += 5;
        }
        else if (!Application.isEditor && (nextReward == 30)) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
            return;
        }

        // Only the tier whose threshold equals nextReward may claim. Earlier tiers get notice
        // 4132, later ones notice 10168.
        if (nextReward < myAttendNum) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4132));
            return;
        }
        else if (nextReward > myAttendNum){
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
            return;
        }

        // 출석보상 받기
        if (NetworkMgr.IsConnected()) {
            StartCoroutine(GuildMgr.s_Instance.getRewardAttendGuildOPR(
                UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId,
                EpicTales.s_Instance.m_Id,
                getAttendRewardItemOPRDelegate));
        }
    }

    public void getAttendRewardItemOPRDelegate(sbyte returnCode, DateTime theEndTime, byte attendReward, GuildReward guildReward)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode)) {
            DBG.Log("[getAttendRewardItemOPRDelegate] Success! endGetAttendRewardItemTTime:" + theEndTime);
            DBG.Log("attendReward = " + attendReward);

            // The server's attendReward replaces the local claimed threshold, so CheckActiveImage
            // below switches this tier to claimed.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MemberDic[EpicTales.s_Instance.m_Id].AttendReward = attendReward;

            SvrRewardItem rItem = new SvrRewardItem();
            rItem.Vnum = guildReward.itemVnum;
            rItem.Cnt = guildReward.itemCnt;
            EpicTales.s_Instance.AddRewardItemToInven(rItem);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            List<SvrRewardItem> rList = new List<SvrRewardItem>();
            rList.Add(rItem);

            CheckActiveImage();
            StartCoroutine(CoCheckAnim());
        }
        else {
            DBG.Log("[getAttendRewardItemOPRDelegate] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// Shows the duplicate item, waits frame by frame while posAnim reports playing, then hides it
    /// again.
    /// </summary>
    IEnumerator CoCheckAnim()
    {
        animItem.gameObject.SetActive(true);
        posAnim.Play();
        while (posAnim.mb_IsPlay) {
            yield return null;
        }
        animItem.gameObject.SetActive(false);
    }
}
