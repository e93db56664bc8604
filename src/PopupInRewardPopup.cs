/*
 * Shows a titled reward list by filling a fixed set of slot objects from server reward items, each
 * marked unlocked, and attaches a shared item tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PopupInRewardPopup : MonoBehaviour
{
    public Text titleText;
    public Text btnText;
    public AchievementRewardItem[] rewardItemList;

    private SubInfoTooltip toolTip;

    public void SettingPopup(List<SvrRewardItem> itemList, string title, string btn)
    {
        titleText.text = title;
        btnText.text = btn;

        SetToolTip();
        for (int i = 0; i < rewardItemList.Length; i++)
        {
            // Slots past the item count are hidden; items past the slot count are not shown.
            if (i >= itemList.Count)
            {
                rewardItemList[i].gameObject.SetActive(false);
                continue;
            }
            else
                rewardItemList[i].gameObject.SetActive(true);
            // 도감에서는 잠금 표시를 해봐야 의미가 없으니 무조건 해제를 설정한다.
            rewardItemList[i].SettingItem(itemList[i].Vnum, itemList[i].Cnt, false);
        }
    }

    /// <summary>
    /// The tooltip prefab is instantiated and parented to this popup only once, then reset with
    /// InitTooltip on each setup.
    /// </summary>
    void SetToolTip()
    {
        if (toolTip == null)
        {
            GameObject toolTipObj = EpicTales.s_Instance.ItemInfo;
            GameObject obj = Instantiate(toolTipObj, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = obj.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
