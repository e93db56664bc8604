/*
 * Confirms unlocking a locked port slot for gems or gold. PortItemCell, through
 * PortPopup.ClickLockOpen, passes the slot index, currency and cost to SettingPopup, which shows
 * the matching currency icon and cost. ClickBuy checks the local balance and the connection, then
 * the SendPortItemBuy coroutine asks the server to open the slot. On success it stores the new
 * port state and the returned balance and rebuilds the port popup. mb_BuyState blocks repeated
 * requests until the response is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PortSlotBuyPopup : MonoBehaviour
{
	public GameObject mg_Gold;
	public GameObject mg_Gem;

	public Text	mt_Cost;

    /// <summary>
    /// Set while the unlock request is pending and cleared on every way out of the coroutine.
    /// </summary>
    private bool mb_BuyState = false;

    private int				mi_Index;
    private ShopType		m_GoodsKind;
    private int				mi_Count;

	public GameObject mg_Back;

	/// <summary>
	/// The backdrop is shown and hidden together with this popup.
	/// </summary>
	private void OnEnable()
	{
		mg_Back.SetActive (true);
	}

	private void OnDisable()
	{
		mg_Back.SetActive (false);
	}

	public void SettingPopup(int index, ShopType GoodsKind, int Count)
    {
        mi_Index        = index;
        m_GoodsKind     = GoodsKind;
        mi_Count        = Count;
		// Both icons are hidden first so an icon from an earlier currency doesn't stay visible
		// when the popup is reused.
		mg_Gold.SetActive(false);
		mg_Gem.SetActive(false);
		
		if (m_GoodsKind == ShopType.Gold)
		{
			mg_Gold.SetActive(true);
		}
		else if (m_GoodsKind == ShopType.Gem)
		{
			mg_Gem.SetActive(true);
		}

		mt_Cost.text = mi_Count.ToString("n0");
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

        // A cost above the held balance opens the not-enough-currency popup for that currency; any
        // other kind skips this check.
        switch (m_GoodsKind)
        {
            case ShopType.Gem:
            {
                if(mi_Count > EpicTales.s_Instance.m_iGem)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                    UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
                    return;
                }
            }
            break;

            case ShopType.Gold:
            {
                if (mi_Count > EpicTales.s_Instance.m_iGold)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                    UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
                    return;
                }
            }
            break;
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
        // Only the slot index is sent; the reply carries the new port state and the remaining
        // balance.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionPort, int>("SendPortSlotBuy", mi_Index);

        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionInfo(response.Result1);     //포트

            // The second result replaces the balance of the currency that was spent, so the
            // server's value, not a local subtraction, becomes the new gem or gold count.
            switch (m_GoodsKind)
            {
                case ShopType.Gem:
                {
                    EpicTales.s_Instance.m_iGem       = response.Result2;
                }
                break;

                case ShopType.Gold:
                {
                    EpicTales.s_Instance.m_iGold       = response.Result2;
                }
                break;
            }

            // The port popup is rebuilt after the data update so the newly opened slot appears
            // unlocked.
            UIManager.s_Instance.m_PortPopup.SettingPopup();

            gameObject.SetActive(false);
        }
        else
        {
            // Server-side shortfalls get the same popups as the local balance check, and the
            // slot-limit code shows a notice.
            if (response.ReturnCode == (int)ReturnCode.Less_Gem)
            {
                //보석 없음
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            }
            else if (response.ReturnCode == (int)ReturnCode.Less_Money)
            {
                //돈 없음
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else if (response.ReturnCode == (int)ReturnCode.Exceed_Production_Port_Slot_Count)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(261));
            }
            else
            {
                // For unhandled codes, the shared error handling is used and the buy state is cleared.
                NetworkMgr.Instance.ProcessError (response);
                DBG.Log(response.ReturnCode);
                mb_BuyState = false;
                yield break;
            }
        }

        mb_BuyState = false;
    }
}
