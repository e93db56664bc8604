using UnityEngine;
using UnityEngine.UI;

public class BoxGatchaItemCell : MonoBehaviour 
{
    public AchievementRewardItem boxItem;
    public Text itemCnt;

    public void SettingCell(int itemId, int currentCnt, int maxCnt)
    {
        boxItem.SettingItem(itemId, 0, false);
        // Shows remaining over total, e.g. 3 remaining of 5 reads "3/5".
        itemCnt.text = string.Format( "{0}/{1}", currentCnt, maxCnt );
    }
}
