/*
 * Shows a message while a one-shot fade animation plays and hides itself when the animation stops.
 * Setting writes the message to both text fields and raises the flag that Update checks each
 * frame. A time scale of zero hides the popup at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticePopup : UIPopup {
    public Text mt_RectSizeText;
    public Text mt_Msg;
    public CanvasGroupAlphaAnimation m_CanvasGroupAlphaAnimation;

    private bool mb_ShowPopup = false;

    public void PopupHide() {
        mb_ShowPopup = false;
        Hide(false);
    }
    public void Setting(string msg) {
        mt_Msg.text = mt_RectSizeText.text = msg;
        m_CanvasGroupAlphaAnimation.Play(UIAnimationState_E.OneShot, false);
        mb_ShowPopup = true;
    }

    void Update() {
        if (Time.timeScale == 0f) {
            PopupHide();
            return;
        }
        if (!mb_ShowPopup)
            return;

        if (!m_CanvasGroupAlphaAnimation.mb_isPlay) {
            PopupHide();
        } 
       
    }

}
