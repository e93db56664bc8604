/*
 * Confirms buying the item in one port slot with port points. SettingPopup reads the slot's item
 * and count from the shared production-port data, works out the point price, and fills in the
 * icon, count or soul-stone frame. ClickBuy checks the local point balance and the connection,
 * then the SendPortItemBuy coroutine asks the server. On success it stores the new port state,
 * adds the reward to the inventory, refreshes the parent PortPopup through m_PortPopup and shows
 * its item-get popup. mb_BuyState prevents a second request while one is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PortItemBuyPopup : MonoBehaviour
{
    /// <summary>
    /// PortPopup sets this when it creates this popup, and the success path needs it.
    /// </summary>
    public	PortPopup		m_PortPopup;

    public ItemKindSetting	m_ItemKindSetting;
    public Text				mt_Count;
    public Text				mt_Point;

    private ProductionPort	m_ProductionPort;

    private ItemElement		m_ItemElement;

    private int				mi_Index;

    private bool			mb_BuyState = false;

	private int				mi_Vnum;
	private int				mi_Point;

	private ExchangeProbData m_ExchangeProbData = null;

	public GameObject mg_Back;

	private void OnEnable()
	{
		mg_Back.SetActive (true);
	}

	private void OnDisable()
	{
		mg_Back.SetActive (false);
	}

	public void SettingPopup(int Index)
    {
        mi_Index			= Index;

        m_ProductionPort	= EpicTales.s_Instance.m_ProductionPort;

		mi_Vnum				= m_ProductionPort.mlst_ItemVnum[mi_Index];

		// Slots from index 3 up are priced by finding the exchange entry whose item ID and count
		// both match the slot, searching port tables 1 through 7. The inner break ends only that
		// table's scan, so a match in a later table sets the price.
		if (mi_Index >= 3)
		{
			for (int i = 1; i <= 7; i++)
			{
				for (int j = 0; j < EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[i].coinExchangeDataList[0].coinProbDataList.Count; j++)
				{
					if (EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[i].coinExchangeDataList[0].coinProbDataList[j].ItemID == mi_Vnum
						&& EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[i].coinExchangeDataList[0].coinProbDataList[j].ItemCnt == m_ProductionPort.mlst_ItemCount[mi_Index])
					{
						m_ExchangeProbData = EpicTales.s_Instance.m_protoDataMgr.productionPortElementDic[i].coinExchangeDataList[0].coinProbDataList[j];
						mi_Point = m_ExchangeProbData.ItemCoin;
						break;
					}
				}
			}
		}
		else
		{
			// Lower slots cost 10 points per item, so a slot holding 5 costs 50.
			mi_Point = 10 * m_ProductionPort.mlst_ItemCount[mi_Index];
		}

		m_ItemKindSetting.SetItem (mi_Vnum, 1);

		// The count label is hidden by default and shown only for the seed, item and shoes kinds.
		mt_Count.gameObject.SetActive (false);

        switch (TYPE_COMMON.FindType(mi_Vnum))
        {
            case eItemKind.Seed:
			case eItemKind.Item:
			case eItemKind.Shoes:
			{
				mt_Count.gameObject.SetActive (true);

				mt_Count.text = string.Format("x{0}", m_ProductionPort.mlst_ItemCount[mi_Index]);
			}
			break;
		
			case eItemKind.Hero:
			break;

			case eItemKind.SoulStone:
			{
				// For soul stones, the slot count selects the frame sprite instead of a count
				// label.
				m_ItemKindSetting.mi_SoulStoneFrame.sprite
				= EpicTales.s_Instance.getSoulStoneFrame(m_ProductionPort.mlst_ItemCount[mi_Index]);
			}
			break;
		}

		mt_Point.text = mi_Point.ToString ();
    }

    public void ClickCancel()
    {
        gameObject.SetActive(false);
    }

    public void ClickBuy()
    {
        if (mb_BuyState)
        {
            return;
        }

		// The price is checked against the locally held points before any request is sent.
		if (mi_Point > EpicTales.s_Instance.m_ProductionPort.mi_Point)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(258));
            return;
        }

        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        mb_BuyState = true;

        StartCoroutine("SendPortItemBuy");
    }

    IEnumerator SendPortItemBuy()
    {
        // Only the slot index is sent; the server replies with the new port state and the reward
        // item.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionPort, SvrRewardItem>("SendPortBuyItem", mi_Index);

        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            // Port data is stored before PortPopup.SettingPopup runs, so the refreshed slots and
            // point total show the result of this purchase.
            EpicTales.s_Instance.SetProductionInfo(response.Result1);

            EpicTales.s_Instance.AddRewardItemToInven(response.Result2);

            EpicTales.s_Instance.m_InfoNotifyData.setNotify ();

            m_PortPopup.SettingPopup();

			m_PortPopup.m_ItemGetPopup.gameObject.SetActive (true);

			// The kind is derived from the reward's vnum so the item-get popup can lay out that
			// reward.
			eItemKind m_Kind		= TYPE_COMMON.FindType(response.Result2.Vnum);

			m_PortPopup.m_ItemGetPopup.SettingPopup
			(
				ProductionSubMenuKind_E.Port, 
				m_Kind, 
				response.Result2.Vnum, 
				response.Result2.Cnt
			);
			
			gameObject.SetActive(false);
        }
        else
        {
			if (response.ReturnCode == (int)ReturnCode.Not_Found_Hero_SoulStone_Exchange_Mat)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(256));
			}
			else if (response.ReturnCode == (int)ReturnCode.Less_Hero_SoulStone_Exchange_Mat_Count)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(257));
			}
			else
			{
				// Other codes go to the generic network error handler.
				NetworkMgr.Instance.ProcessError (response);
				DBG.Log(response.ReturnCode);
				mb_BuyState = false;
				yield break;
			}
        }

        mb_BuyState = false;
    }


}
