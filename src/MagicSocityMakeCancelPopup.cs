/*
 * Confirmation popup that shows its backdrop while enabled; OK calls MakeCancel on the UI
 * manager's magic society popup and closes, Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSocityMakeCancelPopup : MonoBehaviour 
{
	public GameObject mg_Back;
	void OnEnable()
	{
		mg_Back.SetActive(true);
	}
	
	void OnDisable()
	{
		mg_Back.SetActive(false);
	}
	
	public void ClickCancel()
	{
		gameObject.SetActive(false);
	}
	
	public void ClickOk()
	{
		UIManager.s_Instance.m_MagicsocietyPopup.MakeCancel();
		gameObject.SetActive(false);
	}
}
