using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what was just received: the rewards of a claimed achievement step, or a list of reward
/// items handed out by the server (mail, attendance, quest, hero story, guild dinner).
/// </summary>
public class AchievementRewardPopup : UIPopup
{
    public AchievementRewardItem[] rewardItemList;
    public Text mt_LordExp;
    public GameObject mg_LordExp;

    private SubInfoTooltip toolTip;

    /// <summary>
    /// Rewards of the step just claimed. Callers raise iRewardStep before opening the popup, so
    /// the claimed step is the one below it.
    /// </summary>
    public void SettingPopup(AchievementElement element, bool bSound)
    {
        List<SvrRewardItem> items = new List<SvrRewardItem>();
        if (element != null && element.rewardList != null && element.rewardList.Count > 0)
        {
            int step = Mathf.Clamp(element.iRewardStep - 1, 0, element.rewardList.Count - 1);
            List<AchievementRewardData> dataList = element.rewardList[step].rewardDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                SvrRewardItem item = new SvrRewardItem();
                item.Vnum = dataList[i].RewardType;
                item.Cnt = dataList[i].RewardValue;
                items.Add(item);
            }
        }

        SettingItems(items, bSound);

        if (mg_LordExp != null)
            mg_LordExp.SetActive(element != null && element.LordExp > 0);
        if (element != null)
            mt_LordExp.text = string.Format("+{0}", element.LordExp);
    }

    /// <summary>
    /// Rewards as the server sent them. bSound plays the reward sound.
    /// </summary>
    public void SettingPopup(List<SvrRewardItem> itemList, bool bSound = true)
    {
        SettingItems(itemList, bSound);

        if (mg_LordExp != null)
            mg_LordExp.SetActive(false);
        mt_LordExp.text = string.Empty;
    }

    void SettingItems(List<SvrRewardItem> itemList, bool bSound)
    {
        if (bSound)
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);

        SetToolTip();

        if (rewardItemList == null)
            return;

        // Slots beyond the reward count are hidden; rewards beyond the slot count are not shown.
        for (int i = 0; i < rewardItemList.Length; i++)
        {
            if (itemList == null || i >= itemList.Count)
            {
                rewardItemList[i].gameObject.SetActive(false);
                continue;
            }
            rewardItemList[i].gameObject.SetActive(true);
            rewardItemList[i].SettingItem(itemList[i].Vnum, itemList[i].Cnt, false);
        }
    }

    void SetToolTip()
    {
        if (toolTip == null)
        {
            GameObject fb = EpicTales.s_Instance.ItemInfo;
            GameObject go = Instantiate(fb, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = go.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.AchievementRewardPopup);
    }
}
