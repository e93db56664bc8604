/*
 * Sends a click on the popup backdrop to UIManager.IsShowPopupHide.
 */
using UnityEngine;

public class PopupBackGround : MonoBehaviour
{
	public void Click()
	{
		UIManager.s_Instance.IsShowPopupHide();
	}
}
