/*
 * Fills one reward slot with an item's image, frame, star, count and marker icons through shared
 * EpicTales helpers, and opens the item tooltip when pressed. An itemVNum of 0 marks the slot as
 * empty and turns the tooltip off.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonRewardItem : ToolTipButton
{
    public Image itemImage;
    public Image itemFrame;
    public Image emptyImage;
    public Image starImage;
    public Image mi_Amulet;

    public Image redIcon;

    public Image seedIcon;

    public Text countText;

    public int itemVNum;
    public int itemCnt;

    public void SettingItem(int itemVNum, int iCnt, bool bHideCnt = true)
    {
        this.emptyImage.gameObject.SetActive(false);
        this.itemVNum = itemVNum;
        itemCnt = iCnt;
		// With bHideCnt set, the Item, Seed and BoostItem kinds are drawn with count 0, while
		// itemCnt keeps the real count for the tooltip.
		if (bHideCnt)
		{
			if(TYPE_COMMON.FindType(itemVNum) == eItemKind.Item ||
			   TYPE_COMMON.FindType(itemVNum) == eItemKind.Seed ||
			   TYPE_COMMON.FindType(itemVNum) == eItemKind.BoostItem)
			{
				iCnt = 0;
			}
		}
        EpicTales.s_Instance.SetRewardSetting(itemImage, itemFrame, emptyImage, starImage, seedIcon, countText, itemVNum, iCnt, mi_Amulet);

        if (TYPE_COMMON.FindType(itemVNum) == eItemKind.Seed)
        {
            if (redIcon)
            {
                // Seeds are checked with the negated vNum, so 7 is passed as -7.
                redIcon.gameObject.SetActive(EpicTales.s_Instance.CheckItemNeedHero(-itemVNum));
            }
        }
        else
        {
            if (redIcon)
            {
                redIcon.gameObject.SetActive(EpicTales.s_Instance.CheckItemNeedHero(itemVNum));
            }
        }
    }

    public void EmptyItem()
    {
        // itemCnt is left as it was; only itemVNum 0 stops the tooltip.
        itemVNum = 0;
        EpicTales.s_Instance.SetRewardEmpty(itemImage, itemFrame, emptyImage, starImage, seedIcon, countText, mi_Amulet);

        if (redIcon)
        {
            redIcon.gameObject.SetActive(false);
        }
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
