/*
 * Confirms and buys the coin exchange entry currently selected in the coin exchange menu.
 * SettingPopup copies that menu's button number and item index, and every later step uses them to
 * read coinExchangeDic. ClickBuyBtn checks the soul stone inventory limit and the connection.
 * CoBuyItem then sends the purchase and, on success, updates the inventory, the sold-out mark and
 * the matching currency, and swaps the confirm view for the result view.
 */
using UnityEngine;
using System.Collections;

public class CoinExchangeResultPopup : UIPopup 
{
	public Transform confirmItemTrans;
	public Transform otherResultItemTrans;
	public CoinExchangeMenuItemInfo confirmItemInfo;
	public CoinExchangeMenuItemInfo otherResultItemInfo;
	int itemIdx;
	int btnNum;

	public void SettingPopup()
	{
		btnNum = UIManager.s_Instance.m_CoinExchangeMenu.currentBtnNum;
		itemIdx = UIManager.s_Instance.m_CoinExchangeMenu.currentItemIdx;

		otherResultItemTrans.gameObject.SetActive(false);
		confirmItemTrans.gameObject.SetActive(true);

		// The dictionary key is one above the button number, so button 0 reads entry 1, and the
		// same offset is sent to the server.
		confirmItemInfo.SettingConfirmItem(btnNum, EpicTales.s_Instance.coinExchangeDic[btnNum+1].exchangeDataList[itemIdx]);
	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.CoinExchangeResultPopup);
	}

	public void ClickBuyBtn()
	{
		if(TYPE_COMMON.FindType(EpicTales.s_Instance.coinExchangeDic[btnNum+1].exchangeDataList[itemIdx].Vnum) == eItemKind.SoulStone)
		{
			// A soul stone purchase is refused locally once the inventory holds 200 or more
			// entries; the server's code 54 leads to the same popup.
			if(EpicTales.s_Instance.soulStoneInven.Count >= 200)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
				return;
			}
		}

		if(NetworkMgr.IsConnected())
		{
			StartCoroutine(CoBuyItem());
		}
	}

	IEnumerator CoBuyItem()
	{
		var rsp = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, int>("sendBuyCoinExchange", btnNum+1, itemIdx);

		yield return rsp.WaitUntilDoneWithLoadingBar();

		if(rsp.IsSucceeded)
		{
			EpicTales.s_Instance.AddRewardItemToInven(rsp.Result1);
			EpicTales.s_Instance.coinExchangeDic[btnNum+1].exchangeDataList[itemIdx].Reward = true;
			UIManager.s_Instance.m_CoinExchangeMenu.itemList[itemIdx].SoldOutTransOnOff(true);

			// Result2 is the new balance: buttons below 5 store it on that exchange entry, 5
			// writes m_iFriendShip, 6 writes mi_iEventCoin, and any higher number stores nothing.
			if(btnNum < 5)
			{
				EpicTales.s_Instance.coinExchangeDic[btnNum+1].ExchangeCoin = rsp.Result2;
			}
			else if(btnNum == 5)
			{
				EpicTales.s_Instance.m_iFriendShip = rsp.Result2;
			}
			else if(btnNum == 6)
			{
				EpicTales.s_Instance.mi_iEventCoin = rsp.Result2;
			}
			UIManager.s_Instance.m_CoinExchangeMenu.SetCoinNumText();

			confirmItemTrans.gameObject.SetActive(false);
			otherResultItemTrans.gameObject.SetActive(true);

			otherResultItemInfo.SettingItem(btnNum, rsp.Result1);

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();
		}
		else
		{
			if(rsp.ReturnCode == 54)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
			}

			else if(rsp.ReturnCode == 59)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4004));
			}
			else if(rsp.ReturnCode == 17)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
			}
			else
			{
				NetworkMgr.Instance.ProcessError(rsp);
				DBG.Log(rsp.ReturnCode);
			}
		}
	}		
}
