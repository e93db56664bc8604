/*
 * Confirmation popup for buying a number of legend equipment items with gems. SettingPopup stores
 * the count and shows the total cost. ClickBuy checks the connection and the player's gem balance
 * locally, then runs the SendLegendEquipCashBuy coroutine, which asks the game server to make the
 * purchase. On success, the server's gem total and reward list replace local state, a summon
 * effect plays and the rewards go into the inventory. A flag shared by ClickBuy and the coroutine
 * blocks a second request while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class LegendEquipCashMakeAskPopup : UIPopup
{
    public Text         mt_Msg1;
    public Text         mt_Msg2;
    public Text         mt_CashCount;

    /// <summary>
    /// Number of items requested, set by SettingPopup and sent as the only request argument.
    /// </summary>
    int                 mi_Count;
    /// <summary>
    /// True from the moment a request starts until its coroutine finishes, whatever the outcome.
    /// </summary>
    bool                mb_SendLegendEquipBuy   = false;
    int                 mi_CashCount            = 0;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LegendEquipCashMakeAskPopup);
    }

    public void SettingPopup(int Count)
    {
        mi_Count                = Count;
        
        mt_Msg1.text            = string.Format(Translation.GetStr(490), mi_Count);
        mt_Msg2.text            = string.Format(Translation.GetStr(491), mi_Count);

        // Cost is the per-item gem price times the count, so a price of 300 and a count of 10
        // gives 3000.
        mi_CashCount            = EpicTales.s_Instance.m_protoDataMgr.legendEquipProductGoodsElement.Gem * mi_Count;
        mt_CashCount.text       = mi_CashCount.ToString();
    }

    public void ClickBuy()
    {
        if( !NetworkMgr.IsConnected() )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(99) );
            return;
        }

        // This is a local check only; the server can still refuse, which is handled by return code
        // 9 below.
        if( mi_CashCount > EpicTales.s_Instance.m_iGem )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gem );
            return;
        }

        if( mb_SendLegendEquipBuy )
            return;

        mb_SendLegendEquipBuy       = true;
        
        StartCoroutine( "SendLegendEquipCashBuy" );
    }
    
    IEnumerator SendLegendEquipCashBuy()
    {
        // Result1 is the player's gem total after the purchase and Result2 is the list of rewards
        // granted.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, List<SvrRewardItem>>("sendLegendEquipCashBuy", mi_Count);
        yield return res.WaitUntilDoneWithLoadingBar();
        if( res.IsSucceeded )
        {
            // The balance is overwritten, not decremented, so the local value matches the
            // server's.
            EpicTales.s_Instance.m_iGem         = res.Result1;
            
            // A count above one plays the multi-item summon effect, and a count of one plays the
            // single-item effect.
            if( mi_Count > 1 )
                UIManager.s_Instance.ShowShopSummonEff03(res.Result2, 0);
            else
                UIManager.s_Instance.ShowShopSummonEff00( res.Result2, 0 );
            
            for( int i = 0; i < res.Result2.Count; i++ )
            {
                EpicTales.s_Instance.AddRewardItemToInven(res.Result2[i]);
            }
            
            //  팝업창 제거 - 서버에서 아이템 처리를 한 후 보상창 클라이언트에서 여는 행위.
            HidePopup();
        }
        else if( res.ReturnCode == 9 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gem );
        }
        else if( res.ReturnCode == 114 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(488));
        }
        else
        { 
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
        
        // Cleared on every path so the player can try again after a refusal or error.
        mb_SendLegendEquipBuy           = false;
    }
}
