/*
 * Holds the hand-over code and new-user flag that both child panels read back through UIManager,
 * and switches between a setup panel and a confirm panel. SettingPopup stores these values and
 * shows the setup panel. SetPopupConfilrm shows the confirm panel and makes the option modal
 * button non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeDevicePopup : MonoBehaviour {

    [HideInInspector]  public bool bNewUser = false;
    public ChangeDevicePopupSetup popupSetup;
    public ChangeDevicePopupConfilrm popupConfilrm;

    [HideInInspector] public string handOverCode = "AD12312424";

    public void SettingPopup(string code, bool bNew) {
        handOverCode = code;

        bNewUser = bNew;
        popupConfilrm.gameObject.SetActive (false);
        popupSetup.gameObject.SetActive (true);

        popupSetup.SettingMenu ();
    }

    public void HidePopup() {
        UIManager.s_Instance.m_OptionPopup.optionModalButton.gameObject.SetActive (false);
        gameObject.SetActive (false);
    }

    public void SetPopupConfilrm() {
        popupSetup.gameObject.SetActive (false);
        popupConfilrm.gameObject.SetActive (true);

        popupConfilrm.SettingMenu ();
        UIManager.s_Instance.m_OptionPopup.optionModalButton.interactable = false;
    }

}
