/*
 * A confirmation dialog that stores a callback and its argument from SettingPopup. ClickOk calls
 * okAction(doneArg) and then hides; ClickCancel only hides. SettingPopup must run before ClickOk.
 */
using System;
using UnityEngine;

public class NowTrainingComletePopup : MonoBehaviour {

    public LocalizedText	msg;

	Action<int>	okAction	= null;
	int			doneArg		= 0;

	public void SettingPopup(int arg, Action<int> _okAction, int translationId)
	{
		okAction	= _okAction;
		doneArg		= arg;

		msg.text = Translation.GetStr(translationId);

        gameObject.SetActive(true);
    }

    public void ClickCancel()
    {
		gameObject.SetActive(false);
    }

    public void ClickOk()
    {
        okAction(doneArg);

        gameObject.SetActive(false);
    }
	
}
