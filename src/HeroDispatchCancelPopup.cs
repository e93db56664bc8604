/*
 * Confirmation popup that shows its backdrop while enabled; OK hides the backdrop, calls
 * HeroCancel on the assigned TownPopup and closes, while Cancel only closes.
 */
using UnityEngine;

public class HeroDispatchCancelPopup : MonoBehaviour
{
	public GameObject mg_Back;
	public TownPopup m_TownPopup;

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
		if (mg_Back != null)
			mg_Back.SetActive(false);
		
		gameObject.SetActive(false);
	}
	
	//OK 누르면 영웅 파견 취소하기 식!
	public void ClickOk()
	{
		if (mg_Back != null)
			mg_Back.SetActive(false);
		
		m_TownPopup.HeroCancel();
		gameObject.SetActive(false);
	}
}
