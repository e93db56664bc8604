using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward slot (icon, frame, grade star, seed mark, count) used by the mission, mail, quest
/// and reward popups. It remembers its reward so that a press shows the reward tooltip.
/// </summary>
public class AchievementRewardItem : ToolTipButton
{
    public Image itemImage;
    public Image itemFrame;
    public Image emptyImage;
    public Image starImage;
    public Image seedIcon;
    public Image mi_Amulet;
    public Text countText;

    public int itemVNum;
    public int itemCnt;

    /// <summary>
    /// Shows reward vnum with count cnt. With bHideCnt the count is not drawn for plain items,
    /// seeds and boost items (the tooltip still gets the real count).
    /// </summary>
    public void SettingItem(int vnum, int cnt, bool bHideCnt = true)
    {
        itemVNum = vnum;
        itemCnt = cnt;
        if (bHideCnt)
        {
            eItemKind kind = TYPE_COMMON.FindType(vnum);
            if (kind == eItemKind.Item || kind == eItemKind.Seed || kind == eItemKind.BoostItem)
                cnt = 0;
        }
        EpicTales.s_Instance.SetRewardSetting(itemImage, itemFrame, emptyImage, starImage, seedIcon, countText, vnum, cnt, mi_Amulet);
    }

    /// <summary>Shows the slot empty; an empty slot opens no tooltip.</summary>
    public void EmptyItem()
    {
        itemVNum = 0;
        itemCnt = 0;
        EpicTales.s_Instance.SetRewardEmpty(itemImage, itemFrame, emptyImage, starImage, seedIcon, countText, mi_Amulet);
    }

    protected override void PrefareDownEvent()
    {
        if (itemVNum == 0)
        {
            isShowActive = false;
            return;
        }
        isShowActive = true;
        EpicTales.s_Instance.SetRewardToolTip(itemVNum, itemCnt);
    }
}
