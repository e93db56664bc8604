/*
 * Lets the player pick an age bracket from 1 to 3 and sends it to the server. On success it stores
 * the bracket the server returns and closes the popup.
 */
using Locus.NetMessage;
using System.Collections;

public class SetUpBuyAgePopup : UIPopup
{
    public void SettingPopup()
    {
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.SetUpBuyAgePopup);
    }

    public void ClickAgeBtn ( int idx )
    {
        // An out-of-range index shows a notice and sends nothing.
        if (idx < 1 || idx > 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
            return;
        }
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoSetAge((byte)idx));
        }
    }

    IEnumerator CoSetAge(byte ageType)
    {
        var resp = NetworkMgr.GameServer.SendOPREncrypted<byte>( "sendPurchaseAgeOPR", ageType);
        yield return resp.WaitUntilDoneWithLoadingBar();

        if (resp.IsSucceeded)
        {
            // This stores the value the server returns, not the requested idx.
            EpicTales.s_Instance.m_iAgeType = resp.Result;
            HidePopup();
        }
        else 
        {
            // Return code 101 shows the same notice as an out-of-range index instead of the
            // generic error handling, and the popup stays open.
            if( resp.ReturnCode == 101 )
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
            }
            else
            {
                NetworkMgr.Instance.ProcessError( resp );
                DBG.Log(resp.ReturnCode);
            }
        }
    }
}
