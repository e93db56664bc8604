/*
 * Shows a warning when connection, patching, version or account checks fail, offering retry,
 * restart or quit. Setting records the cause in m_ConnectWarningState and lays out the first three
 * entries of mg_Btns, their labels and the message. ConnectFail, ReTry and InputEscape later
 * branch on that stored state. They set flags on RootSingleTone, restart or quit the application,
 * or hand reconnection to NetworkMgr. It is a plain MonoBehaviour and hides itself by deactivating
 * its own GameObject instead of going through UIManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// Class Type - system
/// 통신 장애시 팝업.
/// </summary>
public class ConnectWarningPopup : MonoBehaviour
{
    /// <summary>
    /// The m_ connect warning state.
    /// 팝업 호출 원인
    /// </summary>
    [HideInInspector]
    public ConnectWarningState_E m_ConnectWarningState;
    /// <summary>
    /// The mg_ btns.
    /// 버튼마다 GameObject 활성화 및 좌표 지정을 편하게 하는 방식을 남김
    /// </summary>
    public GameObject[] mg_Btns;
    public Text title;
    /// <summary>
    /// Normally the visible message; for VersionIsLow it is hidden and verObj shown in its place.
    /// </summary>
    public Text msg;
    public GameObject verObj;
    /// <summary>
    /// In most branches btnText1 is set together with mg_Btns[0], btnText2 with mg_Btns[1] and
    /// btnText3 with mg_Btns[2].
    /// </summary>
    public Text btnText1;
    public Text btnText2;
    public Text btnText3;

    /// <summary>
    /// Setting the specified type.
    /// </summary>
    /// <param name="type">Type.</param>
    public void Setting(ConnectWarningState_E type, string errorString = "")
    {
        // Closes an active event popup first; the null checks let Setting run even when UIManager
        // or its event popup does not exist.
        if (UIManager.s_Instance != null)
        {
            if (UIManager.s_Instance.m_EventPopup != null)
            {
                if (UIManager.s_Instance.m_EventPopup.gameObject.activeSelf)    //이벤트 팝업
                    UIManager.s_Instance.m_EventPopup.HidePopup();
            }
        }

        m_ConnectWarningState = type;
        // Both message views are reset on every call, because VersionIsLow swaps them and a later
        // state would otherwise keep the message hidden.
        msg.gameObject.SetActive(true);
        verObj.SetActive(false);


        // Each branch picks a layout by toggling mg_Btns[0], [1] and [2], so the array needs at
        // least three entries. Only the x of localPosition is replaced, keeping y and z: x = 0
        // centres a single button, and two-button layouts use -120 and 120.
        if (m_ConnectWarningState == ConnectWarningState_E.ServerSelectConnectFail) // 서버리스트에서 선택 후 접속 실패
        {
            // Server-list failures show only the middle button, and InputEscape answers these
            // states by just hiding the popup.
            btnText2.text = Translation.GetStr(10193);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(true);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10098);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.ServerCheckTime) // 서버 리스트에서 확인 실패
        {
            btnText2.text = Translation.GetStr(10193);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(true);
            mg_Btns[2].SetActive(false);
            // The caller's errorString is shown verbatim with no translated prefix, so an empty
            // string leaves the message blank.
            msg.text = errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.ApiServerConnectFail)   // 타이틀 화면 접속 후 장기 미접속 시
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            // Forced back to x = 0 because ConnectTry and WifiConnectionFaild move this button to
            // 120 or -120, and that position stays between calls.
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10099);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.VersionMismatch)    // 로그인후 버전이 맞지 않을 때
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            msg.text = errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.Disconnected)   // 통신 장비 조작 중 튕겼, 에러가 발생했을 때
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10100) + "\n" + errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.DisconnectedBySameID)   // 통신 장비 조작 중 튕겼, 에러가 발생했을 때
        {
            // Off iPhone the label uses a different string id; ReTry matches this by quitting
            // there and restarting only on iPhone.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10201) + "\n" + errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.ConnectTry)             // 서버에서 접속을 시도했으나 접속 실패 재시도 절차
        {
			// Only this state logs its errorString, which is not put into the on-screen message.
			DBG.Log("[Setting] ConnectWarningState_E.ConnectTry fired. errorStr:" + errorString);
            btnText1.text = Translation.GetStr(10194);
            btnText3.text = Translation.GetStr(10195);
            mg_Btns[0].SetActive(true);
            // Two-button layout with mg_Btns[0] at x = 120 and mg_Btns[2] at x = -120, the mirror
            // of WifiConnectionFaild; escape here runs ReTry.
            mg_Btns[0].transform.localPosition = new Vector3(120f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(-120f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10101);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.Restart)    // 통신 장비 조작 중 튕겼, 에러가 발생했을 때
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            // With no error text a fixed code line is appended instead, so the message does not
            // end on an empty line.
            if (String.IsNullOrEmpty(errorString))
                msg.text = Translation.GetStr(10102) + "\n(CODE : 405)";
            else
                msg.text = Translation.GetStr(10102) + "\n" + errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.DailyInit)  // 네트워크 통신 날짜가 전날이라고 나오면 데일리 초기화 팝업 호출
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10103);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.Kicked)                 // 다른 클라이언트가 게임 계정으로 로그인 시도
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            // Kicked, KickAll, Blocked, GameQuit, VersionIsNotReady, PatchNotEnoughSpace and
            // DisconnectedBySameID all use this single third-button layout, and all of them fall
            // into ReTry's quit-or-restart group.
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10104);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.KickAll)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10248);

        }
        else if (m_ConnectWarningState == ConnectWarningState_E.Blocked)              // 운영자가 게임 계정을 GM Engine 에서 Blocking 하였을 때
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            // Blocked joins its errorString with a space rather than a newline.
            msg.text = Translation.GetStr(10258) + " " + errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.CantCreate)             // 캐릭터 생성 불가시 에러팝업
        {
            btnText2.text = Translation.GetStr(10193);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(true);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10300);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.WifiConnectionFaild)    // 1회 Wifi 모드로 체크한 후 Api Server connect 관련 에러발생 했을 때
        {
            // Only this state gives the first button a different label id; its ConnectFail path
            // keeps the app running by clearing the Wi-Fi and patch flags instead of restarting.
            btnText1.text = Translation.GetStr(10197);
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            // Buttons sit at -120 and 120, the opposite placement to ConnectTry.
            mg_Btns[0].transform.localPosition = new Vector3(-120f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(120f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10105);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.PatchError)     // 패치 파일 리스트 가져오는 과정 역시 예외처리
        {
            // Patch and version failures show only the third button; for PatchError, PatchWarning,
            // VersionFileError and VersionIsLow, ReTry then just clears bPatchTry.
            btnText3.text = Translation.GetStr(10198);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10106) + "\n" + errorString;
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.PatchWarning)   // 클라파일-패치리스트 파일이 추가되지 않아서 예외처리
        {
            btnText3.text = Translation.GetStr(10125);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10107);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.GameQuit)       // 초기화에 문제가 발생해서 앱종료가 필요할 때
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10157);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.UnknownError)          // 에러코드를 가져오지 못했을 때
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            msg.text = Translation.GetStr(10188);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.MovieError)     // 인트로 무비 재생시 에러가 났을 경우
        {
            // Shares PatchError's label id, but ReTry handles MovieError on its own, clearing only
            // bConnectTry and not asking NetworkMgr to retry.
            btnText3.text = Translation.GetStr(10198); 
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10189);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.VersionFileError)
        {
            btnText1.text = Translation.GetStr(10195);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10190);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.VersionIsNotReady)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10191);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.VersionIsLow)
        {
            btnText3.text = Translation.GetStr(10125);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            // msg.text is still assigned while msg is hidden, so the text becomes visible only if
            // a later call restores msg without replacing it.
            msg.gameObject.SetActive(false);
            verObj.SetActive(true);
            msg.text = Translation.GetStr(10192);
        }
        else if (m_ConnectWarningState == ConnectWarningState_E.PatchNotEnoughSpace)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                btnText3.text = Translation.GetStr(10196);
            else
                btnText3.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(false);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(true);
            mg_Btns[2].transform.localPosition = new Vector3(0f, mg_Btns[2].transform.localPosition.y, mg_Btns[2].transform.localPosition.z);
            msg.text = Translation.GetStr(10200) + "\n" + errorString;
        }
        else if(m_ConnectWarningState == ConnectWarningState_E.DataLoadFail)
        {
            btnText1.text = Translation.GetStr(10194);
            mg_Btns[0].SetActive(true);
            mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
            mg_Btns[1].SetActive(false);
            mg_Btns[2].SetActive(false);
            // The caller's errorString is the whole message, as with VersionMismatch and
            // ServerCheckTime.
            msg.text = errorString;
        }
		else
		{
			// Any state without its own branch falls back to a single centred first button and the
			// literal text None.
			btnText1.text = Translation.GetStr(10194);
			mg_Btns[0].SetActive(true);
			mg_Btns[0].transform.localPosition = new Vector3(0f, mg_Btns[0].transform.localPosition.y, mg_Btns[0].transform.localPosition.z);
			mg_Btns[1].SetActive(false);
			mg_Btns[2].SetActive(false);
			msg.text = "None";
		}
    }

    /// <summary>
    /// Hides the popup.
    /// </summary>
    public void HidePopup()
    {
        // Only deactivates the GameObject; m_ConnectWarningState and the flags on RootSingleTone
        // are left as they are.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Connects the fail.
    /// 더이상 간단한 통신이 되지않아 어플종료를 선택한 경우
    /// 단, WifiConnectionFaild 는 예외적으로 게임을 닫지 않고, NetMnr 로 보냅니다
    /// </summary>
    public void ConnectFail()
    {
        // WifiConnectionFaild turns off Wi-Fi mode and clears bPatchTry without restarting; every
        // other state restarts through RootSingleTone. The popup is hidden either way.
        if (m_ConnectWarningState == ConnectWarningState_E.WifiConnectionFaild)
        {
            RootSingleTone.s_Instance.bWifiMode = false;
            RootSingleTone.s_Instance.bPatchTry = false;
        }
        else
            RootSingleTone.s_Instance.Restart();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Res the try.
    /// 게임 종료를 선택한 케이스를 제외하고는 다시시도 버튼하고 동일한 역할을 함
    /// 특별한 케이스만 적용,해당되지 않는다면 초기 상태에 다시 시도할 수 있도록 기회 제공
    /// </summary>
    public void ReTry()
    {
        // When RootSingleTone does not exist no flag changes, and the popup is only hidden.
        if (RootSingleTone.s_Instance != null)
        {
            if ((m_ConnectWarningState == ConnectWarningState_E.PatchError) ||
                 (m_ConnectWarningState == ConnectWarningState_E.PatchWarning) ||
                 (m_ConnectWarningState == ConnectWarningState_E.VersionFileError) ||
                 (m_ConnectWarningState == ConnectWarningState_E.VersionIsLow))
                RootSingleTone.s_Instance.bPatchTry = false;
            else if ((m_ConnectWarningState == ConnectWarningState_E.WifiConnectionFaild) ||
                      (m_ConnectWarningState == ConnectWarningState_E.GameQuit) ||
                      (m_ConnectWarningState == ConnectWarningState_E.Kicked) ||
                      (m_ConnectWarningState == ConnectWarningState_E.KickAll) ||
                      (m_ConnectWarningState == ConnectWarningState_E.VersionIsNotReady) ||
                      (m_ConnectWarningState == ConnectWarningState_E.PatchNotEnoughSpace) ||
                      (m_ConnectWarningState == ConnectWarningState_E.DisconnectedBySameID) ||
                      (m_ConnectWarningState == ConnectWarningState_E.Blocked))
            {
                // These states quit everywhere except iPhone, where the app is restarted instead,
                // matching the platform-dependent third-button label set in Setting.
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Application.Quit();
                }
                else
                {
                    RootSingleTone.s_Instance.Restart();
                }

            }
            else if (m_ConnectWarningState == ConnectWarningState_E.MovieError)
            {
                // Clears bConnectTry but, unlike the fallback below, does not call
                // SetRetryConnectGlue.
                RootSingleTone.s_Instance.bConnectTry = false;
            }
            else
            {
                // All remaining states, for example ConnectTry, Disconnected or Restart, clear
                // bConnectTry and hand reconnection to NetworkMgr.
                RootSingleTone.s_Instance.bConnectTry = false;
                NetworkMgr.Instance.SetRetryConnectGlue();
            }
        }
        // Hidden in every case, including after Application.Quit or Restart has been requested.
        gameObject.SetActive(false);
    }

    #region ESCAPE
    /// <summary>
    /// Inputs the escape.
    /// </summary>
    public void InputEscape()
    {
        // Escape follows explicit rules for the listed states and otherwise uses the visible
        // buttons, checking mg_Btns[0] (ConnectFail) before mg_Btns[2] (ReTry). For example,
        // WifiConnectionFaild shows both buttons and its rule picks ConnectFail, while Kicked
        // shows only mg_Btns[2], so escape runs ReTry. If no button is active, nothing happens.
        if (m_ConnectWarningState == ConnectWarningState_E.ConnectTry)
            ReTry();
        else if (m_ConnectWarningState == ConnectWarningState_E.WifiConnectionFaild)
            ConnectFail();
        else if ((m_ConnectWarningState == ConnectWarningState_E.ServerSelectConnectFail) ||
                  (m_ConnectWarningState == ConnectWarningState_E.ServerCheckTime) ||
                  (m_ConnectWarningState == ConnectWarningState_E.CantCreate))
            HidePopup();
        else if (mg_Btns[0].activeSelf)
            ConnectFail();
        else if (mg_Btns[2].activeSelf)
            ReTry();
    }
    #endregion
}
