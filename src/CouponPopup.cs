/*
 * Collects a coupon code, sends it to the server and reports the outcome. SetTextToUpper rewrites
 * the field's text in upper case in place. An empty field shows a notice instead of sending. The
 * response's return code is judged by EpicTales.PostErrorCheck: when that passes, a success notice
 * appears and the popup closes; otherwise the response goes to the network manager's error
 * handling and the code is logged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Locus.NetMessage;

public class CouponPopup : MonoBehaviour {

    public InputField inputField;

    public void SettingPopup() {
        inputField.text = string.Empty;
    }

    public void HidePopup() {
        gameObject.SetActive (false);
        UIManager.s_Instance.m_OptionPopup.optionModalButton.gameObject.SetActive (false);
    }

    public void SetTextToUpper() {
        //대소문자 상관없이 입력할 수 있지만 검색은 대문자기준으로만 이뤄진다
        inputField.text = inputField.text.ToUpper ();
    }

    public void ClickOkBtn() {
        // Only an exactly empty string is rejected; a code made only of spaces is still sent.
        if (inputField.text == string.Empty) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4231));
            return;
        }

        if (NetworkMgr.IsConnected ()) {
            StartCoroutine (CoSendCouponCode ());
        }
    }

    IEnumerator CoSendCouponCode() {
        Response<PostSystem.Post> r = NetworkMgr.GameServer.SendOPREncrypted<PostSystem.Post> ("sendCouponOPR", inputField.text);
        yield return r.WaitUntilDoneWithLoadingBar ();

        if (EpicTales.s_Instance.PostErrorCheck (r.ReturnCode)) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4230));
            HidePopup ();
        } else {
            NetworkMgr.Instance.ProcessError (r);
            DBG.Log (r.ReturnCode);
        }
    }
}
