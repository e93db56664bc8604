/*
 * Shows a two-stage treasure reward popup. SettingPopup fills the item slots with the first reward
 * list and keeps a copy of the second; the first button press swaps in that second list, and the
 * next press closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureRewardOpenPopup : MonoBehaviour {

    public AchievementRewardItem[] rewardItem;
    public Text btnText;
    public Text titleText;

    /// <summary>
    /// Copy of the second list, shown on the first press; the FriendShip removal edits this copy,
    /// not the caller's list.
    /// </summary>
    private List<RewardItem> openRewardItemList;

    private SubInfoTooltip toolTip;

    private bool bOpen;

    public void SettingPopup(List<SvrRewardItem> firstItemList, List<RewardItem> secondItemList)
    {
        bOpen = false;
        btnText.text = Translation.GetStr(4468);
        titleText.text = Translation.GetStr(10095);

        SetToolTip();

        SetFirstItemList(firstItemList);
        openRewardItemList = new List<RewardItem>(secondItemList);
    }

    public void HidePopup()
    {
        // The first press only reveals the second list, plays UI sound 35 and relabels the button;
        // the popup closes on the next press.
        if(bOpen == false)
        {
            bOpen = true;
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(35, -1, false);
            SetSecondItemList(openRewardItemList);
            btnText.text = Translation.GetStr(10139);
            return;
        }

        if(BattleMgr.s_Instance != null)
            BattleMgr.s_Instance.rewardUIMgr.SetToolTip();

        gameObject.SetActive(false);
    }

    private void SetToolTip()
    {
        // The tooltip is made once from the ItemInfo prefab and parented under the popup, and it
        // is reset on every SettingPopup.
        if(toolTip == null)
        {
            GameObject infoObj = EpicTales.s_Instance.ItemInfo;
            GameObject newObj = (GameObject)Instantiate(infoObj, Vector3.zero, Quaternion.identity);
            toolTip = newObj.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    void SetFirstItemList(List<SvrRewardItem> itemList)
    {
        // Slots past the item count are hidden, and items past the slot count are not shown.
        for (int i = 0; i < rewardItem.Length; i++)
        {
            if (i >= itemList.Count)
            {
                rewardItem[i].gameObject.SetActive(false);
            }
            else
            {
                rewardItem[i].gameObject.SetActive(true);

                rewardItem[i].SettingItem(itemList[i].Vnum, itemList[i].Cnt, true);
            }
        }
    }

    void SetSecondItemList(List<RewardItem> itemList)
    {
        //최초 보상 오픈 팝업에서 우애는 제외한다
        for (int i = 0; i < itemList.Count; i++)
        {
            // Only the first FriendShip item is removed because of the break; any further
            // FriendShip items still show.
            if(TYPE_COMMON.FindType(itemList[i].vnum) == eItemKind.FriendShip)
            {
                itemList.RemoveAt(i);
                break;
            }
        }

        for (int i = 0; i < rewardItem.Length; i++)
        {
            if (i >= itemList.Count)
            {
                rewardItem[i].gameObject.SetActive(false);
            }
            else
            {
                rewardItem[i].gameObject.SetActive(true);

                rewardItem[i].SettingItem(itemList[i].vnum, itemList[i].cnt, false);
            }
        }
    }
}
