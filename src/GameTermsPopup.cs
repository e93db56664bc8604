using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the terms of service and the privacy policy. Opened from the options it is read only;
/// otherwise agreeing stores the same flag the login step checks.
/// </summary>
public class GameTermsPopup : UIPopup
{
    public Text mt_ServiceTerms;
    public Text mt_PrivacyTerms;
    public GameObject mg_AgreeBtn;

    const string ms_TermsState = "TermsState";

    public void SettingPopup(bool bFromOption)
    {
        mt_ServiceTerms.text = Translation.GetStr(20009);       // Terms of service text.
        mt_PrivacyTerms.text = Translation.GetStr(20010);       // Privacy policy text.
        if (mg_AgreeBtn != null)
            mg_AgreeBtn.SetActive(!bFromOption);
    }

    public void ClickAgree()
    {
        PlayerPrefs.SetInt(ms_TermsState, 1);
        PlayerPrefs.Save();
        HidePopup();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GameTermsPopup);
    }
}
