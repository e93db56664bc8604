/*
 * Shows the final hero story rewards in a fixed row of reward slots, together with a tooltip that
 * is created on first use and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroStoryLastRewardPopup : UIPopup 
{
    public AchievementRewardItem[] rewardItem;

    private SubInfoTooltip toolTip;

    public void SettingPopup(List<SvrRewardItem> rewardItemList)
    {
        SetToolTip();

        // Slots are filled with rewards in list order; unused slots are hidden, and rewards past
        // the slot count are not shown.
        for (int i = 0; i < rewardItem.Length; i++)
        {
            if(i >= rewardItemList.Count)
            {
                rewardItem[i].gameObject.SetActive(false);
            }
            else
            {
                rewardItem[i].gameObject.SetActive(true);

                rewardItem[i].SettingItem(rewardItemList[i].Vnum, rewardItemList[i].Cnt, false);
            }
        }
    }

    private void SetToolTip()
    {
        // The tooltip prefab is instantiated once and kept under this popup, while InitTooltip
        // runs on every fill.
        if (toolTip == null)
        {
            GameObject fb = EpicTales.s_Instance.ItemInfo;

            GameObject go = Object.Instantiate(fb, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = go.GetComponent<SubInfoTooltip>();

            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroStoryLastRewardPopup);
    }
}
