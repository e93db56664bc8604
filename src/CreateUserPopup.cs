/*
 * Trims the typed name and passes it to ServerSelectManager.CreateUser; a blank or all-space name
 * shows an error instead. Finishing an edit clears that error.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateUserPopup : MonoBehaviour
{
	public Text mt_InputText;
	
	public void Click()
	{
		if(mt_InputText.text.Trim() == string.Empty)
		{
			ServerSelectManager.sInstance.ShowErrorMsg(Translation.GetStr(6073));
			return;
		}

		ServerSelectManager.sInstance.CreateUser(mt_InputText.text.Trim());
	}

	public void OnEndEdit()
	{
		ServerSelectManager.sInstance.ShowErrorMsg(string.Empty);
	}
}
