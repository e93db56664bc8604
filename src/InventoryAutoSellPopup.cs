/*
 * Shows every inventory item of type BuyItem with the total gold they would sell for, and on
 * confirmation asks the game server to sell them all at once. SettingPopup fills the icon slots
 * and the gold total from the shared inventory in EpicTales.s_Instance. ClickSell checks the
 * connection and an in-flight flag, then starts the SendAllBuyItemSell coroutine. On success the
 * coroutine takes the server's gold total, removes the BuyItem stacks locally, refreshes the
 * inventory menu and closes the popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class InventoryAutoSellPopup : UIPopup
{
    public Text mt_GoldCount;
    public Image[] mi_ItemIcon;
    public Text[] mt_ItemCount;

    /// <summary>
    /// Sum of sell price times count over the listed stacks; reset and rebuilt on each SetItem
    /// call.
    /// </summary>
    private int mi_Gold;

    /// <summary>
    /// True while a sell-all request is pending so repeated clicks send nothing more; the coroutine
    /// clears it after every outcome.
    /// </summary>
    private bool mb_SendAllSell;

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.InventoryAutoSellPopup);
    }

    public void SettingPopup()
    {
        SetItem();
    }

    private void SetItem()
    {
        // Hide every slot first so slots filled by an earlier listing do not stay visible.
        for (int i = 0; i < mi_ItemIcon.Length; i++)
        {
            mi_ItemIcon[i].gameObject.SetActive(false);
        }

        int iSlotIndex = 0;
        mi_Gold = 0;

        foreach (KeyValuePair<int, ProtoItem> pair in EpicTales.s_Instance.itemInven)
        {
            if (pair.Value.itemElement.ItemType != eItemType.BuyItem)
                continue;

            // Each BuyItem stack takes the next slot in inventory order, so mi_ItemIcon and
            // mt_ItemCount need at least as many entries as there are BuyItem stacks.
            mi_ItemIcon[iSlotIndex].gameObject.SetActive(true);
            mi_ItemIcon[iSlotIndex].sprite = EpicTales.s_Instance.getItemIcon(pair.Value.itemElement.ItemIcon);

            if (pair.Value.Count > 1)
            {
                mt_ItemCount[iSlotIndex].text = string.Format("x{0}", pair.Value.Count);
            }
            else
            {
                // A single space blanks the label, so only stacks of two or more show a count such
                // as "x3".
                mt_ItemCount[iSlotIndex].text = " ";
            }

            // Example: a stack of 3 with Sell 20 adds 60 to the total.
            mi_Gold += pair.Value.itemElement.Sell * pair.Value.Count;

            iSlotIndex++;
        }

        // "n0" gives group separators and no decimals, e.g. 12500 shows as "12,500" in an English
        // culture.
        mt_GoldCount.text = mi_Gold.ToString("n0");
    }

    public void ClickCancel()
    {
        HidePopup();
    }

    public void ClickSell()
    {
        if(NetworkMgr.IsConnected() == false)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        if (this.mb_SendAllSell)
            return;
        this.mb_SendAllSell = true;
        base.StartCoroutine("SendAllBuyItemSell");
    }

    IEnumerator SendAllBuyItemSell()
    {
        Response<int>	response	= NetworkMgr.GameServer.SendOPREncrypted<int>("SendGoldItemAllSell");
        // Suspends the coroutine, with a loading bar, until the request finishes.
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            int iOldGold = EpicTales.s_Instance.m_iGold;
            // The result is the new gold total, not a gain; e.g. 1000 before and 1600 after passes
            // 600 to AchievementUpdate.
            EpicTales.s_Instance.m_iGold = response.Result;
            EpicTales.s_Instance.AchievementUpdate(29, EpicTales.s_Instance.m_iGold - iOldGold);

            // Keys are copied first so the loop does not enumerate itemInven itself while
            // DelInvenItem runs on it.
            List<int> keys = new List<int>(EpicTales.s_Instance.itemInven.Keys);

            for (int i = 0; i < keys.Count; i++)
            {
                ProtoItem pi = EpicTales.s_Instance.itemInven[keys[i]];
                if (pi.itemElement.ItemType == eItemType.BuyItem)
                    EpicTales.s_Instance.DelInvenItem(pi.Vnum, pi.Count);
            }

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(16, -1);
            HidePopup();
        }
        else if (response.ReturnCode == 32)
        {
            // Return code 32 gets its own notice text instead of the general error handling below.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(185));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }

        this.mb_SendAllSell = false;
    }

}
