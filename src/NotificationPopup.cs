/*
 * Shows the first entry of EpicTales' notification list as body text; when the list is empty, the
 * text is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : UIPopup {

    public Text writerText;
    public Text bodyText;

    public void SettingPopup() {
        if (EpicTales.s_Instance.notificationList.Count > 0) {
            bodyText.text = EpicTales.s_Instance.notificationList [0];
        }
    }

    public void HidePopup() {
        UIManager.s_Instance.HidePopup (POPUPNAME_E.NotificationPopup);
    }
}
