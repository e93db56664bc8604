/*
 * Shows a confirm dialog with caller-supplied title, message and OK label, can hide its cancel
 * button, and reports the choice through a stored callback.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

public class ChoosePopup : UIPopup 
{
    public LocalizedText titleText;
    public LocalizedText msgText;
    public LocalizedText okText;
    public GameObject cancelBtnObj;
    private Action<bool> currentAction;

    public void SettingPopup(bool bShowCancelBtn, string title, string msg, string okMsg, Action<bool> delegateAction)
    {
        cancelBtnObj.SetActive(bShowCancelBtn);
        titleText.text = title;
        msgText.text = msg;
        okText.text = okMsg;

        currentAction = delegateAction;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ChoosePopup);

        if (currentAction != null)
            currentAction(false);
    }

    /// <summary>
    /// Passes true but does not hide the popup; a later HidePopup would invoke the same callback
    /// again with false.
    /// </summary>
    public void ClickOK()
    {
        if (currentAction != null)
            currentAction(true);
    }
}
