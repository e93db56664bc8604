/*
 * Lets the player pick several soul stones and sell them in one server request. SettingPopup fills
 * the scroller with one cell per stone, in the order of mlst_SoulStoneInven after the low-quality
 * sort call. SelectCell and DetachCell keep each cell's flag in step with the list of selected
 * slot keys. ClickSell confirms with the player, then CoSoulStoneSell sends a copy of those keys.
 * On success it updates gold and the inventory and rebuilds the list. mb_SendSell holds off a
 * second sale and closing the popup until the request has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// Sells several soul stones at once for gold. The inventory is listed from the lowest quality
/// up; tapping a cell selects or releases it, and a long press shows the stone's details.
/// </summary>
public class SoulStoneSellPopup : UIPopup
{
    public Text mt_SelectCount;
    public Text mt_HaveCount;
    public ButtonSound sellBtn;
    public SoulStoneInfoPopup m_SoulStoneInfoPopup;
    public ReuseableScroller m_ReuseableScroller;

    /// <summary>
    /// Slot keys of the selected stones; SelectCell adds a key at most once, so this list never
    /// holds duplicates.
    /// </summary>
    List<long> mlst_SelectSlotKey = new List<long>();
    /// <summary>
    /// True from the player's confirmation until CoSoulStoneSell finishes, on every outcome;
    /// ClickSell and HidePopup return early while it is set.
    /// </summary>
    bool mb_SendSell = false;

    public void SettingPopup()
    {
        m_SoulStoneInfoPopup.gameObject.SetActive(false);
        mlst_SelectSlotKey.Clear();

        m_ReuseableScroller.Clear();
        EpicTales.s_Instance.setQualitySortSoulStoneInvenListLowSort();
        List<ProtoSoulStone> list = EpicTales.s_Instance.mlst_SoulStoneInven;
        for (int i = 0; i < list.Count; i++)
        {
            SoulStoneCellInfo sci = new SoulStoneCellInfo();
            // The cell's position in the scroller; SelectCell and DetachCell are called with this
            // index.
            sci.mi_Index = i;
            sci.m_ProtoSoulStone = list[i];
            sci.mb_Select = false;
            m_ReuseableScroller.Add(sci);
        }
        // FocusIndex runs only when there is at least one cell; with an empty inventory the list
        // stays empty and both counts show 0.
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);

        RefreshCount();
    }

    void RefreshCount()
    {
        mt_SelectCount.text = mlst_SelectSlotKey.Count.ToString();
        mt_HaveCount.text = EpicTales.s_Instance.soulStoneInven.Count.ToString();
        // Selling needs at least one selected stone; ClickSell checks the same condition again.
        sellBtn.interactable = mlst_SelectSlotKey.Count > 0;
    }

    public void SelectCell(int index)
    {
        SoulStoneCellInfo sci = (SoulStoneCellInfo)m_ReuseableScroller[index];
        // Tapping an already selected cell twice still leaves one key, so the count stays 1.
        if (!mlst_SelectSlotKey.Contains(sci.m_ProtoSoulStone.slotKey))
            mlst_SelectSlotKey.Add(sci.m_ProtoSoulStone.slotKey);
        sci.mb_Select = true;
        m_ReuseableScroller.RefreshIndex(index);
        RefreshCount();
    }

    public void DetachCell(int index)
    {
        SoulStoneCellInfo sci = (SoulStoneCellInfo)m_ReuseableScroller[index];
        // Removing a key that is not in the list does nothing, so detaching an unselected cell
        // only clears its flag.
        mlst_SelectSlotKey.Remove(sci.m_ProtoSoulStone.slotKey);
        sci.mb_Select = false;
        m_ReuseableScroller.RefreshIndex(index);
        RefreshCount();
    }

    /// <summary>
    /// Asks once more, then sends every selected stone in one SendSoulStoneSell.
    /// </summary>
    public void ClickSell()
    {
        if (mb_SendSell || mlst_SelectSlotKey.Count == 0)
            return;
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
        UIManager.s_Instance.m_ChoosePopup.SettingPopup(true, Translation.GetStr(504), string.Format("<color=#FFCC00>{0}</color>", Translation.GetStr(501)), Translation.GetStr(176),
            bOk =>
            {
                if (bOk)
                {
                    mb_SendSell = true;
                    StartCoroutine(CoSoulStoneSell());
                    UIManager.s_Instance.m_ChoosePopup.HidePopup();
                }
            });
    }

    IEnumerator CoSoulStoneSell()
    {
        // This snapshot is what is sent and what gets removed afterwards; SettingPopup clears
        // mlst_SelectSlotKey before the removal loop would need it.
        List<long> keys = new List<long>(mlst_SelectSlotKey);
        Response<int> response = NetworkMgr.GameServer.SendOPREncrypted<int>("SendSoulStoneSell", keys);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            // The result is the new gold total, which replaces the local value rather than being
            // added to it.
            EpicTales.s_Instance.m_iGold = response.Result;
            for (int i = 0; i < keys.Count; i++)
            {
                if (EpicTales.s_Instance.soulStoneInven.ContainsKey(keys[i]))
                    EpicTales.s_Instance.soulStoneInven.Remove(keys[i]);
            }

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(208));
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            // Rebuilds the cells from the trimmed inventory and clears the selection.
            SettingPopup();
        }
        else if (response.ReturnCode == 32)
        {
            // On this return code the inventory and the selection are left as they were.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(209));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
        mb_SendSell = false;
    }

    public void ShowSoulStoneInfoPopup(Transform tf, ProtoSoulStone pss)
    {
        // The position is set in the cell's local space. SetParent keeps world position by
        // default, so after moving back under the popup the info box stays 10 units above the
        // cell.
        m_SoulStoneInfoPopup.transform.SetParent(tf);
        m_SoulStoneInfoPopup.transform.localPosition = new Vector3(0f, 10f, 0f);
        m_SoulStoneInfoPopup.transform.SetParent(transform);
        m_SoulStoneInfoPopup.gameObject.SetActive(true);
        m_SoulStoneInfoPopup.Setting(pss);
    }

    public void HideSoulStoneInfoPopup()
    {
        m_SoulStoneInfoPopup.gameObject.SetActive(false);
    }

    public void HidePopup()
    {
        if (mb_SendSell)
            return;

        // Empties the scroller before hiding, so the next SettingPopup starts from no cells.
        m_ReuseableScroller.Clear();
        m_ReuseableScroller.ForceUpdate();
        UIManager.s_Instance.HidePopup(POPUPNAME_E.SoulStoneSellPopup);

        // The hero's soul stone page reflects the sale when the popup closes.
        if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
            UIManager.s_Instance.m_HeroPlaceMenu.ReSetting(UIManager.s_Instance.m_HeroPlaceMenu.GetSelectBaseObj().m_iVnum);
    }
}
