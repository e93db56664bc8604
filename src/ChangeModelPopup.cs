/*
 * Runs a two-panel popup that moves an account onto this device with a hand-over code and a
 * password. ClickHandOverBtn checks the password locally and then starts the changeModelOPR
 * coroutine. That coroutine posts this device's identifier, the code and the password to the board
 * server, shows the loading indicator while it waits, and parses the JSON reply. It passes the
 * resulting OtpErrorCode and user name to getChangeModelOPRDelegate. On success the delegate saves
 * the login name, switches the player id and swaps the setup panel for the confirm panel; any
 * other code shows an error text.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using SimpleJSON;

public class ChangeModelPopup : MonoBehaviour 
{
    public GameObject setupObj;
    public GameObject confilrmObj;

    public InputField inputHandOverCode;
    public InputField inputPW;

    public Text errorCode;

    /// <summary>
    /// Resets the popup through InitSetting, so it should run each time the popup is shown;
    /// otherwise text and errors from an earlier attempt stay visible.
    /// </summary>
    public void SettingPopup()
    {
        InitSetting();
    }

    public void HidePopup()
    {
        this.gameObject.SetActive(false);
    }

    void InitSetting()
    {
        confilrmObj.SetActive(false);
        setupObj.SetActive(true);
        errorCode.gameObject.SetActive(false);

        // The chained assignment clears both input fields in one statement.
        inputHandOverCode.text = inputPW.text = string.Empty;
    }

    /// <summary>
    /// Rewrites the code field in upper case, so the value that ClickHandOverBtn later reads is
    /// upper case however it was typed.
    /// </summary>
    public void ChangeCode()
    {
        inputHandOverCode.text = inputHandOverCode.text.ToUpper();
    }

    /// <summary>
    /// One button does two jobs, chosen by which panel is active: on the setup panel it checks the
    /// input and sends the request; on the confirm panel it closes the popup.
    /// </summary>
    public void ClickHandOverBtn()
    {
        if (setupObj.activeSelf == true)
        {
            string theOtp = inputHandOverCode.text;
            string thePW = inputPW.text;
            
            // The length bounds are inclusive: "abc" (3 characters) is rejected, while a
            // 12-character password passes on to the character check.
            if(thePW.Length < 4 || thePW.Length > 12)
            {
                errorCode.gameObject.SetActive(true);
                errorCode.text = Translation.GetStr(4401);
                return;
            }

            bool bRet = false;
            // bRet is set at the first character outside 0-9, a-z and A-Z. For "ab_12" it stops at
            // '_', and accented or other non-ASCII letters are rejected the same way.
            for (int i = 0; i < thePW.Length; i++)
            {
                if (thePW[i] < '0' || thePW[i] > '9')
                {
                    if (thePW[i] < 'a' || thePW[i] > 'z')
                    {
                        if (thePW[i] < 'A' || thePW[i] > 'Z')
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
            }
            if (bRet == true)
            {
                errorCode.gameObject.SetActive(true);
                errorCode.text = Translation.GetStr(4369);
                return;
            }
            
            //OTP 계정이관 입력된 데이터로 이관 요청 시작
            StartCoroutine(changeModelOPR(RootSingleTone.BoardURL,
                theOtp,
                thePW,
                getChangeModelOPRDelegate
                ));
        }
        else
        {
            HidePopup();
        }
    }

    public void getChangeModelOPRDelegate(OtpErrorCode returnCode, string theUserName)
    {
        if (returnCode == OtpErrorCode.Ok)
        {
            DBG.Log("[getChangeModelOPR] Success ");
            // strVal from the server reply arrives here as theUserName. It is saved under
            // "MyLogin" and handed to LanberexService before the panels swap.
            PlayerPrefs.SetString("MyLogin", theUserName);

            LanberexService.ChangeCurrentPlayerUniqueId(theUserName);

            setupObj.SetActive(false);
            confilrmObj.SetActive(true);
        }
        else if (returnCode == OtpErrorCode.PasswordWrong)/*패스워드 검증 실패 패스워드를 확인해 주세요.*/
        {
            errorCode.gameObject.SetActive(true);
            errorCode.text = Translation.GetStr(4369);
        }
        else if (returnCode == OtpErrorCode.InvalidOTP)
        {
            errorCode.gameObject.SetActive(true);
            errorCode.text = Translation.GetStr(4369);
        }
        else//result false
        {
            // This branch also catches NetworkError from changeModelOPR, so a failed connection
            // shows the same text as a rejected password and logs the code.
            errorCode.gameObject.SetActive(true);
            errorCode.text = Translation.GetStr(4369);
            DBG.Log("[getChangeModelOPR] response FAIL. returnCode : "+returnCode);
        }
    }
    
    //OTP 계정 이관 요청
    public IEnumerator changeModelOPR(string serverURL, string otp, string pw, Action<OtpErrorCode, string> delegateAction)
    {
        DBG.Log("changeModelOPR : " + SystemInfo.deviceUniqueIdentifier);

        string url = string.Format("{0}/ingameservice/otpbackup/otpswap.json", serverURL);
        WWWForm form = new WWWForm();
        form.AddField("devkey", SystemInfo.deviceUniqueIdentifier);
        form.AddField("otp", otp);
        form.AddField("pw", pw);

        WWW www = new WWW(url, form);

        // The indicator is switched on before the yield and off right after it, so it is cleared
        // on both the error path and the success path.
        EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
        yield return www;
        EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);

        // On a transport error the callback gets NetworkError and an empty name, and yield break
        // stops the coroutine before any JSON parsing.
        if (www.error != null)
        {
            DBG.Log("Error GetServerStatus() > www.error : " + www.error);
            if (delegateAction != null)
                delegateAction(OtpErrorCode.NetworkError, string.Empty);
            yield break;
        }

        OtpErrorCode errorCode = OtpErrorCode.Ok;
        
        JSONNode requestResult = JSON.Parse(www.text);
        string strVal = requestResult["strVal"].Value.ToString();
        string result = requestResult["result"].Value.ToString();
        // "result" must be a numeric string in sbyte range: sbyte.Parse throws on anything else,
        // and the callback is then never reached.
        errorCode = (OtpErrorCode)sbyte.Parse(result);
        if (delegateAction != null)
            delegateAction(errorCode, strVal);
    }
}
