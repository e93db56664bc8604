/*
 * Fetches four purchase counts from the game server and shows them as two labelled lines in each
 * of two text fields, clearing both first. The request only starts when the network manager
 * reports a connection, and it waits behind a loading bar. A failed response goes to the network
 * manager's error handling and its return code is logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class BuyInfoPopup : MonoBehaviour {

    public Text gemInfoText;
    public Text goldInfoText;

    public void SettingPopup() {
        SettingInfo ();
    }

    private void SettingInfo() {        
        gemInfoText.text = string.Empty;
        goldInfoText.text = string.Empty;

        if (NetworkMgr.IsConnected ()) {
            StartCoroutine (CoGetBuyInfo ());
        }
    }

    IEnumerator CoGetBuyInfo() {
        
        Response<int,int,int,int> r = NetworkMgr.GameServer.SendOPREncrypted<int,int,int,int> ("sendPurchaseInfoOPR");
        yield return r.WaitUntilDoneWithLoadingBar ();

        if (r.IsSucceeded) {
            // Result1 and Result2 fill the gem text and Result3 and Result4 the gold text; "n0"
            // groups digits with no decimals, so 12345 shows as 12,345.
            gemInfoText.text = string.Format ("{0} : {1}\n{2} : {3}", Translation.GetStr (4325), r.Result1.ToString ("n0"), Translation.GetStr (4326), r.Result2.ToString ("n0"));
            goldInfoText.text = string.Format ("{0} : {1}\n{2} : {3}", Translation.GetStr (4327), r.Result3.ToString ("n0"), Translation.GetStr (4328), r.Result4.ToString ("n0"));

        } else {
            NetworkMgr.Instance.ProcessError (r);
            DBG.Log (r.ReturnCode);
        }
	}

    public void HidePopup() {
        UIManager.s_Instance.m_OptionPopup.optionModalButton.gameObject.SetActive (false);
        gameObject.SetActive (false);
    }

}
