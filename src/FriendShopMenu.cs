/*
 * Buys items from the friend shop. BuyConfirm opens the result popup in confirm mode, and
 * BuyFriendItem checks the connection and a friendship threshold before starting CoBuyFriend. On
 * success the rewards go into the inventory and the stored gem and friendship totals are replaced
 * by the server's values before the result is shown. The two known error codes show notice popups,
 * and any other failure goes to NetworkMgr.ProcessError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;

public class FriendShopMenu : MonoBehaviour
{
	#region Serailize Members
    public LocalizedText friendCellText;
	#endregion

	#region MonoBehaviour
    
    private void Awake()
    {
        // Fills the label's format string, text id 6064, with the number 20.
        friendCellText.text = string.Format(Translation.GetStr(6064), 20);
    }

	#endregion

	public void BuyConfirm(int iBoxId, byte idx)
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.ShopBuyResultPopup);
		UIManager.s_Instance.m_ShopBuyResultPopup.ConfirmPopup(ShopType.Friend, iBoxId, idx);
	}

	#region BuyFriendItem

	public void BuyFriendItem(int boxId, byte idx)
	{
		if(NetworkMgr.IsConnected())
		{
			// For idx 6 or 7 the purchase stops with notice 4117 when m_iFriendShip is below 50,
			// so 49 blocks and 50 passes. Other idx values go straight to the server, and nothing
			// happens while disconnected.
			if (idx == 6)
			{
				if (EpicTales.s_Instance.m_iFriendShip < 50)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4117));
					
					return;
				}
				
			}
			else if (idx == 7)
			{
				if (EpicTales.s_Instance.m_iFriendShip < 50)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4117));
					
					return;
				}
			}
			
			StartCoroutine(CoBuyFriend(boxId, idx));
		}
	}

	public IEnumerator CoBuyFriend(int boxId, byte idx)
	{
		// Result1 is the reward list, Result2 replaces m_ShopMainHero, and Result3 holds gem then
		// friendship.
		var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, List<int>, List<int>, float>("sendShopBuySummon", new object[] {boxId, idx});
		yield return response.WaitUntilDoneWithLoadingBar();
		
		if(response.IsSucceeded)
		{	
			DBG.Log("sendShopBuySummon Count : " + response.Result1.Count);

			for(int i = 0; i < response.Result1.Count; i++)
			{
				EpicTales.s_Instance.AddRewardItemToInven(response.Result1[i]);

				DBG.Log("sendShopBuySummon Vnum : " +response.Result1[i].Vnum);
			}

			EpicTales.s_Instance.m_ShopMainHero = response.Result2;

			// Result3 is read by index, so it must have at least two entries.
			DBG.Log("Gem : " + response.Result3[0]);
			DBG.Log("FriendShip : " + response.Result3[1]);

			EpicTales.s_Instance.m_iGem = response.Result3[0];
			EpicTales.s_Instance.m_iFriendShip = response.Result3[1];
			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			// idx 6 shows its result in the shop result popup. Every other idx hides the open
			// popup and plays the summon effect with the reward list.
			if (idx == 6)
			{
				UIManager.s_Instance.m_ShopBuyResultPopup.SettingPopup(idx);
			}
			else
			{
				UIManager.s_Instance.IsShowPopupHide();
				UIManager.s_Instance.ShowShopSummonEff00(response.Result1, idx);
			}
		}
		else if (response.ReturnCode == (int) ErrorCode.NotEnoughFriendShip)
		{
			DBG.Log(((ErrorCode) response.ReturnCode).ToString());

			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
		}
		else if (response.ReturnCode == (int) ErrorCode.STORAGE_DISABLEDITEM_CANT_GEN)
		{
			DBG.Log(((ErrorCode) response.ReturnCode).ToString());

			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4117));
		}
		else
		{
			// Codes not matched above go to the shared network error handler and are logged.
			NetworkMgr.Instance.ProcessError(response);
			
			DBG.Log(response.ReturnCode);
		}
	}
	
	#endregion
}
