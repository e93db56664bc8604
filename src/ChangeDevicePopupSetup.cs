/*
 * Lets the user set a password for the device hand-over. It clears the inputs, picks the body text
 * from the parent popup's new-user flag, checks the password locally and then sends it to the
 * server. The local checks run in order (length, match, then characters), and the first one that
 * fails shows a translated error and stops. On success the parent switches to its confirm panel.
 * Return codes 1, 3, 4 and 5 each show their own notice, and any other code goes to the network
 * manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Locus.NetMessage;

public class ChangeDevicePopupSetup : MonoBehaviour {

    public LocalizedText bodyText;
    public LocalizedText handOverCodeText;
    public InputField inputPW;
    public InputField confilrmInputPW;
    public Text errorCode;


    public void SettingMenu() {
        errorCode.gameObject.SetActive (false);

        InitInMenu ();
        SettingHandOverCode ();
    }

    private void InitInMenu() {
        confilrmInputPW.text = inputPW.text = string.Empty;
        SettingBodyText ();
    }

    private void SettingBodyText() {
        // New users get text 4354 and others get 4356; bNewUser is set by
        // ChangeDevicePopup.SettingPopup before the setup panel is filled.
        bodyText.text = Translation.GetStr (UIManager.s_Instance.m_OptionPopup.changeDevicePopup.bNewUser ? 4354 : 4356);
    }

    private void SettingHandOverCode() {
        handOverCodeText.text = string.Format ("{0} : {1}", Translation.GetStr (4358), UIManager.s_Instance.m_OptionPopup.changeDevicePopup.handOverCode);
    }

    public void ClickSendBtn() {
        // Both entries are trimmed first, so leading or trailing spaces neither count toward the 4
        // to 12 length nor fail the character check.
        string pw = inputPW.text.Trim ();
        string cPw = confilrmInputPW.text.Trim ();

        //4-12자 대소문자 혹은 숫자
        if (pw.Length < 4 || pw.Length > 12) {
            errorCode.gameObject.SetActive (true);
            errorCode.text = Translation.GetStr (4401);
            return;
        }

        //비밀번호와 확인 비밀번호가 다르면
        if (pw != cPw) {
            errorCode.gameObject.SetActive (true);
            errorCode.text = Translation.GetStr (4400);
            return;
        }

        //조건에 맞지 않는 문자열
        bool isError = false;
        // Any character outside ASCII 0-9, a-z and A-Z fails, so "abc1" passes but "ab_1" or an
        // accented letter does not.
        for (int i = 0; i < pw.Length; i++) {
            if ((pw [i] < '0' || pw [i] > '9')
                && (pw [i] < 'a' || pw [i] > 'z')
                && (pw [i] < 'A' || pw [i] > 'Z')) {
                isError = true;
                break;
            }
        }
        if (isError) {
            errorCode.gameObject.SetActive (true);
            errorCode.text = Translation.GetStr (4401);
            return;
        }

        // When the network manager reports no connection, nothing is sent and no message is shown.
        if (NetworkMgr.IsConnected ()) {
            StartCoroutine (CoRequestPW (pw));
        }
    }

    IEnumerator CoRequestPW(string pw) {
        
        // The trimmed password is sent together with RootSingleTone.BoardURL.
        Response<string> r = NetworkMgr.GameServer.SendOPREncrypted<string> ("sendReqUserPasswordSetOPR",pw, RootSingleTone.BoardURL);
        yield return r.WaitUntilDoneWithLoadingBar ();

        if (r.IsSucceeded) {
            //성공시 최종확인 팝업 형태로 변경
            UIManager.s_Instance.m_OptionPopup.changeDevicePopup.SetPopupConfilrm ();

        } else if (r.ReturnCode == 1) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false); 
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4361));

        } else if (r.ReturnCode == 3) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4362));

        } else if (r.ReturnCode == 4) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4363));

        } else if (r.ReturnCode == 5) {
            UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting (Translation.GetStr (4365));

        } else {
            NetworkMgr.Instance.ProcessError (r);
            DBG.Log (r.ReturnCode);
        }
        
        yield break;
    }

}
