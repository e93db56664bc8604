using UnityEngine;
using UnityEngine.UI;

public class BoxGatchaItemCell : MonoBehaviour 
{
    public AchievementRewardItem boxItem;
    public Text itemCnt;

    public void SettingCell(int itemId, int currentCnt, int maxCnt)
    {
        boxItem.SettingItem(itemId, 0, false);
        // Shows drawn over total, e.g. 3 drawn of 5 reads "3/5" (ShopMenu offers a reset once each reads full).
        itemCnt.text = string.Format( "{0}/{1}", currentCnt, maxCnt );
    }
}
