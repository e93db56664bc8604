using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Event tab of the shop: the event summon cells, the bonus count towards the next bonus reward
/// and what is left in the event box. ShopMenu refreshes it after every event purchase.
/// </summary>
public class EventMenu : MonoBehaviour
{
    public ShopCell[] shopCells;
    public Text mt_BonusCount;
    public Text mt_BoxRemain;

    /// <summary>
    /// The cells rebuild themselves when they are enabled, so each active cell is switched off
    /// and on again; the event counters are redrawn from EpicTales.m_EventShop.
    /// </summary>
    public void RefreshAllCell()
    {
        if (shopCells != null)
        {
            for (int i = 0; i < shopCells.Length; i++)
            {
                if (shopCells[i] == null || !shopCells[i].gameObject.activeSelf)
                    continue;
                shopCells[i].gameObject.SetActive(false);
                shopCells[i].gameObject.SetActive(true);
            }
        }

        EventShopElement eventShop = EpicTales.s_Instance.m_EventShop;
        mt_BonusCount.text = eventShop.BonusBuyCount.ToString();

        // Items left in the box: each entry's table count minus what was drawn.
        int remain = 0;
        int total = 0;
        var boxList = EpicTales.s_Instance.m_protoDataMgr.boxGachaDataList;
        for (int i = 0; i < boxList.Count; i++)
        {
            int drawn = i < eventShop.BoxItemCountList.Count ? eventShop.BoxItemCountList[i] : 0;
            remain += Mathf.Max(0, boxList[i].ItemCnt - drawn);
            total += boxList[i].ItemCnt;
        }
        mt_BoxRemain.text = string.Format("{0}/{1}", remain, total);
    }
}
