/*
 * Generic choice popup: SettingPopup sets the texts, the cancel button's visibility and a
 * callback. HidePopup closes and reports false, while ClickOK reports true and leaves closing to
 * the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class PopupInChoosePopup : MonoBehaviour
{
    public Text titleText;
    public Text msgText;
    public Text okBtnText;
    public GameObject cancelBtnObj;

    Action<bool> currentAction = null;

    public void SettingPopup(bool bShowCancelBtn, string title, string msg, string okMsg, Action<bool> delegateAction)
    {
        cancelBtnObj.SetActive(bShowCancelBtn);
        titleText.text = title;
        msgText.text = msg;
        okBtnText.text = okMsg;
        // Replaces any earlier callback; it is never cleared, so later clicks reuse it.
        currentAction = delegateAction;
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
        if (null != currentAction)
            currentAction(false);
    }
    public void ClickOK()
    {
        if (null != currentAction)
            currentAction(true);
    }
}
