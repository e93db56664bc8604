/*
 * Shows the hand-over code stored on the change-device popup under a translated label; its send
 * button closes that popup through its HidePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeDevicePopupConfilrm : MonoBehaviour {

    public LocalizedText handOverCodeText;



    public void SettingMenu() {
        SettingHandOverCode ();
    }

    private void SettingHandOverCode() {
        handOverCodeText.text = string.Format ("{0} : {1}", Translation.GetStr (4358), UIManager.s_Instance.m_OptionPopup.changeDevicePopup.handOverCode);
    }

    public void ClickSendBtn() {
        UIManager.s_Instance.m_OptionPopup.changeDevicePopup.HidePopup ();
    }
}
