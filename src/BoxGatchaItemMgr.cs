/*
 * Fills a fixed row of prize cells from the box gacha prize table and the event shop's drawn
 * counts, and resets the box on request. Both SettingInfo and a successful reset run
 * SetBoxCellList. The reset asks for confirmation first, then sends the server request and, on
 * success, stores the returned event shop state before redrawing the cells.
 */
using Locus.NetMessage;
using System.Collections;
using UnityEngine;

public class BoxGatchaItemMgr : MonoBehaviour
{
    public BoxGatchaItemCell[] boxCellList;

    public void SettingInfo()
    {
        SetBoxCellList();
    }

    void SetBoxCellList()
    {
        var protoBoxList = EpicTales.s_Instance.m_protoDataMgr.boxGachaDataList;
        var resultBoxList = EpicTales.s_Instance.m_EventShop.BoxItemCountList;

        for (int i = 0; i < boxCellList.Length; i++)
        {
            // Cells past the end of the prize table, or whose entry has ItemID 0, are hidden; for
            // example, 8 cells with 6 entries hide cells 6 and 7.
            if (i >= protoBoxList.Count || protoBoxList[i].ItemID == 0)
                boxCellList[i].gameObject.SetActive(false);
            else
            {
                boxCellList[i].gameObject.SetActive(true);

                // Assumes the drawn-count list has at least as many entries as the prize list
                // and the same order.
                boxCellList[i].SettingCell(protoBoxList[i].ItemID, resultBoxList[i], protoBoxList[i].ItemCnt);
            }
        }
    }

    public void ClickResetBtn()
    {
        UIManager.s_Instance.m_ShopBuyResultPopup.ShowChoosePopup();
        UIManager.s_Instance.m_ShopBuyResultPopup.choosePopup.SettingPopup(true, Translation.GetStr(4441), Translation.GetStr(4442), Translation.GetStr(10096),
            (bOk) =>
            {
                // The reset coroutine starts only when the player confirms and the server is
                // connected; otherwise nothing happens.
                if (bOk && NetworkMgr.IsConnected())
                {
                    StartCoroutine(CoResetBoxList());
                }
            });
    }

    public IEnumerator CoResetBoxList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrEventShop>( "sendShopBoxEventReset" );
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            UIManager.s_Instance.m_ShopBuyResultPopup.choosePopup.HidePopup();
            
            // The server's new state is stored first so that SetBoxCellList reads the reset
            // counts.
            EpicTales.s_Instance.SetEventShop( response.Result );
            SetBoxCellList();
        }
        else 
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }
}
